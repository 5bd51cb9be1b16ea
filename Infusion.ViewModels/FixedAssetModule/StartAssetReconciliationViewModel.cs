/*
 * Offers the server's locations and a count date that defaults to today. Start refuses to close
 * the popup until a location is chosen, and then closes it with a true result. The chosen location
 * and date stay on this view model's properties.
 */
namespace Infusion.ViewModels.FixedAssetModule
{
    using System;
    using System.Collections.Generic;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;

    /// <summary>The start of an asset reconciliation (popup FixedAsset.StartReconciliationView): the location to count and the date.</summary>
    public class StartAssetReconciliationViewModel : InfViewModelBase
    {
        private DOFixedAssetLocation selectedLocation;
        /// <summary>
        /// DateTime.Today is the local date at midnight, taken when the instance is created.
        /// </summary>
        private DateTime reconciliationDate = DateTime.Today;

        public StartAssetReconciliationViewModel()
        {
            DisplayName = "Start Reconciliation";
            // The locations are read once here and are not refreshed while the popup is open.
            Locations = Server.GetFixedAssetLocations();
            StartCommand = new SimpleCommand<object, object>(x => Start());
        }

        public List<DOFixedAssetLocation> Locations { get; private set; }

        public DOFixedAssetLocation SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                selectedLocation = value;
                NotifyPropertyChanged("SelectedLocation");
            }
        }

        public DateTime ReconciliationDate
        {
            get { return reconciliationDate; }
            set
            {
                reconciliationDate = value;
                NotifyPropertyChanged("ReconciliationDate");
            }
        }

        public SimpleCommand<object, object> StartCommand { get; private set; }

        private void Start()
        {
            // A missing location keeps the popup open with a prompt. The date needs no check
            // because DateTime always holds a value.
            if (SelectedLocation == null)
            {
                _messageBoxService.ShowInformation("Please choose the location to count.");
                return;
            }

            OnCloseActivePopUp(true);
        }
    }
}
