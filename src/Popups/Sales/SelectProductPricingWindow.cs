/*
 * A dialog that shows SelectProductPricingView, sized to its content and not resizable, registered
 * under its attribute's key for the UI visualizer to open.
 */
namespace Infusion.SyneLin.Popups.Sales
{
    using System.Windows;
    using Cinch;

    /// <summary>The dialog around SelectProductPricingView (SelectProductPricingViewModel), titled by its view model.</summary>
    [PopupNameToViewLookupKeyMetadata("Products.SelectProductPricingView", typeof(SelectProductPricingWindow))]
    public class SelectProductPricingWindow : InfWindowBase
    {
        public SelectProductPricingWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // The binding has no source of its own, so it reads DisplayName from the DataContext
            // the visualizer sets later, and the title stays empty until then.
            SetBinding(TitleProperty, "DisplayName");
            Content = new SelectProductPricingView();
        }
    }
}
