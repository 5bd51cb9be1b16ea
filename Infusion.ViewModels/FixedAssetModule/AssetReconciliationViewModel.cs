/*
 * Holds one count at a time. Location and ReconciliationDate come from the start dialog, and Lines
 * come from the assets the server lists at that location, each wrapped in a line whose IsFound the
 * user ticks. Completing saves every line, found or not, and then clears Location and Lines.
 */
namespace Infusion.ViewModels.FixedAssetModule
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// Asset reconciliation (AssetReconciliationView): a location's assets are counted against the
    /// register. Start asks for the location and date (popup FixedAsset.StartReconciliationView)
    /// and lists the assets kept there; the user ticks those found; Complete lists the others
    /// (popup FixedAsset.MissingAssetRecView) and, once confirmed, records the count.
    /// </summary>
    [ExportViewModel("AssetReconciliationViewModel")]
    public class AssetReconciliationViewModel : InfViewModelBase
    {
        private DOFixedAssetLocation location;
        private DateTime reconciliationDate;
        private ObservableCollection<DOFixedAssetRecLine> lines;

        public AssetReconciliationViewModel()
        {
            DisplayName = "Asset Reconciliation";
            StartCommand = new SimpleCommand<object, object>(x => Start());
            // Its CanExecute tests Location != null, so Complete is unavailable before Start and
            // again after a count is finished.
            CompleteCommand = new SimpleCommand<object, object>(x => Location != null, x => Complete());
            Lines = new ObservableCollection<DOFixedAssetRecLine>();
        }

        public SimpleCommand<object, object> StartCommand { get; private set; }

        public SimpleCommand<object, object> CompleteCommand { get; private set; }

        /// <summary>The location being counted; null before Start.</summary>
        public DOFixedAssetLocation Location
        {
            get { return location; }
            private set
            {
                location = value;
                NotifyPropertyChanged("Location");
            }
        }

        public DateTime ReconciliationDate
        {
            get { return reconciliationDate; }
            private set
            {
                reconciliationDate = value;
                NotifyPropertyChanged("ReconciliationDate");
            }
        }

        public ObservableCollection<DOFixedAssetRecLine> Lines
        {
            get { return lines; }
            private set
            {
                lines = value;
                NotifyPropertyChanged("Lines");
            }
        }

        private void Start()
        {
            var start = new StartAssetReconciliationViewModel();
            // ShowDialog returns a bool?; false and null both cancel, leaving any count in
            // progress untouched.
            if (_uiVisualizerService.ShowDialog("FixedAsset.StartReconciliationView", start) != true)
            {
                return;
            }

            Location = start.SelectedLocation;
            ReconciliationDate = start.ReconciliationDate;
            // Lines is replaced rather than refilled, so its setter announces the new collection;
            // each asset gets a new DOFixedAssetRecLine with only FixedAsset set.
            Lines = new ObservableCollection<DOFixedAssetRecLine>(
                Server.GetFixedAssetsAtLocation(Location.FixedAssetLocationID).Select(x => new DOFixedAssetRecLine { FixedAsset = x }));
        }

        private void Complete()
        {
            // The missing list is shown only when something is missing. A full count goes straight
            // to saving, and declining the dialog returns with the count still open.
            List<DOFixedAssetRecLine> missing = Lines.Where(x => !x.IsFound).ToList();
            if (missing.Count > 0)
            {
                var missingAssets = new MissingAssetRecViewModel { MissingAssets = new ObservableCollection<DOFixedAssetRecLine>(missing) };
                if (_uiVisualizerService.ShowDialog("FixedAsset.MissingAssetRecView", missingAssets) != true)
                {
                    return;
                }
            }

            // All lines go to the server, found and missing alike, with the date chosen at Start.
            Server.SaveAssetReconciliation(ReconciliationDate, Lines.ToList());
            _messageBoxService.ShowInformation(string.Format(
                "The count of {0} is recorded: {1} found, {2} missing.",
                Location.Description,
                Lines.Count(x => x.IsFound),
                Lines.Count(x => !x.IsFound)));
            // Clearing Location disables Complete until the next Start. ReconciliationDate is left
            // as it was, because Start sets it again.
            Location = null;
            Lines = new ObservableCollection<DOFixedAssetRecLine>();
        }
    }
}
