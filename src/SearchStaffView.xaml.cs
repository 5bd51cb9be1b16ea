/*
 * Code-behind for a staff search view, registered under the lookup key "SearchStaffView".
 * Construction only loads the XAML.
 */
using System.Windows;
using Cinch;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for SearchStaffView.xaml
    /// </summary>
    [ViewnameToViewLookupKeyMetadata("SearchStaffView", typeof(SearchStaffView))]
    public partial class SearchStaffView : InfUserControl, IWorkSpaceAware
    {

        public SearchStaffView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Backed by the dependency property below, so the value can be set by binding. The default
        /// stored value is null.
        /// </summary>
        public WorkspaceData WorkSpaceContextualData
        {
            get { return (WorkspaceData)GetValue(WorkSpaceContextualDataProperty); }
            set { SetValue(WorkSpaceContextualDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for WorkSpaceContextualData. 
        public static readonly DependencyProperty WorkSpaceContextualDataProperty
            = DependencyProperty.Register("WorkSpaceContextualData", typeof(object), typeof(SearchStaffView),
            new FrameworkPropertyMetadata(null));
    }
}
