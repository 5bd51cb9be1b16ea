namespace Infusion.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Data;
    using Cinch;
    using Infusion.CommonUtilities;
    using Infusion.CommonUtilities.Helpers;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// The main window: the open workspaces, shown as the docking's panes, and the receivers of the
    /// client-wide messages.
    /// </summary>
    [ExportViewModel("MainWindowViewModel")]
    public class MainWindowViewModel : InfViewModelBase
    {
        private ViewModelBase activeWorkspace;

        public MainWindowViewModel()
        {
            Workspaces = new ObservableCollection<ViewModelBase>();
            OpenWorkspaceCommand = new SimpleCommand<object, string>(OpenWorkspace);
        }

        public ObservableCollection<ViewModelBase> Workspaces { get; private set; }

        /// <summary>Opens the workspace view model exported under the name given as parameter.</summary>
        public SimpleCommand<object, string> OpenWorkspaceCommand { get; private set; }

        public ViewModelBase ActiveWorkspace
        {
            get { return activeWorkspace; }
            private set
            {
                activeWorkspace = value;
                NotifyPropertyChanged("ActiveWorkspace");
            }
        }

        /// <summary>Activates the workspace when it is open already, else adds a new one.</summary>
        public void OpenWorkspace(string viewModelName)
        {
            ViewModelBase workspace = Workspaces.FirstOrDefault(x => x.GetType().Name == viewModelName);
            if (workspace != null)
            {
                SetActiveWorkspace(workspace);
                return;
            }

            workspace = (ViewModelBase)ViewModelRepository.Instance.Resolver.CreateViewModel(viewModelName);
            workspace.CloseWorkSpace += OnCloseWorkSpace;
            Workspaces.Add(workspace);
            ActiveWorkspace = workspace;
        }

        /// <summary>Makes the workspace the current item of the view that the docking's panes follow.</summary>
        public void SetActiveWorkspace(ViewModelBase workspace)
        {
            ActiveWorkspace = workspace;
            if (AppDomain.CurrentDomain.GetAssemblies().Any(x => x.GetName().Name == "PresentationFramework"))
            {
                MoveCurrentTo(workspace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveCurrentTo(ViewModelBase workspace)
        {
            CollectionViewSource.GetDefaultView(Workspaces).MoveCurrentTo(workspace);
        }

        private void OnCloseWorkSpace(object sender, EventArgs e)
        {
            var workspace = (ViewModelBase)sender;
            workspace.CloseWorkSpace -= OnCloseWorkSpace;
            Workspaces.Remove(workspace);
            if (ActiveWorkspace == workspace)
            {
                ActiveWorkspace = Workspaces.LastOrDefault();
            }
        }

        [MediatorMessageSink("Common.CheckLockedCompanyOnClosing")]
        private void CheckLockedCompanyOnClosing(bool closing)
        {
            if (CurrentUserSession != null)
            {
                Server.ReleaseCompanyLock(CurrentUserSession);
            }
        }

        /// <summary>The client exits: every workspace closes and the session ends.</summary>
        [MediatorMessageSink("Admin.OnExit")]
        private void OnExit(bool exiting)
        {
            CheckLockedCompanyOnClosing(exiting);
            Workspaces.Clear();
            CurrentUserSession = null;
        }

        [MediatorMessageSink("Admin.LogUnhandledException")]
        private void LogUnhandledException(Exception exception)
        {
            WindowsLogHelper.LogEvent(exception, EventCategory.General);
        }

        /// <summary>The session has timed out: the user signs in again in the sign-in popup.</summary>
        [MediatorMessageSink("Security.ReLoginMessage")]
        private void ReLogin(bool timedOut)
        {
            _messageBoxService.ShowInformation("Your session has timed out. Please sign in again.");
            _uiVisualizerService.ShowDialog("Security.ReLoginView", ViewModelRepository.Instance.Resolver.CreateViewModel("StartupViewModel"));
        }
    }
}
