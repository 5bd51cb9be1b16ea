// Stand-in for the Telerik RadControls for WPF docking: RadDocking (its split containers side by side),
// RadSplitContainer, RadPaneGroup (a tab control), RadPane and RadDocumentPane (tabs), ToolWindow (the window of
// a floating pane), the docking events and DockingLogicalTreeHelper. Panes are not dragged to dock; a double
// click on a pane's tab floats it, as dragging it out would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows.Controls
{
    public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

    public class RadSelectionChangedEventArgs : RadRoutedEventArgs
    {
        public IList AddedItems { get; internal set; }
    }

    /// <summary>
    /// The docking area. Closing a pane raises PreviewClose and, unless a handler marks it handled, takes the pane
    /// out; floating one moves it to a ToolWindow and raises PaneStateChange with the pane as OriginalSource.
    /// </summary>
    public class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty FloatingSizeProperty =
            DependencyProperty.RegisterAttached("FloatingSize", typeof(Size), typeof(RadDocking), new PropertyMetadata(new Size(400, 300)));

        public static readonly DependencyProperty FloatingLocationProperty =
            DependencyProperty.RegisterAttached("FloatingLocation", typeof(Point), typeof(RadDocking), new PropertyMetadata(new Point(double.NaN, double.NaN)));

        public RadDocking()
        {
            ItemsPanel = PanelOf(Orientation.Horizontal);
        }

        public event EventHandler<StateChangeEventArgs> PreviewClose;

        public event EventHandler<RadRoutedEventArgs> PaneStateChange;

#pragma warning disable 67
        /// <summary>Raised while a pane is dragged over a compass, which the stand-in does not do.</summary>
        public event EventHandler<PreviewShowCompassEventArgs> PreviewShowCompass;
#pragma warning restore 67

        public static Size GetFloatingSize(DependencyObject element) => (Size)element.GetValue(FloatingSizeProperty);

        public static void SetFloatingSize(DependencyObject element, Size value) => element.SetValue(FloatingSizeProperty, value);

        public static Point GetFloatingLocation(DependencyObject element) => (Point)element.GetValue(FloatingLocationProperty);

        public static void SetFloatingLocation(DependencyObject element, Point value) => element.SetValue(FloatingLocationProperty, value);

        internal static ItemsPanelTemplate PanelOf(Orientation orientation)
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(orientation == Orientation.Horizontal ? UniformGrid.RowsProperty : UniformGrid.ColumnsProperty, 1);
            return new ItemsPanelTemplate(panel);
        }

        internal void Close(RadPane pane)
        {
            StateChangeEventArgs args = new StateChangeEventArgs { Source = this, Panes = new List<RadPane> { pane } };
            PreviewClose?.Invoke(this, args);
            if (!args.Handled)
            {
                pane.RemoveFromParent();
            }
        }

        /// <summary>Moves the pane to a ToolWindow with the FloatingSize and FloatingLocation set on the pane or the nearest of its containers.</summary>
        internal void Float(RadPane pane)
        {
            DependencyObject sized = pane, placed = pane;
            while (sized != this && sized.ReadLocalValue(FloatingSizeProperty) == DependencyProperty.UnsetValue)
            {
                sized = ParentOfTypeExtensions.GetParent(sized) ?? this;
            }

            while (placed != this && placed.ReadLocalValue(FloatingLocationProperty) == DependencyProperty.UnsetValue)
            {
                placed = ParentOfTypeExtensions.GetParent(placed) ?? this;
            }

            Point location = GetFloatingLocation(placed);
            pane.RemoveFromParent();
            ToolWindow window = new ToolWindow(this, pane) { Width = GetFloatingSize(sized).Width, Height = GetFloatingSize(sized).Height };
            if (!double.IsNaN(location.X))
            {
                window.Left = location.X;
                window.Top = location.Y;
            }

            window.Show();
            PaneStateChange?.Invoke(this, new RadRoutedEventArgs { Source = pane });
        }
    }

    /// <summary>Pane groups side by side, or stacked when Vertical.</summary>
    public class RadSplitContainer : ItemsControl
    {
        private Orientation orientation;

        public RadSplitContainer()
        {
            ItemsPanel = RadDocking.PanelOf(Orientation.Horizontal);
        }

        public Orientation Orientation
        {
            get
            {
                return orientation;
            }

            set
            {
                orientation = value;
                ItemsPanel = RadDocking.PanelOf(value);
            }
        }

        public DockState InitialPosition { get; set; }
    }

    /// <summary>Panes as tabs. SelectionChanged is raised for the group's own selection.</summary>
    public class RadPaneGroup : TabControl
    {
        public new event RadSelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, new RadSelectionChangedEventArgs { Source = this, AddedItems = e.AddedItems });
        }
    }

    /// <summary>A pane: a tab of its group. A middle click closes it when CanUserClose; a double click floats it when CanFloat.</summary>
    public class RadPane : TabItem
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(RadPane));

        public static readonly DependencyProperty TitleTemplateProperty =
            DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(RadPane));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public DataTemplate TitleTemplate
        {
            get { return (DataTemplate)GetValue(TitleTemplateProperty); }
            set { SetValue(TitleTemplateProperty, value); }
        }

        public bool CanUserClose { get; set; } = true;

        public bool CanUserPin { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public bool CanDockInDocumentHost { get; set; } = true;

        public bool IsPinned { get; set; } = true;

        public DataTemplate ContextMenuTemplate { get; set; }

        public bool IsFloating => DockingLogicalTreeHelper.GetParentToolWindow(this) != null;

        private RadDocking Docking => DockingLogicalTreeHelper.GetParentToolWindow(this)?.Docking ?? this.ParentOfType<RadDocking>();

        public void MakeFloatingDockable()
        {
            if (!IsFloating)
            {
                Docking?.Float(this);
            }
        }

        /// <summary>Takes the pane out of its group; a tool window left without it closes.</summary>
        public void RemoveFromParent()
        {
            ItemsControl group = ItemsControl.ItemsControlFromItemContainer(this) ?? Parent as ItemsControl;
            ToolWindow window = DockingLogicalTreeHelper.GetParentToolWindow(this);
            group?.Items.Remove(this);
            if (group != null && group.IsLoaded)
            {
                // Lets the group let go of the pane's content before it is shown elsewhere.
                group.UpdateLayout();
            }

            if (window != null && !window.IsClosing)
            {
                window.Close();
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.ChangedButton == MouseButton.Middle && CanUserClose && Docking != null)
            {
                e.Handled = true;
                Docking.Close(this);
            }
        }

        /// <summary>A double click on the tab floats the pane (the tab is the pane's own visual; the group shows its content).</summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.ChangedButton == MouseButton.Left && CanFloat && !IsFloating)
            {
                e.Handled = true;
                MakeFloatingDockable();
            }
        }
    }

    public class RadDocumentPane : RadPane
    {
    }
}

namespace Telerik.Windows.Controls.Docking
{
    public enum DockState
    {
        DockedLeft,
        DockedRight,
    }

    public class StateChangeEventArgs : RadRoutedEventArgs
    {
        public IList<RadPane> Panes { get; internal set; }
    }

    public class PreviewShowCompassEventArgs : RadRoutedEventArgs
    {
        public RadSplitContainer DraggedSplitContainer { get; internal set; }

        public Compass Compass { get; internal set; }
    }

    /// <summary>The drop targets offered while a pane is dragged.</summary>
    public class Compass
    {
        public bool IsLeftIndicatorVisible { get; set; }

        public bool IsTopIndicatorVisible { get; set; }

        public bool IsRightIndicatorVisible { get; set; }

        public bool IsBottomIndicatorVisible { get; set; }

        public bool IsCenterIndicatorVisible { get; set; }
    }

    public class RootCompass : Compass
    {
    }

    /// <summary>The window of a floating pane: its Title (in TitleTemplate) above a group holding it. Closing the window closes the pane.</summary>
    public class ToolWindow : Window
    {
        private readonly RadPaneGroup group = new RadPaneGroup();

        internal ToolWindow(RadDocking docking, RadPane pane)
        {
            Docking = docking;
            Owner = GetWindow(docking);
            ShowInTaskbar = false;
            SetBinding(TitleProperty, new Binding("Title") { Source = pane });
            ContentPresenter title = new ContentPresenter();
            title.SetBinding(ContentPresenter.ContentProperty, new Binding("Title") { Source = pane });
            title.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding("TitleTemplate") { Source = pane });
            DockPanel.SetDock(title, Dock.Top);
            group.Items.Add(pane);
            Content = new DockPanel { Children = { title, group } };
        }

        internal RadDocking Docking { get; }

        internal bool IsClosing { get; private set; }

        /// <summary>The window stays open while the pane does (a PreviewClose handler kept it).</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            IsClosing = true;
            RadPane pane = group.Items.OfType<RadPane>().FirstOrDefault();
            if (pane != null)
            {
                Docking.Close(pane);
            }

            e.Cancel = group.Items.Count > 0;
            IsClosing = !e.Cancel;
            base.OnClosing(e);
        }
    }

    public static class DockingLogicalTreeHelper
    {
        public static ToolWindow GetParentToolWindow(RadPane pane) => pane.ParentOfType<ToolWindow>();
    }
}
