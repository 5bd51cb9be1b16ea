// Stands in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the open dialog
// (Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog). As a folder picker it shows a Windows
// Forms FolderBrowserDialog, otherwise an OpenFileDialog for one existing file.
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog : CommonFileDialog
    {
        /// <summary>Whether the dialog picks a folder rather than a file.</summary>
        public bool IsFolderPicker { get; set; }

        internal override CommonDialog CreateDialog()
        {
            string start = !string.IsNullOrEmpty(InitialDirectory) && Directory.Exists(InitialDirectory) ? InitialDirectory : null;
            if (IsFolderPicker)
            {
                var folders = new FolderBrowserDialog { ShowNewFolderButton = true };
                if (start != null)
                    folders.SelectedPath = start;
                return folders;
            }
            var files = new OpenFileDialog { CheckFileExists = true, Multiselect = false };
            if (start != null)
                files.InitialDirectory = start;
            return files;
        }

        internal override string ChosenPath(CommonDialog dialog)
        {
            var folders = dialog as FolderBrowserDialog;
            return folders != null ? folders.SelectedPath : ((OpenFileDialog)dialog).FileName;
        }
    }
}
