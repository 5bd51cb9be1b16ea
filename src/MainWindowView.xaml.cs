/*
 * Main ribbon window hosting a RadDocking layout. Whenever it moves or resizes, it recomputes a
 * point that centres a 780x550 floating pane over the window and applies that point to
 * splitContainer. Closing a pane runs its view model's close command. For dockable view models it
 * also prunes empty pane groups and split containers. The docking compass and the button handler
 * restrict where panes may dock: a right-docked editor container is allowed only while a single
 * split container exists. At load it chooses hardware or software rendering from a registry value,
 * and on closing it broadcasts a mediator message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Cinch;
using Infusion.CommonUtilities.Helpers;
using Infusion.ViewModels.Interfaces;
using Microsoft.Win32;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : RadRibbonWindow
    {
        /// <summary>
        /// Top-left point for floating panes, recalculated by SetFloatingWindowLocation. It stays
        /// at (0,0) until the first move or resize.
        /// </summary>
        private Point _popupToolWindowLocation = new Point();
        /// <summary>
        /// Floating size given to splitContainer; the same size is used to centre it, so changing
        /// it changes the centring too.
        /// </summary>
        private Size popupToolWindowSize = new Size(780, 550);

        public Point PopupToolWindowLocation
        {
            get { return _popupToolWindowLocation; }
            set
            {
                if (_popupToolWindowLocation == value)
                {
                    return;
                }
                _popupToolWindowLocation = value;
            }
        }

        public MainWindowView()
        {
            // set the default theme
            StyleManager.ApplicationTheme = new Windows7Theme();

            InitializeComponent();

            // Makes windows without an explicit style use the Window style found in resources. It
            // must run after InitializeComponent so this window's resources are loaded, and
            // FindResource throws if no such style exists.
            Window.StyleProperty.OverrideMetadata(typeof( Window ),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = FindResource( typeof( Window ) )
                });
            
            // Sets the size splitContainer takes when floated.
            RadDocking.SetFloatingSize(this.splitContainer, popupToolWindowSize);

            // Both handlers keep the floating location centred on the window's current bounds.
            LocationChanged += MainWindowView_LocationChanged;
            SizeChanged += MainWindowView_SizeChanged;

            //required for "machine,user" lock to get unlocked when closing client.  Cinch closing seems 
            //to dereg with mediator prematurely 
            Closing -= this.MainWindowView_Closing;
            // Removing the handler before adding it keeps it from being attached twice.
            Closing += this.MainWindowView_Closing;
        }

        private void MainWindowView_Closing(object sender, CancelEventArgs e)
        {
            // Notifies Cinch mediator colleagues on every close; e is left untouched, so this
            // never cancels the close.
            Cinch.Mediator.Instance.NotifyColleagues<bool>("Common.CheckLockedCompanyOnClosing", true);
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                object value = RegistryHelper.ReadRegistryKeyValue(Registry.LocalMachine,
                        @"Software\Infusion", "UseHardwareAcceleration");
                // Because && binds tighter than ||, hardware rendering is used when the value is
                // missing on an OS whose major version is above 5, or when the value converts to
                // true. For example, a missing value on version 6 gives Default, a missing value
                // on version 5 gives SoftwareOnly, and a stored false gives SoftwareOnly.
                if (value == null && Environment.OSVersion.Version.Major > 5 || Convert.ToBoolean(value))
                {
                    source.CompositionTarget.RenderMode = RenderMode.Default;
                }
                else
                {
                    source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            }
            base.OnSourceInitialized(e);
        }

        private void MainWindowView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetFloatingWindowLocation();
        }
        private void MainWindowView_LocationChanged(object sender, EventArgs e)
        {
            SetFloatingWindowLocation();
        }

        /// <summary>
        /// Maximized uses the work area's origin, because Top and Left keep the restored position
        /// while maximized. Minimized leaves both offsets at 0.
        /// </summary>
        private void SetFloatingWindowLocation()
        {
            var rectangle = SystemParameters.WorkArea;

            double topPos = 0;
            double leftPos = 0;

            switch (WindowState)
            {
                case WindowState.Maximized:
                    topPos = rectangle.Top;
                    leftPos = rectangle.Left;
                    break;
                case WindowState.Normal:
                    topPos = Top;
                    leftPos = Left;
                    break;
            }
               // Example: a 1280x800 window at (100,50) gives ((1280-780)/2+100, (800-550)/2+50) =
               // (350,175). A window narrower than 780 puts the pane left of the window's Left.
               PopupToolWindowLocation = new Point(((this.ActualWidth - popupToolWindowSize.Width) / 2) + leftPos,
                                       ((this.ActualHeight - popupToolWindowSize.Height) / 2) + topPos);

            RadDocking.SetFloatingLocation(this.splitContainer, PopupToolWindowLocation);
        }

        private void RadDocking_PreviewClose(object sender, Telerik.Windows.Controls.Docking.StateChangeEventArgs e)
        {
            // Only the first pane's DataContext is checked. If it is not an IViewModelBase, the
            // event is left unhandled and the docking control closes the pane its own way.
            var viewModel = ((FrameworkElement)e.Panes[0]).DataContext as Infusion.ViewModels.IViewModelBase;
            if (viewModel != null)
            {
                viewModel.CloseWorkSpaceCommand.Execute(true);

                if (viewModel is Infusion.ViewModels.Interfaces.IDockable)
                {
                    var container = (e.Source as Telerik.Windows.Controls.RadDocking).FindChildByType<RadSplitContainer>();
                    // Walks backwards so RemoveAt does not shift indices not yet visited. Only
                    // groups already empty are removed; groups still holding the closing panes
                    // stay.
                    for (var i = container.Items.Count - 1; i >= 0; i--)
                    {
                        if ((container.Items[i] as Telerik.Windows.Controls.RadPaneGroup).Items.Count == 0)
                        {
                            container.Items.RemoveAt(i);
                        }
                    }
                    if (container.Items.Count == 0)
                    {
                        (e.Source as RadDocking).Items.Remove(container);
                    };

                    // The closing panes are detached only after the container pruning above.
                    foreach (var pane in e.Panes)
                    {
                        pane.RemoveFromParent();
                    }
                }
                // Marked handled so the docking control does not run its own close for these
                // panes.
                e.Handled = true;
            }
        }

        /// <summary>
        /// On the root compass only the right target can show, and only if the dragged container
        /// holds a document pane whose DataContext is IDockable and dock has at most one split
        /// container. Other compasses offer just top and bottom.
        /// </summary>
        private void RadDocking_PreviewShowCompass(object sender, Telerik.Windows.Controls.Docking.PreviewShowCompassEventArgs e)
        {
            var radDocumentPane = e.DraggedSplitContainer.FindChildByType<RadDocumentPane>();
            //editors are allowed to be dropped on the right side of the compass i.e. attached to the right of the main window
            if (e.Compass is RootCompass)
            {
                if (radDocumentPane == null || !(radDocumentPane.DataContext is IDockable))
                {
                    e.Compass.IsRightIndicatorVisible = false;
                }
                else
                {
                    var listEditorContainers = dock.ChildrenOfType<RadSplitContainer>();
                    if (listEditorContainers.Count() > 1)
                    {
                        e.Compass.IsRightIndicatorVisible = false;
                    }
                    else
                    {
                        e.Compass.IsRightIndicatorVisible = true;
                    }
                }
                e.Compass.IsBottomIndicatorVisible = false;
                e.Compass.IsLeftIndicatorVisible = false;
                e.Compass.IsTopIndicatorVisible = false;
                e.Compass.IsCenterIndicatorVisible = false;
            }
            else
            {
                e.Compass.IsBottomIndicatorVisible = true;
                e.Compass.IsLeftIndicatorVisible = false;
                e.Compass.IsRightIndicatorVisible = false;
                e.Compass.IsTopIndicatorVisible = true;
                e.Compass.IsCenterIndicatorVisible = false;
            }
        }



        /// <summary>
        /// If the button sits inside a RadSplitContainer, that container is collapsed and nothing
        /// else happens.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            var toolWindow = (e.Source as Button).TryFindParent<RadSplitContainer>();
            if (toolWindow != null)
            {
                toolWindow.Visibility = Visibility.Collapsed;
                return;
            }

            // With a single split container, the button's pane is moved into a new group inside a
            // new split container docked right.
            if (dock.ChildrenOfType<RadSplitContainer>().Count() == 1)
            {
                RadSplitContainer split = new RadSplitContainer();
                split.InitialPosition = Telerik.Windows.Controls.Docking.DockState.DockedRight;
                RadPaneGroup group = new RadPaneGroup();
                var toolWindow2 = (e.Source as Button).TryFindParent<ToolWindow>().FindChildByType<RadPane>();
                // Detached first, because a WPF element can belong to only one parent.
                toolWindow2.RemoveFromParent();
                group.Items.Add(toolWindow2);
                split.Items.Add(group);
                dock.Items.Add(split);
            }
            else
            {
                // Otherwise the pane joins a new group in the first unnamed split container, which
                // is switched to vertical so its groups stack. First throws if every split
                // container is named.
                RadSplitContainer split2 = dock.ChildrenOfType<RadSplitContainer>().First(x => string.IsNullOrWhiteSpace(x.Name));
                split2.Orientation = System.Windows.Controls.Orientation.Vertical;
                RadPaneGroup group2 = new RadPaneGroup();
                var toolWindow3 = (e.Source as Button).TryFindParent<ToolWindow>().FindChildByType<RadPane>();
                toolWindow3.RemoveFromParent();
                group2.Items.Add(toolWindow3);
                split2.Items.Add(group2);



            }

        }

    }
}
