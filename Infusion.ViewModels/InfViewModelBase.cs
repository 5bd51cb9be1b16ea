namespace Infusion.ViewModels
{
    using System.ComponentModel.Composition.Hosting;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>How a screen's record is being worked on.</summary>
    public enum ViewMode
    {
        AddMode,
        EditMode,
        ViewOnlyMode
    }

    /// <summary>What the main window's docking asks of a workspace view model.</summary>
    public interface IViewModelBase
    {
        SimpleCommand<object, object> CloseWorkSpaceCommand { get; }

        bool CanFloat { get; }

        bool IsFloat { get; }

        DOUserSession CurrentUserSession { get; }

        ViewMode CurrentViewMode { get; }
    }

    /// <summary>
    /// Base of the client's view models: the server, the UI services from the composition
    /// container, and the signed-in session, which is one for the whole client.
    /// </summary>
    public abstract class InfViewModelBase : ViewModelBase, IViewModelBase
    {
        public static IMessageBoxService _messageBoxService;
        public static IUIVisualizerService _uiVisualizerService;
        private static DOUserSession userSession;
        private ViewMode currentViewMode = ViewMode.EditMode;

        protected InfViewModelBase()
        {
            CompositionContainer container = ViewModelRepository.Instance.Resolver.Container;
            if (_messageBoxService == null)
            {
                _messageBoxService = container.GetExportedValue<IMessageBoxService>();
            }

            if (_uiVisualizerService == null)
            {
                _uiVisualizerService = container.GetExportedValue<IUIVisualizerService>();
            }

            Server = container.GetExportedValue<IBusinessService>();
            CanFloat = true;
        }

        public bool CanFloat { get; protected set; }

        public bool IsFloat { get; protected set; }

        public DOUserSession CurrentUserSession
        {
            get { return userSession; }
            protected set { userSession = value; }
        }

        public ViewMode CurrentViewMode
        {
            get { return currentViewMode; }
            set
            {
                currentViewMode = value;
                NotifyPropertyChanged("CurrentViewMode");
            }
        }

        protected IBusinessService Server { get; private set; }
    }
}
