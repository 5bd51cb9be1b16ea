namespace Infusion.SyneLin.Popups.Sales
{
    using Cinch;

    /// <summary>Takes a value for a sales line (EnterValueViewModel): its cost, quantity build-up or discount.</summary>
    [PopupNameToViewLookupKeyMetadata("Sales.EnterValueView", typeof(EnterValueView))]
    public partial class EnterValueView : InfWindowBase
    {
        public EnterValueView()
        {
            this.InitializeComponent();
        }
    }
}
