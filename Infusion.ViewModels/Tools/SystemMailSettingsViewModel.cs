/*
 * Loads the mail settings once, when the view model is made. The view edits that same object, and
 * SaveCommand sends it back to the server whole, with no check or reload.
 */
namespace Infusion.ViewModels
{
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The system's mail settings.</summary>
    [ExportViewModel("SystemMailSettingsViewModel")]
    public class SystemMailSettingsViewModel : InfViewModelBase
    {
        public SystemMailSettingsViewModel()
        {
            DisplayName = "Mail settings";
            Settings = Server.GetMailSettings();
            SaveCommand = new SimpleCommand<object, object>(x => Server.SaveMailSettings(Settings));
        }

        public DOSystemMailSettings Settings { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }
    }
}
