namespace Infusion.ViewModels
{
    using System;
    using Cinch;
    using Infusion.CommonUtilities.Exceptions;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Signs the user in; the startup window closes when it asks and opens the main window on success.</summary>
    [ExportViewModel("StartupViewModel")]
    public class StartupViewModel : InfViewModelBase
    {
        private string userName;

        public StartupViewModel()
        {
            LoginCommand = new SimpleCommand<object, object>(x => Login());
        }

        public event EventHandler CloseRequest;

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
            if (string.IsNullOrWhiteSpace(UserName))
            {
                _messageBoxService.ShowInformation("Please enter your user name.");
                return;
            }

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
            EventHandler handler = CloseRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
