// Stand-in for the Telerik RadControls for WPF grid columns: GridViewColumn (shows its templates),
// GridViewDataColumn (shows and edits DataMemberBinding), the check-box and combo-box columns, the column
// collection, the child table definitions and GridViewCellInfo. The columns are WPF DataGrid columns.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A column showing CellTemplate (CellEditTemplate while editing). A cell's content is a GridViewCell; a commit
    /// raises the grid's CellValidating (an invalid value keeps the cell in edit) and CellEditEnded.
    /// </summary>
    public class GridViewColumn : DataGridColumn
    {
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true, (d, e) => ((GridViewColumn)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private string uniqueName;

        /// <summary>Raised for keys pressed in the column's cell editor.</summary>
        public event KeyEventHandler KeyDown;

        /// <summary>The name given, or else the DataMemberBinding path.</summary>
        public string UniqueName
        {
            get { return uniqueName ?? MemberPath; }
            set { uniqueName = value; }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public DataTemplate CellTemplate { get; set; }

        public DataTemplate CellEditTemplate { get; set; }

        internal virtual BindingBase ValueBinding => null;

        internal string MemberPath => (ValueBinding as Binding)?.Path?.Path;

        internal virtual GridViewCell CreateCell(bool editing)
        {
            GridViewCell cell = new GridViewCell(this) { ContentTemplate = editing ? CellEditTemplate ?? CellTemplate : CellTemplate };
            cell.SetBinding(ContentControl.ContentProperty, new Binding());
            return cell;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem) => CreateCell(false);

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            GridViewCell editing = CreateCell(true);
            editing.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
            return editing;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            GridViewCell cell = (GridViewCell)editingElement;
            cell.OldValue = GridViewDataControl.Eval(ValueBinding, cell.DataContext);
            cell.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                cell.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                (Keyboard.FocusedElement as TextBox)?.SelectAll();
            }));
            return cell.OldValue;
        }

        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            GridViewCell cell = (GridViewCell)editingElement;
            GridViewDataControl grid = cell.ParentRow?.Owner;
            object item = cell.DataContext;
            BindingExpressionBase expression = cell.Editor == null ? null : BindingOperations.GetBindingExpressionBase(cell.Editor, cell.EditorProperty);
            object newValue = expression != null ? Parse(cell.Editor.GetValue(cell.EditorProperty), item) : GridViewDataControl.Eval(ValueBinding, item);
            GridViewCellValidatingEventArgs validating = new GridViewCellValidatingEventArgs { Source = grid, Cell = cell, NewValue = newValue };
            grid?.RaiseCellValidating(validating);
            cell.ToolTip = validating.IsValid ? null : validating.ErrorMessage;
            if (!validating.IsValid)
            {
                return false;
            }

            expression?.UpdateSource();
            if (expression != null && expression.HasError)
            {
                return false;
            }

            grid?.RaiseCellEditEnded(new GridViewCellEditEndedEventArgs { Source = grid, Cell = cell, OldData = cell.OldValue, NewData = GridViewDataControl.Eval(ValueBinding, item), EditingElement = cell.Editor ?? cell });
            return true;
        }

        /// <summary>Typed text as a value of the bound member's type; text that does not convert stays text.</summary>
        private object Parse(object value, object item)
        {
            string text = value as string;
            Type type = item?.GetType();
            foreach (string part in text == null || type == null ? new string[0] : (MemberPath ?? string.Empty).Split('.'))
            {
                type = type?.GetProperty(part)?.PropertyType;
            }

            if (text == null || type == null || type == typeof(string))
            {
                return value;
            }

            try
            {
                return text.Length == 0 && (!type.IsValueType || Nullable.GetUnderlyingType(type) != null) ? null : TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, text);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException || ex.InnerException is OverflowException)
            {
                return text;
            }
        }
    }

    /// <summary>Shows DataMemberBinding as text and edits it in a text box, unless templates are given.</summary>
    public class GridViewDataColumn : GridViewColumn
    {
        private BindingBase dataMemberBinding;

        public BindingBase DataMemberBinding
        {
            get
            {
                return dataMemberBinding;
            }

            set
            {
                dataMemberBinding = value;
                SortMemberPath = MemberPath;
            }
        }

        public Collection<AggregateFunction> AggregateFunctions { get; } = new Collection<AggregateFunction>();

        internal override BindingBase ValueBinding => DataMemberBinding;

        /// <summary>The element shows the member one way; the editor's binding writes it back on commit.</summary>
        internal override GridViewCell CreateCell(bool editing)
        {
            Binding source = DataMemberBinding as Binding;
            if ((editing ? CellEditTemplate ?? CellTemplate : CellTemplate) != null || DataMemberBinding == null)
            {
                return base.CreateCell(editing);
            }

            DependencyProperty property;
            FrameworkElement element = CreateElement(editing, out property);
            element.SetBinding(property, source == null ? DataMemberBinding : new Binding
            {
                Path = source.Path,
                Converter = source.Converter,
                ConverterParameter = source.ConverterParameter,
                StringFormat = editing ? null : source.StringFormat,
                Mode = editing && source.Mode != BindingMode.OneWay && source.Mode != BindingMode.OneTime ? BindingMode.TwoWay : BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
            });
            return new GridViewCell(this) { Content = element, Editor = editing ? element : null, EditorProperty = property };
        }

        internal virtual FrameworkElement CreateElement(bool editing, out DependencyProperty property)
        {
            property = editing ? TextBox.TextProperty : TextBlock.TextProperty;
            return editing ? (FrameworkElement)new TextBox() : new TextBlock();
        }
    }

    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        internal override FrameworkElement CreateElement(bool editing, out DependencyProperty property)
        {
            property = ToggleButton.IsCheckedProperty;
            return new CheckBox { IsHitTestVisible = editing, Focusable = editing, HorizontalAlignment = HorizontalAlignment.Center };
        }
    }

    /// <summary>Shows and edits a member holding the SelectedValueMemberPath value of one of ItemsSource.</summary>
    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GridViewComboBoxColumn));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMemberPath { get; set; }

        public string SelectedValueMemberPath { get; set; }

        internal override FrameworkElement CreateElement(bool editing, out DependencyProperty property)
        {
            property = Selector.SelectedValueProperty;
            ComboBox combo = new ComboBox { DisplayMemberPath = DisplayMemberPath, SelectedValuePath = SelectedValueMemberPath, IsHitTestVisible = editing, Focusable = editing };
            combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource") { Source = this });
            return combo;
        }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);
    }

    /// <summary>A child level of a grid, shown through HierarchyChildTemplate.</summary>
    public class GridViewTableDefinition
    {
    }

    /// <summary>A child level of a tree list: ItemsSource gives an item's children.</summary>
    public class TreeListViewTableDefinition : GridViewTableDefinition
    {
        public BindingBase ItemsSource { get; set; }
    }

    public class GridViewCellInfo
    {
        public GridViewCellInfo(object item, GridViewColumn column, GridViewDataControl dataControl)
        {
            Item = item;
            Column = column;
        }

        public object Item { get; }

        /// <summary>
        /// Column is internal in this stub, so code outside the assembly cannot read it, unlike
        /// Telerik's GridViewCellInfo, whose Column is public.
        /// </summary>
        internal GridViewColumn Column { get; }
    }
}
