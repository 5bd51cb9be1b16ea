namespace Infusion.SyneLin.Popups.Sales
{
    using Cinch;

    /// <summary>The pick list of the sales documents' lookups (PickListViewModel): notes, GL accounts, products, prices.</summary>
    [PopupNameToViewLookupKeyMetadata("Sales.PickListView", typeof(PickListView))]
    public partial class PickListView : InfWindowBase
    {
        public PickListView()
        {
            this.InitializeComponent();
        }
    }
}
