namespace Infusion.ViewModels
{
    using Cinch;
    using Infusion.CommonUtilities.Exceptions;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// Signs the user in. On success it asks its window to close (CloseRequest): the startup window
    /// then opens the main window, a sign-in popup just closes.
    /// </summary>
    [ExportViewModel("StartupViewModel")]
    public class StartupViewModel : InfViewModelBase
    {
        private string userName;

        public StartupViewModel()
        {
            LoginCommand = new SimpleCommand<object, object>(x => Login());
        }

        public SimpleCommand<object, object> LoginCommand { get; private set; }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        public bool LoginSuccess { get; private set; }

        private void Login()
        {
            try
            {
                CurrentUserSession = Server.Login(UserName, null);
            }
            catch (SecurityException ex)
            {
                _messageBoxService.ShowError(ex.Message);
                return;
            }

            LoginSuccess = true;
            OnCloseActivePopUp(true);
        }
    }
}
