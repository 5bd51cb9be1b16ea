/*
 * Code-behind for an add/edit staff view. It loads its XAML, tags the class with the lookup key
 * "AddEditStaffView", and holds workspace context data in a dependency property.
 */
using System.Windows;
using Cinch;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditStaffView.xaml
    /// </summary>
    [ViewnameToViewLookupKeyMetadata("AddEditStaffView", typeof(AddEditStaffView))]
    public partial class AddEditStaffView : InfUserControl, IWorkSpaceAware
    {
        public AddEditStaffView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads and writes go through the dependency property system, so bindings or styles can
        /// supply the value. The getter casts the stored object back to WorkspaceData.
        /// </summary>
        public WorkspaceData WorkSpaceContextualData
        {
            get { return (WorkspaceData)GetValue(WorkSpaceContextualDataProperty); }
            set { SetValue(WorkSpaceContextualDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for WorkSpaceContextualData. 
        public static readonly DependencyProperty WorkSpaceContextualDataProperty
            = DependencyProperty.Register("WorkSpaceContextualData", typeof(object), typeof(AddEditStaffView),
            new FrameworkPropertyMetadata(null));
    }
}
