namespace Infusion.SyneLin.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    public static class FocusHelper
    {
        /// <summary>
        /// Puts the keyboard focus in the element once it can take it: after it has loaded (a view
        /// calls this from its constructor) and its pending layout is done.
        /// </summary>
        public static void Focus(UIElement element)
        {
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null && !frameworkElement.IsLoaded)
            {
                RoutedEventHandler loaded = null;
                loaded = (s, e) =>
                {
                    frameworkElement.Loaded -= loaded;
                    Focus(frameworkElement);
                };
                frameworkElement.Loaded += loaded;
                return;
            }

            element.Dispatcher.BeginInvoke(new Action(() =>
            {
                element.Focus();
                Keyboard.Focus(element);
            }), DispatcherPriority.Input);
        }
    }
}
