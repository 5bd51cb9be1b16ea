// Stand-in for the Telerik RadControls for WPF grid rows and cells: RadRowItem, GridViewRowItem and GridViewRow
// (the DataGridRow of a stand-in grid), GridViewCell (the content of a cell) and GridViewScrollViewer.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>A grid row; Item and IsSelected are the DataGridRow's.</summary>
    public abstract class RadRowItem : DataGridRow
    {
    }

    public abstract class GridViewRowItem : RadRowItem
    {
        /// <summary>The row's cells, in column display order.</summary>
        public IList<GridViewCell> Cells => Owner == null ? new List<GridViewCell>() : Owner.AllColumns.OrderBy(c => c.DisplayIndex).Select(c => c.GetCellContent(this) as GridViewCell).Where(c => c != null).ToList();

        internal GridViewDataControl Owner => ItemsControl.ItemsControlFromItemContainer(this) as GridViewDataControl;
    }

    /// <summary>A data row; IsExpanded shows its child level. Each time it is loaded the grid raises RowLoaded.</summary>
    public class GridViewRow : GridViewRowItem
    {
        public static readonly DependencyProperty IsExpandableProperty =
            DependencyProperty.Register("IsExpandable", typeof(bool), typeof(GridViewRow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(GridViewRow), new PropertyMetadata(false, (d, e) => ((GridViewRow)d).Owner?.OnRowIsExpandedChanged((GridViewRow)d)));

        public GridViewRow()
        {
            Loaded += (s, e) => Owner?.RaiseRowLoaded(this);
        }

        public bool IsExpandable
        {
            get { return (bool)GetValue(IsExpandableProperty); }
            set { SetValue(IsExpandableProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
    }

    /// <summary>The content of a grid cell: what its column shows, or the editor while the cell is edited.</summary>
    public class GridViewCell : ContentControl
    {
        internal GridViewCell(GridViewColumn column)
        {
            Column = column;
            IsTabStop = false;
            FocusVisualStyle = null;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        public GridViewColumn Column { get; }

        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();

        internal FrameworkElement Editor { get; set; }

        internal DependencyProperty EditorProperty { get; set; }

        internal object OldValue { get; set; }
    }

    public class GridViewScrollViewer : ScrollViewer
    {
    }
}
