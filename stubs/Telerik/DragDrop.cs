// Stand-in for the Telerik RadControls for WPF drag-and-drop manager (Telerik.Windows.Controls.DragDrop):
// RadDragAndDropManager raises DragQuery/DragInfo on the source and DropQuery/DropInfo on the destination of a
// WPF drag and drop carrying the payload; DragDropOptions, the event data and the enums.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls.DragDrop
{
    /// <summary>
    /// Attaching AllowDrag hooks the element's preview mouse press and move. pressedAt and
    /// pressedOn are static fields shared by every element, and they hold the press until the mouse
    /// moves past the system drag distances. At that point DragQuery is raised, and if the drag is
    /// not refused and a payload exists, DoDragDrop runs synchronously. While it runs, the static
    /// current options are what the AllowDrop handlers for DragOver, Drop and DragLeave update and
    /// raise DropQuery and DropInfo with; when current is null those handlers return without
    /// raising anything. When DoDragDrop returns, the status becomes DragComplete or DragCancel
    /// from the returned effects, and DragInfo is raised on the source.
    /// </summary>
    public enum DragStatus
    {
        DragQuery,
        DragComplete,
        DragCancel,
        DropDestinationQuery,
        DropPossible,
        DropImpossible,
        DropComplete,
    }

    public enum DragExecutionMode
    {
        Legacy,
        Programmatic,
    }

    public enum VisualCueBehavior
    {
        Show,
        Hide,
    }

    /// <summary>The drag under way.</summary>
    public class DragDropOptions
    {
        public object Source { get; internal set; }

        public object Destination { get; internal set; }

        public object Payload { get; set; }

        public DragStatus Status { get; internal set; }

        /// <summary>Where in the source the drag started.</summary>
        public Point RelativeDragPoint { get; internal set; }

        /// <summary>
        /// This stub never displays DragCue, ArrowCue or their display behavior, whereas Telerik's
        /// drag and drop manager shows the drag cue following the mouse during a drag.
        /// </summary>
        public object DragCue { get; set; }

        public FrameworkElement ArrowCue { get; set; }

        public VisualCueBehavior DragCueDisplayBehavior { get; set; }
    }

    public class DragDropEventArgs : RadRoutedEventArgs
    {
        public DragDropOptions Options { get; internal set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is EventHandler<DragDropQueryEventArgs>)
            {
                ((EventHandler<DragDropQueryEventArgs>)genericHandler)(genericTarget, (DragDropQueryEventArgs)this);
            }
            else
            {
                ((EventHandler<DragDropEventArgs>)genericHandler)(genericTarget, this);
            }
        }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        /// <summary>False refuses; unset or true allows.</summary>
        public bool? QueryResult { get; set; }
    }

    /// <summary>
    /// Pressing and moving on an element with AllowDrag raises DragQuery there (a handler sets the Payload; a drag
    /// from a grid row carries a list holding the row's item), then runs a WPF drag with the payload as its data.
    /// An element with AllowDrop gets DropQuery and DropInfo while the drag is over it: the Destination is the grid
    /// row under the mouse (its RadTreeListView.DropPosition says Before, Inside or After) or else the element.
    /// DragInfo on the source ends it. Both execution modes run this WPF drag.
    /// </summary>
    public static class RadDragAndDropManager
    {
        public static readonly RoutedEvent DragQueryEvent = Register<DragDropQueryEventArgs>("DragQuery");

        public static readonly RoutedEvent DragInfoEvent = Register<DragDropEventArgs>("DragInfo");

        public static readonly RoutedEvent DropQueryEvent = Register<DragDropQueryEventArgs>("DropQuery");

        public static readonly RoutedEvent DropInfoEvent = Register<DragDropEventArgs>("DropInfo");

        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDragChanged));

        public static readonly DependencyProperty AllowDropProperty =
            DependencyProperty.RegisterAttached("AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDropChanged));

        private static readonly DragEventHandler OverHandler = (s, e) => Over((UIElement)s, e, false);
        private static readonly DragEventHandler DropHandler = (s, e) => Over((UIElement)s, e, true);
        private static readonly DragEventHandler LeaveHandler = (s, e) => Info((UIElement)s, DragStatus.DropImpossible);
        private static Point? pressedAt;
        private static DependencyObject pressedOn;
        private static DragDropOptions current;

        public static DragExecutionMode ExecutionMode { get; set; }

        /// <summary>Scrolls a destination while the drag is near its top or bottom.</summary>
        public static bool AutoBringIntoView { get; set; }

        public static bool GetAllowDrag(DependencyObject element) => (bool)element.GetValue(AllowDragProperty);

        public static void SetAllowDrag(DependencyObject element, bool value) => element.SetValue(AllowDragProperty, value);

        public static bool GetAllowDrop(DependencyObject element) => (bool)element.GetValue(AllowDropProperty);

        public static void SetAllowDrop(DependencyObject element, bool value) => element.SetValue(AllowDropProperty, value);

        /// <summary>A new arrow shape, to show as a drag's ArrowCue.</summary>
        public static FrameworkElement GenerateArrowCue() => new Path { Data = Geometry.Parse("M0,4 L10,4 10,0 16,6 10,12 10,8 0,8Z"), Fill = Brushes.SteelBlue };

        private static RoutedEvent Register<T>(string name) => EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(EventHandler<T>), typeof(RadDragAndDropManager));

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= OnPressed;
            element.PreviewMouseMove -= OnMoved;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnPressed;
                element.PreviewMouseMove += OnMoved;
            }
        }

        private static void OnAllowDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.RemoveHandler(UIElement.DragOverEvent, OverHandler);
            element.RemoveHandler(UIElement.DropEvent, DropHandler);
            element.RemoveHandler(UIElement.DragLeaveEvent, LeaveHandler);
            if ((bool)e.NewValue)
            {
                element.AllowDrop = true;
                element.AddHandler(UIElement.DragOverEvent, OverHandler, true);
                element.AddHandler(UIElement.DropEvent, DropHandler, true);
                element.AddHandler(UIElement.DragLeaveEvent, LeaveHandler, true);
            }
        }

        /// <summary>A press in a text box or on a scroll bar starts no drag.</summary>
        private static void OnPressed(object sender, MouseButtonEventArgs e)
        {
            pressedOn = e.OriginalSource as DependencyObject;
            bool ignored = pressedOn is TextBoxBase || pressedOn.ParentOfType<TextBoxBase>() != null || pressedOn.ParentOfType<ScrollBar>() != null;
            pressedAt = ignored ? (Point?)null : e.GetPosition((IInputElement)sender);
        }

        private static void OnMoved(object sender, MouseEventArgs e)
        {
            UIElement source = (UIElement)sender;
            Vector moved = pressedAt == null ? default(Vector) : e.GetPosition(source) - pressedAt.Value;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                pressedAt = null;
            }

            if (pressedAt == null || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }

            DragDropOptions options = new DragDropOptions { Source = source, Status = DragStatus.DragQuery, RelativeDragPoint = pressedAt.Value };
            DragDropQueryEventArgs query = new DragDropQueryEventArgs { RoutedEvent = DragQueryEvent, Source = source, Options = options };
            pressedAt = null;
            source.RaiseEvent(query);
            GridViewRow row = pressedOn as GridViewRow ?? pressedOn.ParentOfType<GridViewRow>();
            options.Payload = options.Payload ?? (row?.Item == null ? null : new List<object> { row.Item });
            if (query.QueryResult != false && options.Payload != null)
            {
                current = options;
                DragDropEffects effects = System.Windows.DragDrop.DoDragDrop(source, new DataObject(options.Payload), DragDropEffects.Copy | DragDropEffects.Move);
                options.Status = effects == DragDropEffects.None ? DragStatus.DragCancel : DragStatus.DragComplete;
                current = null;
                source.RaiseEvent(new DragDropEventArgs { RoutedEvent = DragInfoEvent, Source = source, Options = options });
            }
        }

        /// <summary>Asks the destination (DropQuery), then tells it that the drop is possible, impossible or complete.</summary>
        private static void Over(UIElement target, DragEventArgs e, bool drop)
        {
            DependencyObject original = e.OriginalSource as DependencyObject;
            GridViewRow row = original as GridViewRow ?? original.ParentOfType<GridViewRow>();
            if (current == null)
            {
                return;
            }

            if (row != null)
            {
                double y = e.GetPosition(row).Y;
                RadTreeListView.SetDropPosition(row, y < row.ActualHeight / 4 ? TreeListViewDropPosition.Before : y > row.ActualHeight * 3 / 4 ? TreeListViewDropPosition.After : TreeListViewDropPosition.Inside);
            }

            current.Destination = (object)row ?? target;
            current.Status = DragStatus.DropDestinationQuery;
            DragDropQueryEventArgs query = new DragDropQueryEventArgs { RoutedEvent = DropQueryEvent, Source = target, Options = current };
            target.RaiseEvent(query);
            bool allowed = query.QueryResult != false;
            e.Effects = !allowed ? DragDropEffects.None : e.Effects == DragDropEffects.None ? e.AllowedEffects : e.Effects;
            e.Handled = true;
            Info(target, !allowed ? DragStatus.DropImpossible : drop ? DragStatus.DropComplete : DragStatus.DropPossible);
            ScrollViewer viewer = target.FindChildByType<ScrollViewer>();
            double top = viewer == null ? 0 : e.GetPosition(viewer).Y;
            if (AutoBringIntoView && viewer != null && top < 20)
            {
                viewer.LineUp();
            }
            else if (AutoBringIntoView && viewer != null && top > viewer.ActualHeight - 20)
            {
                viewer.LineDown();
            }
        }

        private static void Info(UIElement target, DragStatus status)
        {
            if (current != null)
            {
                current.Status = status;
                target.RaiseEvent(new DragDropEventArgs { RoutedEvent = DropInfoEvent, Source = target, Options = current });
            }
        }
    }
}
