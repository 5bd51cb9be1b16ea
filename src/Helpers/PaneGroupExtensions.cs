/*
 * Turns a RadPaneGroup into a list bound to a collection of view models. Setting the ItemsSource
 * attached property creates one RadDocumentPane per item, keeps the panes in step with the
 * collection's change events, and stores the group's state in an instance held by a private
 * attached property. Selection runs both ways between the group and the source's default
 * collection view. Each side's handler is detached while the other side is being moved, so the two
 * do not feed back into each other. When a pane floats, the docking's state-change event sizes,
 * cascades and focuses its tool window, and window positions are tracked in a per-group table. The
 * header, title and content attached properties restyle the panes that already exist.
 */
using System.Windows;

namespace Infusion.SyneLin.Helpers
{
    using Cinch;
    using Infusion.ViewModels;
    using Infusion.ViewModels.Interfaces;
    using Infusion.SyneLin.AttachedProperties;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Telerik.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Docking;
    using Size = global::System.Windows.Size;

    /// <summary>
    /// Instances are created only by OnItemsSourceChanged, one per group, and the static accessors
    /// find that instance again through the PaneGroupExtension attached property.
    /// </summary>
    public class PaneGroupExtensions
    {
        /// <summary>
        /// Setting it on a group moves the collection view's current item to the given pane's view
        /// model; see OnSelectedItemChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached(
                "SelectedItem",
                typeof(object),
                typeof(PaneGroupExtensions),
                new PropertyMetadata(OnSelectedItemChanged));

        public static readonly DependencyProperty ItemHeaderTemplateProperty =
           DependencyProperty.RegisterAttached(
               "ItemHeaderTemplate",
               typeof(DataTemplate),
               typeof(PaneGroupExtensions),
               new PropertyMetadata(OnItemHeaderTemplateChanged));

        public static readonly DependencyProperty ItemTitleTemplateProperty =
          DependencyProperty.RegisterAttached(
              "ItemTitleTemplate",
              typeof(DataTemplate),
              typeof(PaneGroupExtensions),
              new PropertyMetadata(OnItemTitleTemplateChanged));

        /// <summary>
        /// Defaults to the empty string, which means new panes get no Title binding.
        /// </summary>
        public static readonly DependencyProperty ItemTitleDisplayMemberPathProperty =
          DependencyProperty.RegisterAttached(
              "ItemTitleDisplayMemberPath",
              typeof(string),
              typeof(PaneGroupExtensions),
              new PropertyMetadata("", OnItemTitleDisplayMemberPathChanged));

        public static readonly DependencyProperty ItemContentTemplateProperty =
          DependencyProperty.RegisterAttached(
              "ItemContentTemplate",
              typeof(DataTemplate),
              typeof(PaneGroupExtensions),
              new PropertyMetadata(OnItemContentTemplateChanged));

        /// <summary>
        /// Private: holds a group's extension instance, so the static callbacks and the event
        /// handlers can reach its Panes and its collection view.
        /// </summary>
        private static readonly DependencyProperty PaneGroupExtensionProperty =
            DependencyProperty.RegisterAttached(
                "PaneGroupExtension",
                typeof(PaneGroupExtensions),
                typeof(PaneGroupExtensions));

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached(
                "ItemsSource",
                typeof(IEnumerable),
                typeof(PaneGroupExtensions),
                new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Extra height added to a tool window's computed minimum height; ResizeToolWindow reads it
        /// from the userControlMarginValue resource.
        /// </summary>
        private static double margin = 0;
        /// <summary>
        /// Default view of the current ItemsSource; its current item mirrors the group's selected
        /// tab.
        /// </summary>
        private ICollectionView cvWorkspaces;
        /// <summary>
        /// True unless InsertItem is floating a pane itself. While it is false, the next pane state
        /// change skips reselecting a tab, and every state change sets it back to true.
        /// </summary>
        private bool userUnpin = true;
        /// <summary>
        /// Margin given to a UserControl whose own margin is zero.
        /// </summary>
        private static Thickness userControlMargin;
        /// <summary>
        /// Cap for the tool window minimum size computed from content; larger content is capped
        /// unless the control has an explicit Width or Height above the cap.
        /// </summary>
        private Size maxWindowSize = new Size(920, 700);

        /// <summary>
        /// Captured from the main window when the extension is built and copied onto each floating
        /// tool window, so Application.Current.MainWindow must exist at that point.
        /// </summary>
        TextFormattingMode formattingMode = TextOptions.GetTextFormattingMode(Application.Current.MainWindow);
        Thickness marginZero = new Thickness(0);

        private PaneGroupExtensions()
        {
            Panes = new Dictionary<object, RadDocumentPane>();
            ToolWindowLocations = new Dictionary<object, int>();
        }

        /// <summary>
        /// Maps each view model to the pane made for it, docked or floating; the key is the same
        /// object used as the pane's DataContext and Header.
        /// </summary>
        public Dictionary<object, RadDocumentPane> Panes { get; set; }

        /// <summary>
        /// Keys are a tool window's Top rounded to an int, and values are the window's hash code;
        /// used to offset new floating windows so that none of them shares a top coordinate.
        /// </summary>
        Dictionary<object, int> ToolWindowLocations { get; set;}

        private RadPaneGroup _group;
        /// <summary>
        /// Assigned once, right after construction. The setter subscribes to the group's
        /// SelectionChanged, removing first so there is a single subscription, and to
        /// PaneStateChange of the enclosing RadDocking, so the group must already sit inside a
        /// RadDocking.
        /// </summary>
        private RadPaneGroup Group
        {
            get
            {
                return _group;
            }

            set
            {
                if (_group == value)
                {
                    return;
                }

                _group = value;

                Group.SelectionChanged -= new RadSelectionChangedEventHandler(Group_SelectionChanged);
                Group.SelectionChanged += new RadSelectionChangedEventHandler(Group_SelectionChanged);

                var docking = _group.ParentOfType<RadDocking>();

                docking.PaneStateChange += new EventHandler<RadRoutedEventArgs>(radDocking_PaneStateChange);
            }
        }

        /// <summary>
        /// Runs for every pane state change in the docking, not only for this group's panes.
        /// Pinning is always disabled, and closing is allowed for a floating pane whose view model
        /// is closeable. The pane's DataContext must be a ViewModelBase, or the cast throws.
        /// </summary>
        private void radDocking_PaneStateChange(object sender, RadRoutedEventArgs e)
        {
            var pos = ((RadPaneGroup)Group).SelectedIndex;

            RadPane pane = e.OriginalSource as RadPane;
            pane.CanUserPin = false;

            if (((Cinch.ViewModelBase)pane.DataContext).IsCloseable && pane.IsFloating)
            {
                pane.CanUserClose = true;
            }
            else
            {
                pane.CanUserClose = false;
            }

            // IDockable panes can always be closed, get a fixed 200 by 200 size aligned to the top
            // left, and use the shared TitleTemplate resource only while pinned.
            if (pane.DataContext is IDockable)
            {
                pane.Height = 200;
                pane.Width = 200;
                pane.CanUserClose = true;

                pane.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                pane.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                (pane.Content as ContentPresenter).VerticalAlignment = System.Windows.VerticalAlignment.Top;
                (pane.Content as ContentPresenter).HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                if (pane.IsPinned)
                    pane.TitleTemplate = Application.Current.MainWindow.FindResource("TitleTemplate") as DataTemplate;
                else
                {
                    pane.TitleTemplate = null;
                }
            }

            // The docking's DataContext supplies Workspaces, whose order is used below to pick the
            // tab to select.
            MainWindowViewModel vmDockedWindow = ((RadDocking)sender).DataContext as MainWindowViewModel;
            if (pane.IsFloating)
            {
                ToolWindow tw = DockingLogicalTreeHelper.GetParentToolWindow(pane);

                // Keeps text rendering in the floating window the same as in the main window.
                TextOptions.SetTextFormattingMode(tw, formattingMode);

                if (pane.DataContext is IDockable)
                {
                    // Queued at Normal priority, so the size is applied after this handler has
                    // returned.
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                    {
                        tw.MinHeight = 200;
                        tw.MinWidth = 200;
                        tw.Height = 200;
                        tw.Width = 200;
                    }), DispatcherPriority.Normal);
                }
                else
                {
                    // Other floating windows stay hidden until tw_Loaded has measured their
                    // content and placed them. Removing before adding keeps a single Loaded
                    // subscription.
                    tw.Visibility = Visibility.Hidden;
                    tw.Loaded -= new RoutedEventHandler(tw_Loaded);
                    tw.Loaded += new RoutedEventHandler(tw_Loaded);
                }

                // Index of the floated view model in Workspaces, clamped to the last tab. Example:
                // with the item at index 4 and three tabs in the group, ndx becomes 2.
                int ndx = vmDockedWindow.Workspaces.IndexOf((ViewModelBase)pane.DataContext);
                if (ndx > Group.Items.Count - 1)
                    ndx = Group.Items.Count - 1;

                // An out-of-range index throws ArgumentOutOfRangeException while the arguments are
                // evaluated, before SetActiveWorkspace runs. The exception is ignored and leaves
                // both the active workspace and the selection as they were.
                try
                {
                    // Keep required state when unpinning
                    if (userUnpin)
                    {
                        // Makes the tab at that position both the active workspace and the group's
                        // selected item.
                        vmDockedWindow.SetActiveWorkspace((ViewModelBase)((RadDocumentPane)Group.Items[ndx]).DataContext);
                        Group.SelectedItem = Group.Items[ndx];

                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }


                // Focus moves to the floating window that now hosts the pane.
                ToolWindow twnd = pane.ParentOfType<ToolWindow>();
                twnd.Focus();
                FocusAP.SetIsFocused(twnd, true);
            }

            // Set userUnpin back to default
            userUnpin = true;
        }

        /// <summary>
        /// Gives a tool window focus when it is clicked, unless it already has focus.
        /// </summary>
        private void tw_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ToolWindow tw = sender as ToolWindow;
            if (!tw.IsFocused)
                tw.Focus();
        }

        /// <summary>
        /// Sizing waits for Loaded, so the window's content exists in the tree before it is
        /// searched and measured.
        /// </summary>
        private void tw_Loaded(object sender, RoutedEventArgs e)
        {
            ResizeToolWindow(sender as ToolWindow);
        }

        /// <summary>
        /// Sizes a hidden floating window to its first UserControl, places it with
        /// CascadeToolWindows and then shows it. The work is queued at Send priority, so it runs
        /// ahead of other queued dispatcher work such as rendering.
        /// </summary>
        private void ResizeToolWindow(ToolWindow tw)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
            {
                #region Resize on Load
                UserControl uc = tw.FindChildByType<UserControl>();

                // Without a UserControl, the window is neither resized nor made visible here.
                if (uc != null)
                {
                    // A margin of 0 means the resources have not been read yet. Both fields are
                    // static, so every group shares them.
                    if (margin == 0)
                    {
                        margin = (double)uc.FindResource("userControlMarginValue");
                        userControlMargin = (Thickness)uc.FindResource("userControlMargin");
                    }

                    if (uc.Margin == marginZero)
                        uc.Margin = userControlMargin;

                    uc.UseLayoutRounding = false;
                    // Measured with the width limited to 1000 and the height unlimited, so
                    // DesiredSize is the content's natural size within that width.
                    uc.Measure(new Size(1000, double.PositiveInfinity));
                    // The minimum width becomes the content width plus 12, or the 920 cap when the
                    // content is wider, unless the control has an explicit Width above the cap.
                    // Example: DesiredSize.Width 500 and MinWidth 200 give MinWidth 512, then 537
                    // after the +25 below. An unset Width is NaN, so that comparison is false and
                    // the cap applies.
                    if (uc.DesiredSize.Width + 12 > tw.MinWidth)
                    {
                        if (uc.DesiredSize.Width < maxWindowSize.Width)
                            tw.MinWidth = uc.DesiredSize.Width + 12;
                        else
                            if (uc.Width > maxWindowSize.Width)
                                tw.MinWidth = uc.Width;
                            else
                                tw.MinWidth = maxWindowSize.Width;
                    }
                    // Height follows the same pattern with its own padding. Example:
                    // DesiredSize.Height 300 and margin 10 give MinHeight 300 + 25 + 10 = 335 and
                    // Height 338. Taller content is capped at 703 unless Height is explicitly
                    // larger.
                    if (uc.DesiredSize.Height + 10 + margin > tw.MinHeight)
                    {
                        if (uc.DesiredSize.Height < maxWindowSize.Height)
                            tw.MinHeight = uc.DesiredSize.Height + 25 + margin;
                        else
                            if (uc.Height > maxWindowSize.Height)
                                tw.MinHeight = uc.Height + 3;
                            else
                                tw.MinHeight = maxWindowSize.Height + 3;
                    }
                    // The height is set on every call, 3 above the minimum, whether or not the
                    // minimum changed.
                    tw.Height = tw.MinHeight + 3;

                    // The +25 is added on every call, and Width is only ever widened here, never
                    // narrowed.
                    tw.MinWidth = tw.MinWidth + 25;
                    if (tw.Width < tw.MinWidth)
                        tw.Width = tw.MinWidth;

                    #region Cascade Tool Windows

                    CascadeToolWindows(tw);

                    #endregion

                    tw.Visibility = Visibility.Visible;
                }

                #endregion
            }), DispatcherPriority.Send);
        }

        /// <summary>
        /// Picks the floating window's position. The window is centred on the main window when that
        /// window is maximized, and otherwise left where it is. It is then moved down and right
        /// until its rounded Top is not used by another tracked window.
        /// </summary>
        private void CascadeToolWindows(ToolWindow pane)
        {
            // Auto-center window on main window when maximized.

            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {

                // Reads Window's private _actualLeft field by reflection as the main window's left
                // edge; the top offset is a fixed 10.
                var fi = typeof(Window).GetField("_actualLeft", BindingFlags.NonPublic | BindingFlags.Instance);
                double actualLeft = Convert.ToDouble(fi.GetValue(Application.Current.MainWindow));

                double actualTop = 10;
                double windowWidth = Application.Current.MainWindow.ActualWidth;
                double windowHeight = Application.Current.MainWindow.ActualHeight;

                // Example: a main window 1920 wide, a tool window 945 wide and actualLeft 0 give
                // Left 487.5.
                pane.Left = (((windowWidth - pane.Width) / 2)) + actualLeft;
                pane.Top = (((windowHeight - pane.Height) / 2)) + actualTop;
            }

            // X holds Top and Y holds Left here, and the assignments at the end read them back the
            // same way round.
            Point point = new Point(pane.Top, pane.Left);

            // Drops this window's earlier entry, so the window does not collide with its own old
            // position.
            if (ToolWindowLocations.ContainsValue(pane.GetHashCode()))
            {
                var index = ToolWindowLocations.FirstOrDefault(x => x.Value == pane.GetHashCode());
                ToolWindowLocations.Remove(index.Key);
            }

            //check coords and reset if needed.
            point = CheckLocationCoords(point);

            // Records the window under its rounded final Top. Add throws on a duplicate key, and
            // CheckLocationCoords has just returned a key not yet present.
            ToolWindowLocations.Add(Convert.ToInt32(point.X), pane.GetHashCode());

            pane.Left = point.Y;
            pane.Top = point.X;
        }

        /// <summary>
        /// Finds the first free position by recursion: while the rounded X is already a key, both
        /// coordinates move by 15. Example: with 100 and 115 taken, (100, 200) becomes (115, 215)
        /// and then (130, 230). Each step passes a key already present and the table is finite, so
        /// the recursion ends.
        /// </summary>
        private Point CheckLocationCoords(Point pt)
        {
            Point rtnPoint;

            if (!ToolWindowLocations.ContainsKey(Convert.ToInt32(pt.X)))
                rtnPoint = new Point(pt.X, pt.Y);
            else
            {
                rtnPoint = new Point(Convert.ToInt32(pt.X + 15), Convert.ToInt32(pt.Y + 15));
                return CheckLocationCoords(rtnPoint);
            }
            return rtnPoint;
        }

        /// <summary>
        /// Pushes a tab change into the collection view. CurrentChanged is detached while current
        /// moves, so the view's own change does not run cvWorkspaces_CurrentChanged, and it is
        /// attached again afterwards.
        /// </summary>
        private void Group_SelectionChanged(object sender, RoutedEventArgs e)
        {
            PaneGroupExtensions ext = GetPaneGroupExtension(sender as RadPaneGroup);
            ext.cvWorkspaces.CurrentChanged -= new EventHandler(cvWorkspaces_CurrentChanged);

            if (((RadSelectionChangedEventArgs)e).AddedItems != null)
            {
                if (((RadDocumentPane)ext._group.SelectedItem) != null)
                {
                    ext.cvWorkspaces.MoveCurrentTo(((RadDocumentPane)ext._group.SelectedItem).DataContext);
                }
                else
                {
                    Console.WriteLine("");
                }
            }

            ext.cvWorkspaces.CurrentChanged += new EventHandler(cvWorkspaces_CurrentChanged);
        }

        /// <summary>
        /// Removes the pane for a view model and ignores an unknown model. A selected docked tab
        /// hands selection to the next tab, or to the previous one when it is last: with three
        /// tabs, index 1 passes to 2 and index 2 passes to 1.
        /// </summary>
        private void RemoveItem(object paneModel)
        {
            if (Panes.ContainsKey(paneModel))
            {
                var pane = Panes[paneModel];
                int removeItemIndex = 0;
                bool needsReselection = false;

                if (!pane.IsFloating)
                {
                    if (Group.SelectedItem == pane && Group.Items.Count > 1)
                    {
                        needsReselection = true;

                        if (Group.SelectedIndex < Group.Items.Count - 1)
                            removeItemIndex = Group.SelectedIndex + 1;
                        else
                            removeItemIndex = Group.SelectedIndex - 1;
                    }
                }
                else
                {
                    // ToolWindowLocations is keyed by position, so the window's hash code is
                    // searched among the values to find the key to remove.
                    var hash = TreeHelper.TryFindParent<ToolWindow>(pane).GetHashCode();
                    if (ToolWindowLocations.ContainsValue(hash))
                    {
                        var key = ToolWindowLocations.FirstOrDefault(x => x.Value == hash);
                        ToolWindowLocations.Remove(key.Key);

                    }
                }

                Group.SelectionChanged -= new RadSelectionChangedEventHandler(Group_SelectionChanged);

                Panes.Remove(paneModel);

                // The pane is still in Group.Items here, so removeItemIndex, computed before the
                // removal, still points at the neighbouring tab.
                if (needsReselection)
                {

                    cvWorkspaces.MoveCurrentTo(((RadDocumentPane)Group.Items[removeItemIndex]).DataContext);
                    Group.SelectedItem = Group.Items[removeItemIndex];
                }

                Group.SelectionChanged += new RadSelectionChangedEventHandler(Group_SelectionChanged);

                // Clearing Content, Header and DataContext detaches the view model from the pane
                // before the pane leaves its parent.
                pane.Content = null;
                pane.Header = null;
                pane.DataContext = null;
                pane.RemoveFromParent();
            }
        }

        /// <summary>
        /// Appends after all known panes, docked or floating; InsertItem caps the index at the
        /// group's item count.
        /// </summary>
        private void AddItem(ViewModelBase paneModel)
        {
            InsertItem(Panes.Count, paneModel);
        }

        /// <summary>
        /// A view model that already has a pane only gets that pane selected. A new pane shows the
        /// view model through a ContentPresenter, cannot be closed, has no context menu and cannot
        /// dock in the document host. It floats at once when both the System_DataEntryWindowsPopup
        /// preference and the view model's IsFloat are true.
        /// </summary>
        private void InsertItem(int index, ViewModelBase paneModel)
        {
            if (Panes.ContainsKey(paneModel))
            {
                Panes[paneModel].IsSelected = true;
                return;
            }

            var pane = new RadDocumentPane();
            pane.DataContext = paneModel;
            pane.Content = new ContentPresenter() { Content = paneModel, Name = "cp" };
            pane.CanUserClose = false;

            pane.ContextMenuTemplate = null;

            pane.HeaderTemplate = GetItemHeaderTemplate(Group);
            pane.Header = paneModel;
            pane.CanDockInDocumentHost = false;

            bool isFloat = false;

            // paneModel must also implement IViewModelBase, or this cast throws
            // InvalidCastException.
            var viewModel = (IViewModelBase)paneModel;

            pane.CanFloat = viewModel.CanFloat;

            if (viewModel.CurrentUserSession.UserPreferenceContext.System_DataEntryWindowsPopup && viewModel.IsFloat == true)
            {
                isFloat = true;
            }

            var path = GetItemTitleDisplayMemberPath(Group);
            if (!string.IsNullOrEmpty(path))
            {
                pane.SetBinding(RadPane.TitleProperty, new Binding(path) { Source = paneModel });
            }

            // Taken before the insertion, so a pane that floats at once can hand the selection
            // back to the tab that had it; -1 means no tab was selected.
            int savedPosition = Group.SelectedIndex;

            Panes.Add(paneModel, pane);

            Group.SelectionChanged -= new RadSelectionChangedEventHandler(Group_SelectionChanged);

            // A docked pane takes the view model's place in the source, capped at the group's end
            // since floating panes are not in the group. A pane that floats at once goes last, so
            // savedPosition still holds the tab that was selected.
            Group.Items.Insert(isFloat ? Group.Items.Count : Math.Min(index, Group.Items.Count), pane);


            if (isFloat == true)
            {
                // Makes the next pane state change, raised by floating this pane, skip its tab
                // reselection.
                userUnpin = false;

                pane.CanUserClose = true;

                // Floating is queued on the dispatcher, so it happens after this method has
                // returned and the selection handler is attached again.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                {
                    pane.MakeFloatingDockable();
                }));

                if (savedPosition >= 0)
                {
                    cvWorkspaces.MoveCurrentTo(((RadDocumentPane)Group.Items[savedPosition]).DataContext);
                    Group.SelectedItem = Group.Items[savedPosition];
                }
            }
            else
            {
                // A docked pane becomes both the selected tab and the view's current item.
                Group.SelectedItem = pane;
                cvWorkspaces.MoveCurrentTo(pane.DataContext);
            }

            Group.SelectionChanged += new RadSelectionChangedEventHandler(Group_SelectionChanged);
        }

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// The group must already have an extension, which exists only once ItemsSource has been
        /// set. A non-null value must be a RadDocumentPane. A null value moves current to a
        /// position equal to the last tab's index.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaneGroupExtensions ext = GetPaneGroupExtension(d as RadPaneGroup);
            if (e.NewValue != null)
            {
                ext.cvWorkspaces.MoveCurrentTo(((RadDocumentPane)e.NewValue).DataContext);
            }
            else
            {
                ext.cvWorkspaces.MoveCurrentToPosition(ext.Group.Items.Count - 1);
            }
        }

        public static DataTemplate GetItemHeaderTemplate(DependencyObject obj)
        {
            return ((DataTemplate)obj.GetValue(ItemHeaderTemplateProperty));
        }

        public static void SetItemHeaderTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(ItemHeaderTemplateProperty, value);
        }

        /// <summary>
        /// Applies the new template to every pane already created. Before ItemsSource is set there
        /// is no extension, and nothing happens. New panes read this template in InsertItem.
        /// </summary>
        private static void OnItemHeaderTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as DataTemplate;
            var group = d as RadPaneGroup;

            if (group != null)
            {
                PaneGroupExtensions ext = GetPaneGroupExtension(group);

                if (ext == null)
                    return;

                foreach (var pane in ext.Panes.Values)
                {
                    pane.SetValue(RadPane.HeaderTemplateProperty, newValue);
                }
            }
        }

        // Item Title Template
        public static DataTemplate GetItemTitleTemplate(DependencyObject obj)
        {
            return ((DataTemplate)obj.GetValue(ItemTitleTemplateProperty));
        }

        public static void SetItemTitleTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(ItemTitleTemplateProperty, value);
        }

        /// <summary>
        /// Same pattern as the header template, applied to each pane's TitleTemplate.
        /// </summary>
        private static void OnItemTitleTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as DataTemplate;
            var group = d as RadPaneGroup;

            if (group != null)
            {
                PaneGroupExtensions ext = GetPaneGroupExtension(group);

                if (ext == null)
                    return;

                foreach (var pane in ext.Panes.Values)
                {
                    pane.SetValue(RadPane.TitleTemplateProperty, newValue);
                }
            }
        }

        // Item Title Property
        public static string GetItemTitleDisplayMemberPath(DependencyObject obj)
        {
            return ((string)obj.GetValue(ItemTitleDisplayMemberPathProperty));
        }

        public static void SetItemTitleDisplayMemberPath(DependencyObject obj, string value)
        {
            obj.SetValue(ItemTitleDisplayMemberPathProperty, value);
        }

        /// <summary>
        /// An empty or null path clears Title on every pane. Otherwise each pane's Title is bound
        /// to the path on its own view model, the Panes key, which replaces any earlier binding.
        /// </summary>
        private static void OnItemTitleDisplayMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as string;
            var group = d as RadPaneGroup;

            if (group != null)
            {
                PaneGroupExtensions ext = GetPaneGroupExtension(group);

                if (ext == null)
                    return;

                if (string.IsNullOrEmpty(newValue))
                {
                    foreach (var pane in ext.Panes.Values)
                    {
                        pane.ClearValue(RadPane.TitleProperty);
                    }

                    return;
                }

                foreach (var kvp in ext.Panes)
                {
                    ext.Panes[kvp.Key].SetBinding(RadPane.TitleProperty, new Binding(newValue) { Source = kvp.Key });
                }
            }
        }

        public static DataTemplate GetItemContentTemplate(DependencyObject obj)
        {
            return ((DataTemplate)obj.GetValue(ItemContentTemplateProperty));
        }

        public static void SetItemContentTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(ItemContentTemplateProperty, value);
        }

        /// <summary>
        /// Same pattern again, applied to each pane's ContentTemplate.
        /// </summary>
        private static void OnItemContentTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as DataTemplate;
            var group = d as RadPaneGroup;

            if (group != null)
            {
                PaneGroupExtensions ext = GetPaneGroupExtension(group);

                if (ext == null)
                    return;

                foreach (var pane in ext.Panes.Values)
                {
                    pane.SetValue(ContentControl.ContentTemplateProperty, newValue);
                }
            }
        }

        /// <summary>
        /// Returns null for a group whose ItemsSource was never set.
        /// </summary>
        public static PaneGroupExtensions GetPaneGroupExtension(DependencyObject obj)
        {
            return ((PaneGroupExtensions)obj.GetValue(PaneGroupExtensionProperty));
        }

        private static void SetPaneGroupExtension(DependencyObject obj, PaneGroupExtensions value)
        {
            obj.SetValue(PaneGroupExtensionProperty, value);
        }

        public static IEnumerable GetItemsSource(DependencyObject obj)
        {
            return ((IEnumerable)obj.GetValue(ItemsSourceProperty));
        }

        public static void SetItemsSource(DependencyObject obj, IEnumerable<RadDocumentPane> value)
        {
            obj.SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The extension is created the first time a source is set. The collection view comes from
        /// the source set last. Every item must be a ViewModelBase.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var group = d as RadPaneGroup;
            var oldValue = e.OldValue as IEnumerable;
            var newValue = e.NewValue as IEnumerable;
            var collectionChangedOld = e.OldValue as INotifyCollectionChanged;
            var collectionChangedNew = e.NewValue as INotifyCollectionChanged;

            if (group != null)
            {
                PaneGroupExtensions ext = GetPaneGroupExtension(group);

                if (ext == null)
                {
                    ext = new PaneGroupExtensions
                    {
                        Group = group
                    };

                    SetPaneGroupExtension(group, ext);
                }

                // Panes of the old source are removed one by one, each through RemoveItem's
                // reselection logic, before the old source's change events are unsubscribed.
                if (oldValue != null)
                {
                    foreach (var item in oldValue)
                        ext.RemoveItem(item);

                    if (collectionChangedOld != null)
                    {
                        collectionChangedOld.CollectionChanged -= new NotifyCollectionChangedEventHandler(ext.OnItemsSourceCollectionChanged);
                    }

                }

                if (newValue != null)
                {
                    // The collection view is the current source's, so a replaced source is
                    // followed too.
                    if (ext.cvWorkspaces != null)
                        ext.cvWorkspaces.CurrentChanged -= new EventHandler(ext.cvWorkspaces_CurrentChanged);
                    // Removing before adding keeps a single CurrentChanged subscription, even when
                    // the same view comes back.
                    ext.cvWorkspaces = CollectionViewSource.GetDefaultView(collectionChangedNew);
                    ext.cvWorkspaces.CurrentChanged -= new EventHandler(ext.cvWorkspaces_CurrentChanged);
                    ext.cvWorkspaces.CurrentChanged += new EventHandler(ext.cvWorkspaces_CurrentChanged);

                    foreach (var item in newValue)
                    {
                        // Each item must be a ViewModelBase, or the cast throws.
                        ext.AddItem((ViewModelBase)item);
                    }


                    if (collectionChangedNew != null)
                    {
                        collectionChangedNew.CollectionChanged += new NotifyCollectionChangedEventHandler(ext.OnItemsSourceCollectionChanged);
                    }
                }
            }
        }

        /// <summary>
        /// CollectionViewSource workspaces CurrentChanged event handler.  Used to change
        /// tabs when changing workspaces.
        /// </summary>
        private void cvWorkspaces_CurrentChanged(object sender, EventArgs e)
        {
            // Only a ListCollectionView sender is handled; any other view type is ignored.
            ListCollectionView lv = sender as ListCollectionView;
            if (lv != null && lv.CurrentItem != null && Group != null && Group.Items != null)
            {
                if (Group.SelectedItem == null || ((ContentPresenter)((RadDocumentPane)Group.SelectedItem).Content).GetHashCode() != lv.CurrentItem.GetHashCode())
                {
                    // Looks for the pane whose ContentPresenter shows the current item, matching
                    // by hash code. A floating match stops the search without changing the
                    // selected tab.
                    foreach (var item in Group.Items)
                    {
                        if (((ContentPresenter)((RadDocumentPane)item).Content).Content.GetHashCode() == lv.CurrentItem.GetHashCode())
                        {
                            if (((RadDocumentPane)item).IsFloating)
                                break;


                            Group.SelectedItem = item;
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Keeps the panes in step with the source. Reset rebuilds every pane from the source, and
        /// Add and Remove first remove old items, then insert new ones at consecutive positions.
        /// Replace throws NotImplementedException, and any other action, such as Move, changes
        /// nothing.
        /// </summary>
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:

                    ClearItems();
                    foreach (var item in GetItemsSource(Group))
                    {
                        AddItem((ViewModelBase)item);
                    }

                    break;

                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:

                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                            RemoveItem(item);
                    }

                    if (e.NewItems != null)
                    {
                        // Example: two items added at index 3 are inserted at 3 and 4.
                        var index = e.NewStartingIndex;

                        foreach (ViewModelBase item in e.NewItems)
                            InsertItem(index++, item);
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:
                    throw new NotImplementedException("Replace not implemented");
            }
        }

        /// <summary>
        /// Removes every pane from its parent and forgets it, without touching the selection,
        /// ToolWindowLocations or the panes' contents.
        /// </summary>
        private void ClearItems()
        {
            foreach (var item in Panes.Values)
            {
                item.RemoveFromParent();
            }

            Panes.Clear();
        }

        /// <summary>
        /// Depth-first search of the visual tree: returns the first descendant of the requested
        /// type in child order, checking each child before that child's own children, or null when
        /// none exists.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;

                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
    }
}
