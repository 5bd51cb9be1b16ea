/*
 * Loads the server's label rows into Labels when created. Print sends the whole list to the
 * server, shows the count the server reports, and then reloads the list.
 */
namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// Asset labels (FixedAssetLabelView): a row per asset with the number of labels to print,
    /// one for each asset not labelled yet; Print prints them.
    /// </summary>
    [ExportViewModel("FixedAssetLabelViewModel")]
    public class FixedAssetLabelViewModel : InfViewModelBase
    {
        private ObservableCollection<DOFixedAssetLabel> labels;

        public FixedAssetLabelViewModel()
        {
            DisplayName = "Asset Labels";
            PrintCommand = new SimpleCommand<object, object>(x => Print());
            Labels = new ObservableCollection<DOFixedAssetLabel>(Server.GetFixedAssetLabels());
        }

        public SimpleCommand<object, object> PrintCommand { get; private set; }

        public ObservableCollection<DOFixedAssetLabel> Labels
        {
            get { return labels; }
            private set
            {
                labels = value;
                NotifyPropertyChanged("Labels");
            }
        }

        private void Print()
        {
            // Every row in the list is sent. The message shows the server's returned number, not
            // the number of rows sent.
            int printed = Server.PrintFixedAssetLabels(Labels.ToList());
            _messageBoxService.ShowInformation(string.Format("{0} label(s) printed.", printed));
            // Replacing the collection goes through the setter, so the view is notified and shows
            // the server's fresh rows.
            Labels = new ObservableCollection<DOFixedAssetLabel>(Server.GetFixedAssetLabels());
        }
    }
}
