using System.Windows;
using System.Windows.Controls;
using Cinch;
using System.ComponentModel;
using Infusion.SyneLin.AttachedProperties;
using Infusion.ViewModels;

namespace Infusion.SyneLin
{
    public partial class AssetDetailView : InfUserControl
    {
        public AssetDetailView()
        {
            InitializeComponent();
            // Focus is chosen on each DataContext change, because the view mode is known only once
            // a view model is attached.
            this.DataContextChanged += AssetDetailView_DataContextChanged;
        }

        /// <summary>Sets the initial focus to the AssetCode field (when Adding a new Asset), or the Description field (when editing, the code shouldn't be changed)</summary>
        private void AssetDetailView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that isn't an IViewModelBase sets no focus.
            if (this.DataContext != null && this.DataContext is IViewModelBase)
            {
                IViewModelBase vm = (IViewModelBase)this.DataContext;
                // AddMode focuses AssetCode; every other mode focuses Description.
                if (vm.CurrentViewMode == ViewMode.AddMode)
                {
                    FocusAP.SetIsFocused(this.AssetCode, true);
                }
                else
                {
                    FocusAP.SetIsFocused(this.Description, true);
                }
            }
        }
    }
}
