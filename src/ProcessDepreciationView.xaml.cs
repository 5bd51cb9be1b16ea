/*
 * User control whose code-behind only loads its XAML layout and adds no behaviour of its own.
 */
using Infusion.ViewModels.FixedAssetModule;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Process Depreciation
    /// </summary>
    public partial class ProcessDepreciationView : InfUserControl
    {
        public ProcessDepreciationView()
        {
            this.InitializeComponent();
        }
    }
}
