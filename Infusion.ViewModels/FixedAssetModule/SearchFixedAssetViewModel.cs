namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.ObjectModel;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// The fixed-asset register (SearchFixedAssetView): the assets matching the search text, and
    /// the detail form (AssetDetailViewModel) of a new or chosen asset below them.
    /// </summary>
    [ExportViewModel("SearchFixedAssetViewModel")]
    public class SearchFixedAssetViewModel : InfViewModelBase
    {
        private string searchText;
        private ObservableCollection<DOFixedAsset> results;
        private DOFixedAsset selectedAsset;
        private bool isGridEnabled = true;
        private AssetDetailViewModel assetDetail;

        public SearchFixedAssetViewModel()
        {
            DisplayName = "Fixed Assets";
            SearchCommand = new SimpleCommand<object, object>(x => Refresh());
            NewCommand = new SimpleCommand<object, object>(x => AssetDetail == null, x => OpenDetail(new AssetDetailViewModel()));
            EditCommand = new SimpleCommand<object, object>(x => AssetDetail == null && SelectedAsset != null, x => OpenDetail(new AssetDetailViewModel(SelectedAsset.FixedAssetID)));
            Refresh();
        }

        public SimpleCommand<object, object> SearchCommand { get; private set; }

        public SimpleCommand<object, object> NewCommand { get; private set; }

        public SimpleCommand<object, object> EditCommand { get; private set; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged("SearchText");
            }
        }

        public ObservableCollection<DOFixedAsset> Results
        {
            get { return results; }
            private set
            {
                results = value;
                NotifyPropertyChanged("Results");
            }
        }

        public DOFixedAsset SelectedAsset
        {
            get { return selectedAsset; }
            set
            {
                selectedAsset = value;
                NotifyPropertyChanged("SelectedAsset");
            }
        }

        /// <summary>Off while the results are reloaded; turning it on again restores the grid's scroll position.</summary>
        public bool IsGridEnabled
        {
            get { return isGridEnabled; }
            private set
            {
                isGridEnabled = value;
                NotifyPropertyChanged("IsGridEnabled");
            }
        }

        /// <summary>The asset being added or edited; null when none is.</summary>
        public AssetDetailViewModel AssetDetail
        {
            get { return assetDetail; }
            private set
            {
                assetDetail = value;
                NotifyPropertyChanged("AssetDetail");
            }
        }

        /// <summary>
        /// Reloads the results. The view keeps the scroll position (SetVerticalScrollFixedAsset)
        /// and puts it back when the grid is enabled again after the reload (ScrollFixedAsset).
        /// </summary>
        private void Refresh()
        {
            Mediator.Instance.NotifyColleagues<bool>("SetVerticalScrollFixedAsset", true);
            Mediator.Instance.NotifyColleagues<bool>("ScrollFixedAsset", true);
            IsGridEnabled = false;
            Results = new ObservableCollection<DOFixedAsset>(Server.SearchFixedAssets(SearchText));
            IsGridEnabled = true;
        }

        private void OpenDetail(AssetDetailViewModel detail)
        {
            detail.CloseRequest += Detail_CloseRequest;
            AssetDetail = detail;
        }

        /// <summary>The detail form closes when saved (true: the results are reloaded) or cancelled.</summary>
        private void Detail_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            AssetDetail.CloseRequest -= Detail_CloseRequest;
            AssetDetail = null;
            if (e.Result == true)
            {
                Refresh();
            }
        }
    }
}
