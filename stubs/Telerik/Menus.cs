// Stand-in for the Telerik RadControls for WPF buttons and menus: RadButton, RadDropDownButton (a button opening
// DropDownContent below it), RadContextMenu (ItemClick and the ContextMenu attached property) and RadMenuItem.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class RadDropDownButton : RadButton
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(RadDropDownButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly Popup popup = new Popup { StaysOpen = false };

        public RadDropDownButton()
        {
            popup.PlacementTarget = this;
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsOpen") { Source = this, Mode = BindingMode.TwoWay });
            AddLogicalChild(popup);
        }

        public object DropDownContent
        {
            get { return popup.Child; }
            set { popup.Child = value as UIElement; }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsOpen = !IsOpen;
        }
    }

    /// <summary>A context menu raising ItemClick, with the clicked item as Source, for a click on any of its items.</summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ContextMenu = (ContextMenu)e.NewValue));

        public RadContextMenu()
        {
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((s, e) => ItemClick?.Invoke(this, new RadRoutedEventArgs { Source = e.OriginalSource })));
        }

        public event EventHandler<RadRoutedEventArgs> ItemClick;

        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);
    }

    public class RadMenuItem : MenuItem
    {
    }
}
