/*
 * Moves the keyboard focus to a framework element when IsFocused is set to true: at once if the
 * element is loaded, or else on its first Loaded event.
 */
namespace Infusion.SyneLin.AttachedProperties
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>Setting IsFocused to true moves the keyboard focus to the element, once it is loaded.</summary>
    public static class FocusAP
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusAP), new UIPropertyMetadata(false, OnIsFocusedChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            // Only a change to true has any effect. The callback runs only when the value changes,
            // so an element already at true must be set back to false before true focuses it
            // again.
            if (element == null || !(bool)e.NewValue)
            {
                return;
            }

            if (element.IsLoaded)
            {
                Focus(element);
            }
            else
            {
                // An element that is not shown yet takes the focus once it is loaded.
                RoutedEventHandler loaded = null;
                loaded = (s, x) =>
                {
                    // The handler removes itself, so the focus is moved on that first load only.
                    element.Loaded -= loaded;
                    Focus(element);
                };
                element.Loaded += loaded;
            }
        }

        private static void Focus(FrameworkElement element)
        {
            // Both calls are made: Focus sets the logical focus and Keyboard.Focus sets the
            // keyboard focus.
            element.Focus();
            Keyboard.Focus(element);
        }
    }
}
