namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// The user-kept lookup lists: the values of the chosen list (LookupCollectionType), whose
    /// descriptions are edited in place and whose order is changed by dragging rows.
    /// </summary>
    [ExportViewModel("ManageLookupExternalViewModel")]
    public class ManageLookupExternalViewModel : InfViewModelBase
    {
        private string lookupCollectionType;
        private ObservableCollection<DOLookupExternal> lookups;
        private DOLookupExternal selectedLookup;

        public ManageLookupExternalViewModel()
        {
            DisplayName = "Lookup lists";
            SaveCommand = new SimpleCommand<object, object>(x => Server.SaveLookupExternals(Lookups));
            LookupCollectionTypes = Server.GetLookupCollectionTypes();
            LookupCollectionType = LookupCollectionTypes.FirstOrDefault();
        }

        public List<string> LookupCollectionTypes { get; private set; }

        /// <summary>The lookup list shown; choosing another loads its values.</summary>
        public string LookupCollectionType
        {
            get { return lookupCollectionType; }
            set
            {
                lookupCollectionType = value;
                NotifyPropertyChanged("LookupCollectionType");
                Lookups = new ObservableCollection<DOLookupExternal>(Server.GetLookupExternals(value));
            }
        }

        public ObservableCollection<DOLookupExternal> Lookups
        {
            get { return lookups; }
            private set
            {
                lookups = value;
                NotifyPropertyChanged("Lookups");
            }
        }

        public DOLookupExternal SelectedLookup
        {
            get { return selectedLookup; }
            set
            {
                selectedLookup = value;
                NotifyPropertyChanged("SelectedLookup");
            }
        }

        /// <summary>Stores the list's descriptions (run as an edit of a cell ends).</summary>
        public SimpleCommand<object, object> SaveCommand { get; private set; }

        /// <summary>
        /// A value of this list was dragged to a new place, which its Sequence now tells: the
        /// list is numbered 1, 2, … in that order, shown so and stored, the moved value selected.
        /// </summary>
        [MediatorMessageSink("Common.ReorderLookupExternals")]
        private void ReorderLookupExternals(object[] movedAndType)
        {
            var moved = movedAndType[0] as DOLookupExternal;
            if (!Equals(movedAndType[1], LookupCollectionType) || !Lookups.Contains(moved))
            {
                return;
            }

            List<DOLookupExternal> ordered = Lookups.OrderBy(x => x.Sequence).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].Sequence = i + 1;
            }

            Lookups = new ObservableCollection<DOLookupExternal>(ordered);
            Server.SaveLookupExternals(Lookups);
            SelectedLookup = moved;
        }
    }
}
