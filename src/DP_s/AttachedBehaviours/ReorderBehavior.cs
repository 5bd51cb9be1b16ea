namespace Infusion.SyneLin.DP_s.AttachedBehaviours
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Infusion.DataObjects;
    using Telerik.Windows.Controls;

    /// <summary>Handler of the Reordering event.</summary>
    public delegate void ReorderingEventHandler(object sender, ReorderingEventArgs e);

    /// <summary>Raised on the grid once dragged rows have taken their new place.</summary>
    public class ReorderingEventArgs : RoutedEventArgs
    {
        public ReorderingEventArgs(RoutedEvent routedEvent, object source, List<object> draggedItems)
            : base(routedEvent, source)
        {
            DraggedItems = draggedItems;
        }

        /// <summary>The moved rows' items; a List&lt;object&gt;.</summary>
        public IList<object> DraggedItems { get; private set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((ReorderingEventHandler)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>
    /// Lets the user drag a row of a RadGridView onto another to move it there. The row's item
    /// takes the target's place in the grid's ItemsSource (a list) and, when
    /// it is an IDOSequence, a Sequence between its new neighbours' (SequenceOrder.MoveTo); then
    /// Reordering is raised on the grid, so that the view tells its view model, which renumbers
    /// and stores the order.
    /// </summary>
    public static class ReorderBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ReorderBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

        public static readonly RoutedEvent ReorderingEvent =
            EventManager.RegisterRoutedEvent("Reordering", RoutingStrategy.Bubble, typeof(ReorderingEventHandler), typeof(ReorderBehavior));

        /// <summary>The pressed row's item and where the press was, until a drag starts.</summary>
        private static readonly DependencyProperty PressedProperty =
            DependencyProperty.RegisterAttached("Pressed", typeof(Tuple<object, Point>), typeof(ReorderBehavior), new PropertyMetadata(null));

        private static readonly string DataFormat = typeof(ReorderBehavior).FullName;

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        public static void AddReorderingHandler(DependencyObject d, ReorderingEventHandler handler)
        {
            ((UIElement)d).AddHandler(ReorderingEvent, handler);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as RadGridView;
            if (grid == null)
            {
                return;
            }

            grid.PreviewMouseLeftButtonDown -= Grid_PreviewMouseLeftButtonDown;
            grid.PreviewMouseMove -= Grid_PreviewMouseMove;
            grid.DragOver -= Grid_DragOver;
            grid.Drop -= Grid_Drop;
            grid.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                grid.PreviewMouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;
                grid.PreviewMouseMove += Grid_PreviewMouseMove;
                grid.DragOver += Grid_DragOver;
                grid.Drop += Grid_Drop;
            }
        }

        private static void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = (RadGridView)sender;
            object item = ItemAt(grid, e.OriginalSource as DependencyObject);
            grid.SetValue(PressedProperty, item == null ? null : Tuple.Create(item, e.GetPosition(grid)));
        }

        private static void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var grid = (RadGridView)sender;
            var pressed = (Tuple<object, Point>)grid.GetValue(PressedProperty);
            if (pressed == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Vector moved = e.GetPosition(grid) - pressed.Item2;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            grid.ClearValue(PressedProperty);
            var draggedItems = new List<object> { pressed.Item1 };
            DragDrop.DoDragDrop(grid, new DataObject(DataFormat, Tuple.Create(grid, draggedItems)), DragDropEffects.Move);
        }

        private static void Grid_DragOver(object sender, DragEventArgs e)
        {
            var dragged = e.Data.GetData(DataFormat) as Tuple<RadGridView, List<object>>;
            bool fromHere = dragged != null && dragged.Item1 == sender;
            e.Effects = fromHere && ItemAt((RadGridView)sender, e.OriginalSource as DependencyObject) != null ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private static void Grid_Drop(object sender, DragEventArgs e)
        {
            var grid = (RadGridView)sender;
            var dragged = e.Data.GetData(DataFormat) as Tuple<RadGridView, List<object>>;
            object target = ItemAt(grid, e.OriginalSource as DependencyObject);
            if (dragged == null || dragged.Item1 != grid || target == null || dragged.Item2.Contains(target))
            {
                return;
            }

            SequenceOrder.MoveTo((IList)grid.ItemsSource, dragged.Item2[0], target);
            e.Handled = true;
            grid.RaiseEvent(new ReorderingEventArgs(ReorderingEvent, grid, dragged.Item2));
        }

        /// <summary>
        /// The item of the grid's row that holds the element, or null: outside a row, or in a text
        /// box (where a drag selects text).
        /// </summary>
        private static object ItemAt(RadGridView grid, DependencyObject element)
        {
            var items = (IList)grid.ItemsSource;
            while (element != null && element != grid)
            {
                if (element is TextBoxBase)
                {
                    return null;
                }

                var fe = element as FrameworkElement;
                if (fe != null && items.Contains(fe.DataContext))
                {
                    return fe.DataContext;
                }

                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return null;
        }
    }
}
