namespace Infusion.SyneLin
{
    using System.Windows.Controls;
    using Cinch;
    using Infusion.ViewModels;

    /// <summary>Base of the client's views: a UserControl with the message-box service at hand.</summary>
    public class InfUserControl : UserControl
    {
        /// <summary>The view models' message-box service, so a view and its view model show the same boxes.</summary>
        protected IMessageBoxService _messageBoxService
        {
            get { return InfViewModelBase._messageBoxService; }
        }
    }
}
