// Stands in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the base of its common
// file dialogs (Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialog). This one shows the Windows
// Forms dialogs and maps their result.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public abstract class CommonFileDialog
    {
        internal CommonFileDialog()
        {
        }

        /// <summary>True on Windows Vista and later, where the common item dialogs exist.</summary>
        public static bool IsPlatformSupported
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
            }
        }

        /// <summary>The folder the dialog opens in (ignored when it does not exist).</summary>
        public string InitialDirectory { get; set; }

        /// <summary>The path chosen by the last ShowDialog that returned Ok; null before that.</summary>
        public string FileName { get; private set; }

        /// <summary>Shows the dialog modally, owned by the active window.</summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (CommonDialog dialog = CreateDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = ChosenPath(dialog);
                return CommonFileDialogResult.Ok;
            }
        }

        internal abstract CommonDialog CreateDialog();

        internal abstract string ChosenPath(CommonDialog dialog);
    }
}
