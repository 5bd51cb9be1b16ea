// Stands in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the open dialog
// (Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog). The client only picks folders, so it
// always shows a Windows Forms FolderBrowserDialog.
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog : CommonFileDialog
    {
        /// <summary>Whether the dialog picks a folder rather than a file; the stand-in always picks a folder.</summary>
        public bool IsFolderPicker { get; set; }

        internal override CommonDialog CreateDialog()
        {
            var folders = new FolderBrowserDialog { ShowNewFolderButton = true };
            if (!string.IsNullOrEmpty(InitialDirectory) && Directory.Exists(InitialDirectory))
                folders.SelectedPath = InitialDirectory;
            return folders;
        }

        internal override string ChosenPath(CommonDialog dialog)
        {
            return ((FolderBrowserDialog)dialog).SelectedPath;
        }
    }
}
