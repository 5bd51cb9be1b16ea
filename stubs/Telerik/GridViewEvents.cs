// Stand-in for the Telerik RadControls for WPF grid events: the event data of RadGridView and RadTreeListView,
// the export enums and options, the drop positions, and the keyboard commands.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewCellEditEndedEventArgs : RadRoutedEventArgs
    {
        public GridViewCell Cell { get; internal set; }

        public object OldData { get; internal set; }

        public object NewData { get; internal set; }

        public FrameworkElement EditingElement { get; internal set; }
    }

    public class GridViewBeginningEditRoutedEventArgs : RadRoutedEventArgs
    {
        public GridViewCell Cell { get; internal set; }

        public GridViewRowItem Row { get; internal set; }

        public bool Cancel { get; set; }
    }

    public class GridViewRowEditEndedEventArgs : RadRoutedEventArgs
    {
        public GridViewRowItem Row { get; internal set; }
    }

    public class GridViewRowValidatingEventArgs : RadRoutedEventArgs
    {
        private readonly Collection<GridViewCellValidationResult> validationResults = new Collection<GridViewCellValidationResult>();

        public GridViewRowItem Row { get; internal set; }

        public bool IsValid { get; set; } = true;

        public Collection<GridViewCellValidationResult> ValidationResults
        {
            get { return this.validationResults; }
        }
    }

    public class GridViewCellValidatingEventArgs : RadRoutedEventArgs
    {
        public GridViewCell Cell { get; internal set; }

        /// <summary>The value entered, converted to the member's type where it converts.</summary>
        public object NewValue { get; internal set; }

        public bool IsValid { get; set; } = true;

        public string ErrorMessage { get; set; }
    }

    public class GridViewDeletingEventArgs : RadRoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// This stub's event data carries no added or removed items, unlike Telerik's
    /// SelectionChangeEventArgs, which exposes AddedItems and RemovedItems for the selection
    /// change.
    /// </summary>
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
    }

    /// <summary>
    /// This stub's event data has an empty body, so a handler cannot learn which cell became
    /// current, unlike Telerik's, which gives the old and the new cell through OldCell and NewCell.
    /// </summary>
    public class GridViewCurrentCellChangedEventArgs : RadRoutedEventArgs
    {
    }

    public enum GroupingEventAction
    {
        Place,
        Remove,
    }

    public class GridViewGroupingEventArgs : RadRoutedEventArgs
    {
        public GroupingEventAction Action { get; internal set; }

        public GroupDescriptor GroupDescriptor { get; internal set; }

        public bool Cancel { get; set; }
    }

    public enum ExportElement
    {
        HeaderRow,
        HeaderCell,
        Cell,
        GroupFooterCell,
    }

    public enum ExportFormat
    {
        Html,
        ExcelML,
        Csv,
    }

    /// <summary>An element being written by Export; a handler may change Value and the font.</summary>
    public class GridViewElementExportingEventArgs : RadRoutedEventArgs
    {
        public ExportElement Element { get; internal set; }

        public object Value { get; set; }

        /// <summary>The column of a cell, or the grid.</summary>
        public object Context { get; internal set; }

        public double? FontSize { get; set; }

        public FontWeight? FontWeight { get; set; }
    }

    public class GridViewExportOptions
    {
        public ExportFormat Format { get; set; }

        public bool ShowColumnHeaders { get; set; }

        /// <summary>Footers are not written by the stand-in.</summary>
        public bool ShowColumnFooters { get; set; }

        public bool ShowGroupFooters { get; set; }
    }

    public enum TreeListViewDropPosition
    {
        Before,
        Inside,
        After,
    }

    public enum DropPosition
    {
        Before,
        Inside,
        After,
    }

    public interface IKeyboardCommandProvider
    {
        IEnumerable<ICommand> ProvideCommandsForKey(Key key);
    }

    /// <summary>Grid commands, executed on a grid: commit the cell being edited, or move the current cell.</summary>
    public static class RadGridViewCommands
    {
        public static readonly ICommand CommitCellEdit = new RoutedUICommand("Commit cell edit", "CommitCellEdit", typeof(RadGridViewCommands));
        public static readonly ICommand MoveLeft = new RoutedUICommand("Move left", "MoveLeft", typeof(RadGridViewCommands));
        public static readonly ICommand MoveRight = new RoutedUICommand("Move right", "MoveRight", typeof(RadGridViewCommands));
        public static readonly ICommand MoveUp = new RoutedUICommand("Move up", "MoveUp", typeof(RadGridViewCommands));
        public static readonly ICommand MoveDown = new RoutedUICommand("Move down", "MoveDown", typeof(RadGridViewCommands));
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class RowLoadedEventArgs : RadRoutedEventArgs
    {
        public GridViewRowItem Row { get; internal set; }

        public object DataElement
        {
            get { return this.Row.Item; }
        }
    }

    public class RowEventArgs : RadRoutedEventArgs
    {
        public GridViewRowItem Row { get; internal set; }
    }

    public class GridViewCellValidationResult
    {
        public string PropertyName { get; set; }

        public string ErrorMessage { get; set; }
    }
}
