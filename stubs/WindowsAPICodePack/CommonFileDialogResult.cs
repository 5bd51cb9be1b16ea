// Stands in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the result of showing
// a common file dialog (Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }
}
