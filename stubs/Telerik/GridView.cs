// Stand-in for the Telerik RadControls for WPF grids: GridViewDataControl (a WPF DataGrid raising the Telerik
// grid events), RadGridView (a child level per row, shown in the row details) and RadTreeListView (an item
// tree shown as a flat list of rows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A DataGrid whose columns are GridViewColumns and rows GridViewRows. A cell edit raises BeginningEdit,
    /// CellValidating and CellEditEnded; committing a row raises RowValidating, then RowEditEnded. The filter,
    /// sort and group descriptors apply to Items. Where ShowGroupPanel, a column header's context menu stands in for
    /// the group panel.
    /// </summary>
    public abstract partial class GridViewDataControl : DataGrid
    {
        /// <summary>
        /// The grid code translates Telerik-style members onto a WPF DataGrid. The filter, sort and
        /// group descriptor collections each push their contents into Items' Filter,
        /// SortDescriptions and GroupDescriptions whenever they change. A change to Columns
        /// rebuilds the base column list in full. The DataGrid's edit, selection, delete and
        /// current-cell overrides raise the matching Telerik events. Arrow-key commands are bound
        /// once for the class and move the current cell after committing the cell edit. RadGridView
        /// shows an expanded row's details as its child level. RadTreeListView feeds the base grid
        /// its own flat rows collection, rebuilt from ItemsSource, the expanded set and the
        /// per-item levels each time an item expands or collapses or a watched child collection
        /// changes.
        /// </summary>
        private static readonly ControlTemplate GridTemplate = CreateTemplate();
        private bool dataLoadedPending;

        static GridViewDataControl()
        {
            Bind(RadGridViewCommands.CommitCellEdit, g => g.CommitEdit(DataGridEditingUnit.Cell, true));
            Bind(RadGridViewCommands.MoveLeft, g => g.Move(0, -1));
            Bind(RadGridViewCommands.MoveRight, g => g.Move(0, 1));
            Bind(RadGridViewCommands.MoveUp, g => g.Move(-1, 0));
            Bind(RadGridViewCommands.MoveDown, g => g.Move(1, 0));
        }

        protected GridViewDataControl()
        {
            Template = GridTemplate;
            CanUserAddRows = false;
            RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
            KeyboardCommandProvider = new ArrowKeyCommands();
            FrameworkElementFactory groupHeader = new FrameworkElementFactory(typeof(TextBlock));
            groupHeader.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = groupHeader } });
            Columns.CollectionChanged += (s, e) =>
            {
                base.Columns.Clear();
                foreach (GridViewColumn column in Columns)
                {
                    base.Columns.Add(column);
                }
            };
            FilterDescriptors.CollectionChanged += (s, e) =>
                Items.Filter = FilterDescriptors.Count == 0 ? null : new Predicate<object>(item => FilterDescriptors.All(f => f.Matches(item)));
            SortDescriptors.CollectionChanged += (s, e) =>
            {
                Items.SortDescriptions.Clear();
                foreach (SortDescriptor descriptor in SortDescriptors)
                {
                    Items.SortDescriptions.Add(new SortDescription(descriptor.Member, descriptor.SortDirection));
                }
            };
            GroupDescriptors.CollectionChanged += OnGroupDescriptorsChanged;
        }

        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        public new event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;

        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;

        public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;

        public event EventHandler<GridViewRowValidatingEventArgs> RowValidating;

        public event EventHandler<GridViewRowEditEndedEventArgs> RowEditEnded;

        public event EventHandler<GridViewDeletingEventArgs> Deleting;

        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public new event EventHandler<GridViewCurrentCellChangedEventArgs> CurrentCellChanged;

        /// <summary>Raised when a group descriptor is added (Place: cancelling leaves the rows ungrouped by it) or removed.</summary>
        public event EventHandler<GridViewGroupingEventArgs> Grouping;

        /// <summary>Raised once the rows have been (re)loaded.</summary>
        public event EventHandler<EventArgs> DataLoaded;

        public new GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<FilterDescriptor>();

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        /// <summary>
        /// In this stub a definition only makes rows expandable, and RadTreeListView reads the
        /// ItemsSource binding of the first TreeListViewTableDefinition; no child grid is built
        /// from it, unlike Telerik's RadGridView, where a table definition yields a child grid
        /// under an expanded row.
        /// </summary>
        public ObservableCollection<GridViewTableDefinition> ChildTableDefinitions { get; } = new ObservableCollection<GridViewTableDefinition>();

        /// <summary>Where true, a column header's context menu groups by its column or clears the grouping.</summary>
        public bool ShowGroupPanel { get; set; } = true;

        public IKeyboardCommandProvider KeyboardCommandProvider { get; set; }

        /// <summary>The content of the current cell, or null.</summary>
        public new GridViewCell CurrentCell => base.CurrentCell.Column?.GetCellContent(base.CurrentCell.Item) as GridViewCell;

        /// <summary>The current cell; setting it scrolls to the cell and focuses it.</summary>
        public GridViewCellInfo CurrentCellInfo
        {
            get
            {
                return base.CurrentCell.Column == null ? null : new GridViewCellInfo(base.CurrentCell.Item, base.CurrentCell.Column as GridViewColumn, this);
            }

            set
            {
                if (value?.Column == null)
                {
                    base.CurrentCell = default(DataGridCellInfo);
                    return;
                }

                ScrollIntoView(value.Item, value.Column);
                UpdateLayout();
                base.CurrentCell = new DataGridCellInfo(value.Item, value.Column);
                (value.Column.GetCellContent(value.Item)?.Parent as DataGridCell)?.Focus();
            }
        }

        /// <summary>The row being edited, or null.</summary>
        public GridViewRow RowInEditMode => Items.Cast<object>().Select(i => ItemContainerGenerator.ContainerFromItem(i) as GridViewRow).FirstOrDefault(r => r != null && r.IsEditing);

        internal ObservableCollection<DataGridColumn> AllColumns => base.Columns;

        internal virtual bool HasHierarchy => ChildTableDefinitions.Count > 0 || RowDetailsTemplate != null;

        /// <summary>Commits the cell and the row being edited.</summary>
        public new bool CommitEdit() => CommitEdit(DataGridEditingUnit.Row, true);

        /// <summary>Reloads the rows from the items source.</summary>
        public virtual void Rebind() => Items.Refresh();

        /// <summary>Groups are always shown expanded.</summary>
        public void ExpandAllGroups()
        {
        }

        /// <summary>The value of a binding for an item.</summary>
        internal static object Eval(BindingBase binding, object item)
        {
            FrameworkElement probe = new FrameworkElement { DataContext = item };
            if (binding != null && item != null)
            {
                probe.SetBinding(TagProperty, binding);
            }

            return probe.Tag;
        }

        internal void RaiseRowLoaded(GridViewRow row) => RowLoaded?.Invoke(this, new RowLoadedEventArgs { Source = this, Row = row });

        internal void RaiseCellValidating(GridViewCellValidatingEventArgs e) => CellValidating?.Invoke(this, e);

        internal void RaiseCellEditEnded(GridViewCellEditEndedEventArgs e) => CellEditEnded?.Invoke(this, e);

        internal virtual void OnRowIsExpandedChanged(GridViewRow row)
        {
        }

        internal virtual void PrepareRow(GridViewRow row, object item)
        {
            row.IsExpandable = HasHierarchy;
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        /// <summary>A row of a grid with a child level gets an expander as its header.</summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            GridViewRow row = (GridViewRow)element;
            if (HasHierarchy && row.Header == null)
            {
                ToggleButton expander = new ToggleButton { Content = "+", Width = 16, Focusable = false };
                expander.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsExpanded") { Source = row, Mode = BindingMode.TwoWay });
                expander.SetBinding(VisibilityProperty, new Binding("IsExpandable") { Source = row, Converter = new BooleanToVisibilityConverter() });
                row.Header = new Border { Child = expander };
            }

            PrepareRow(row, item);
            if (row.IsLoaded)
            {
                RaiseRowLoaded(row);
            }
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            e.Column = new GridViewDataColumn { Header = e.Column.Header, DataMemberBinding = new Binding(e.PropertyName), IsReadOnly = e.Column.IsReadOnly };
            base.OnAutoGeneratingColumn(e);
        }

        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            base.OnBeginningEdit(e);
            GridViewBeginningEditRoutedEventArgs args = new GridViewBeginningEditRoutedEventArgs { Source = this, Cell = e.Column.GetCellContent(e.Row) as GridViewCell, Row = e.Row as GridViewRowItem };
            if (!e.Cancel)
            {
                BeginningEdit?.Invoke(this, args);
                e.Cancel = args.Cancel;
            }
        }

        /// <summary>An invalid row stays in edit, with the errors as its tool tip.</summary>
        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            GridViewRowItem row = (GridViewRowItem)e.Row;
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }

            GridViewRowValidatingEventArgs validating = new GridViewRowValidatingEventArgs { Source = this, Row = row };
            RowValidating?.Invoke(this, validating);
            row.ToolTip = validating.IsValid ? null : string.Join(Environment.NewLine, validating.ValidationResults.Select(r => r.ErrorMessage));
            e.Cancel = !validating.IsValid;
            if (validating.IsValid)
            {
                // Raised once the DataGrid has finished committing, so handlers may rebind or edit again.
                Dispatcher.BeginInvoke(new Action(() => RowEditEnded?.Invoke(this, new GridViewRowEditEndedEventArgs { Source = this, Row = row })));
            }
        }

        /// <summary>Where ShowGroupPanel, a right click on a column header opens its grouping menu.</summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            DependencyObject header = e.OriginalSource as DependencyObject;
            while (header != null && !(header is DataGridColumnHeader))
            {
                header = ParentOfTypeExtensions.GetParent(header);
            }

            GridViewColumn column = (header as DataGridColumnHeader)?.Column as GridViewColumn;
            if (e.Handled || !ShowGroupPanel || !Columns.Contains(column))
            {
                return;
            }

            string member = column.MemberPath;
            MenuItem group = new MenuItem { Header = "Group by this column", IsEnabled = member != null && GroupDescriptors.All(g => g.Member != member) };
            group.Click += (s, a) => Group(new GroupDescriptor { Member = member });
            MenuItem clear = new MenuItem { Header = "Clear grouping", IsEnabled = GroupDescriptors.Count > 0 };
            clear.Click += (s, a) =>
            {
                while (GroupDescriptors.Count > 0)
                {
                    GroupDescriptors.RemoveAt(GroupDescriptors.Count - 1);
                }
            };
            new ContextMenu { Items = { group, clear }, PlacementTarget = (UIElement)header, IsOpen = true };
            e.Handled = true;
        }

        protected override void OnExecutedDelete(ExecutedRoutedEventArgs e)
        {
            GridViewDeletingEventArgs deleting = new GridViewDeletingEventArgs { Source = this };
            Deleting?.Invoke(this, deleting);
            if (!deleting.Cancel)
            {
                base.OnExecutedDelete(e);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // The current row follows the selected one, as in the grid this stands in for.
            if (SelectedItem != null && CurrentItem != SelectedItem && base.Columns.Count > 0)
            {
                base.CurrentCell = new DataGridCellInfo(SelectedItem, base.CurrentCell.Column ?? base.Columns[0]);
            }

            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs { Source = this });
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            CurrentCellChanged?.Invoke(this, new GridViewCurrentCellChangedEventArgs { Source = this });
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (!dataLoadedPending)
            {
                dataLoadedPending = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    dataLoadedPending = false;
                    DataLoaded?.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        private static void Bind(ICommand command, Action<GridViewDataControl> action)
        {
            CommandManager.RegisterClassCommandBinding(typeof(GridViewDataControl), new CommandBinding(command, (s, e) => action((GridViewDataControl)s)));
        }

        /// <summary>Column headers above a GridViewScrollViewer holding the rows.</summary>
        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory spacer = new FrameworkElementFactory(typeof(FrameworkElement));
            spacer.SetValue(WidthProperty, new TemplateBindingExtension(CellsPanelHorizontalOffsetProperty));
            FrameworkElementFactory headers = new FrameworkElementFactory(typeof(DockPanel));
            headers.SetValue(DockPanel.DockProperty, Dock.Top);
            headers.AppendChild(spacer);
            headers.AppendChild(new FrameworkElementFactory(typeof(DataGridColumnHeadersPresenter), "PART_ColumnHeadersPresenter"));
            FrameworkElementFactory rows = new FrameworkElementFactory(typeof(GridViewScrollViewer), "DG_ScrollViewer");
            rows.SetValue(ScrollViewer.CanContentScrollProperty, true);
            rows.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            rows.SetValue(FocusableProperty, false);
            rows.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(DockPanel));
            border.SetValue(BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.AppendChild(headers);
            border.AppendChild(rows);
            return new ControlTemplate(typeof(GridViewDataControl)) { VisualTree = border };
        }

        /// <summary>Groups by the descriptor, as the group panel does, unless a Grouping handler cancels its Place.</summary>
        private void Group(GroupDescriptor descriptor)
        {
            GridViewGroupingEventArgs args = new GridViewGroupingEventArgs { Source = this, Action = GroupingEventAction.Place, GroupDescriptor = descriptor };
            Grouping?.Invoke(this, args);
            if (!args.Cancel)
            {
                GroupDescriptors.Add(descriptor);
            }
        }

        private void OnGroupDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (GroupDescriptor descriptor in e.OldItems ?? new GroupDescriptor[0])
            {
                Grouping?.Invoke(this, new GridViewGroupingEventArgs { Source = this, Action = GroupingEventAction.Remove, GroupDescriptor = descriptor });
            }

            Items.GroupDescriptions.Clear();
            foreach (GroupDescriptor descriptor in GroupDescriptors)
            {
                Items.GroupDescriptions.Add(new PropertyGroupDescription(descriptor.Member));
            }
        }

        /// <summary>Commits the cell edit and moves the current cell by rows and columns.</summary>
        private void Move(int rows, int columns)
        {
            CommitEdit(DataGridEditingUnit.Cell, true);
            DataGridCellInfo current = base.CurrentCell;
            List<DataGridColumn> visible = base.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
            int row = Items.IndexOf(current.Item) + rows;
            int column = visible.IndexOf(current.Column) + columns;
            if (current.Column != null && row >= 0 && row < Items.Count && column >= 0 && column < visible.Count)
            {
                CurrentCellInfo = new GridViewCellInfo(Items[row], visible[column] as GridViewColumn, this);
            }
        }

        /// <summary>An arrow key commits the cell edit and moves the current cell.</summary>
        private sealed class ArrowKeyCommands : IKeyboardCommandProvider
        {
            public IEnumerable<ICommand> ProvideCommandsForKey(Key key)
            {
                ICommand move = key == Key.Left ? RadGridViewCommands.MoveLeft : key == Key.Right ? RadGridViewCommands.MoveRight
                    : key == Key.Up ? RadGridViewCommands.MoveUp : key == Key.Down ? RadGridViewCommands.MoveDown : null;
                return move == null ? new ICommand[0] : new[] { RadGridViewCommands.CommitCellEdit, move };
            }
        }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>A grid whose expanded rows show HierarchyChildTemplate below them.</summary>
    public class RadGridView : GridViewDataControl
    {
        public event EventHandler<RowEventArgs> RowIsExpandedChanged;

        /// <summary>
        /// In this stub the value is shared with RowDetailsTemplate, so setting either one replaces
        /// the other; Telerik's RadGridView keeps HierarchyChildTemplate and RowDetailsTemplate as
        /// separate properties.
        /// </summary>
        public DataTemplate HierarchyChildTemplate
        {
            get { return RowDetailsTemplate; }
            set { RowDetailsTemplate = value; }
        }

        /// <summary>The row whose child level holds this grid, or null.</summary>
        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();

        public void ExpandHierarchyItem(object item)
        {
            ScrollIntoView(item);
            UpdateLayout();
            GridViewRow row = ItemContainerGenerator.ContainerFromItem(item) as GridViewRow;
            if (row != null)
            {
                row.IsExpanded = true;
            }
        }

        internal override void OnRowIsExpandedChanged(GridViewRow row)
        {
            row.DetailsVisibility = row.IsExpanded && RowDetailsTemplate != null ? Visibility.Visible : Visibility.Collapsed;
            RowIsExpandedChanged?.Invoke(this, new RowEventArgs { Source = this, Row = row });
        }
    }

    /// <summary>
    /// An item tree as rows: ItemsSource holds the top level, the TreeListViewTableDefinition gives each item's
    /// children, and Items lists the rows shown (each expanded item followed by its children).
    /// </summary>
    public class RadTreeListView : RadGridView
    {
        public static readonly DependencyProperty DropPositionProperty =
            DependencyProperty.RegisterAttached("DropPosition", typeof(TreeListViewDropPosition), typeof(RadTreeListView), new PropertyMetadata(TreeListViewDropPosition.Inside));

        public static new readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(RadTreeListView), new PropertyMetadata(null, (d, e) => ((RadTreeListView)d).Rebind()));

        private readonly ObservableCollection<object> rows = new ObservableCollection<object>();
        private readonly HashSet<object> expanded = new HashSet<object>();
        private readonly Dictionary<object, int> levels = new Dictionary<object, int>();
        private readonly List<INotifyCollectionChanged> watched = new List<INotifyCollectionChanged>();

        public RadTreeListView()
        {
            base.ItemsSource = rows;
        }

        public new IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static TreeListViewDropPosition GetDropPosition(DependencyObject element) => (TreeListViewDropPosition)element.GetValue(DropPositionProperty);

        public static void SetDropPosition(DependencyObject element, TreeListViewDropPosition value) => element.SetValue(DropPositionProperty, value);

        public void ExpandAllHierarchyItems()
        {
            Stack<object> pending = new Stack<object>((ItemsSource ?? new object[0]).Cast<object>());
            while (pending.Count > 0)
            {
                object item = pending.Pop();
                foreach (object child in ChildrenOf(item))
                {
                    expanded.Add(item);
                    pending.Push(child);
                }
            }

            Rebind();
        }

        /// <summary>Rebuilds the rows from the tree.</summary>
        public override void Rebind()
        {
            object selected = SelectedItem;
            watched.ForEach(w => w.CollectionChanged -= OnTreeChanged);
            watched.Clear();
            levels.Clear();
            rows.Clear();
            AddRows(ItemsSource, 0);
            SelectedItem = rows.Contains(selected) ? selected : null;
        }

        /// <summary>The expander shows an item that has children, indented by its level.</summary>
        internal override void PrepareRow(GridViewRow row, object item)
        {
            row.IsExpandable = ChildrenOf(item).Cast<object>().Any();
            row.IsExpanded = expanded.Contains(item);
            int level;
            levels.TryGetValue(item, out level);
            Border header = row.Header as Border;
            if (header != null)
            {
                header.Padding = new Thickness(level * 12, 0, 0, 0);
            }
        }

        internal override void OnRowIsExpandedChanged(GridViewRow row)
        {
            if (row.IsExpanded ? expanded.Add(row.Item) : expanded.Remove(row.Item))
            {
                Rebind();
                base.OnRowIsExpandedChanged(row);
            }
        }

        private IEnumerable ChildrenOf(object item)
        {
            TreeListViewTableDefinition definition = ChildTableDefinitions.OfType<TreeListViewTableDefinition>().FirstOrDefault();
            return (definition == null ? null : Eval(definition.ItemsSource, item) as IEnumerable) ?? new object[0];
        }

        private void AddRows(IEnumerable items, int level)
        {
            INotifyCollectionChanged observable = items as INotifyCollectionChanged;
            if (observable != null)
            {
                observable.CollectionChanged += OnTreeChanged;
                watched.Add(observable);
            }

            foreach (object item in items ?? new object[0])
            {
                rows.Add(item);
                levels[item] = level;
                if (expanded.Contains(item))
                {
                    AddRows(ChildrenOf(item), level + 1);
                }
            }
        }

        private void OnTreeChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebind();
    }
}
