// Stand-in for the Telerik RadControls for WPF core: RadRoutedEventArgs, StyleManager and the themes,
// WindowCommands, RadRibbonWindow and the tree-walking extensions (ChildrenOfType, ParentOfType).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows
{
    /// <summary>Event data of the stand-in controls; data of a CLR event carries a shared routed event, so Source and Handled can be set.</summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        private static readonly RoutedEvent ClrEvent =
            EventManager.RegisterRoutedEvent("RadClrEvent", RoutingStrategy.Direct, typeof(EventHandler<RadRoutedEventArgs>), typeof(RadRoutedEventArgs));

        public RadRoutedEventArgs()
            : base(ClrEvent)
        {
        }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>A colour scheme; the stand-in keeps the one set and draws with the system colours.</summary>
    public abstract class Theme
    {
    }

    public class Windows7Theme : Theme
    {
    }

    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }

    /// <summary>Close closes the window that holds the command target.</summary>
    public static class WindowCommands
    {
        private static readonly RoutedUICommand CloseCommand = new RoutedUICommand("Close", "Close", typeof(WindowCommands));

        static WindowCommands()
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(CloseCommand, (s, e) => ((Window)s).Close(), (s, e) => e.CanExecute = true));
        }

        public static RoutedUICommand Close
        {
            get { return CloseCommand; }
        }
    }

    /// <summary>The shell window, without ribbon chrome.</summary>
    public class RadRibbonWindow : Window
    {
    }

    public static class ChildrenOfTypeExtensions
    {
        /// <summary>The visual descendants of type T, nearest first.</summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(element);
            while (queue.Count > 0)
            {
                DependencyObject d = queue.Dequeue();
                int count = d is Visual ? VisualTreeHelper.GetChildrenCount(d) : 0;
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(d, i);
                    if (child is T)
                    {
                        yield return (T)child;
                    }

                    queue.Enqueue(child);
                }
            }
        }

        public static T FindChildByType<T>(this DependencyObject element) where T : DependencyObject
        {
            return element.ChildrenOfType<T>().FirstOrDefault();
        }
    }

    public static class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T, through logical parents and else visual ones.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (DependencyObject d = GetParent(element); d != null; d = GetParent(d))
            {
                if (d is T)
                {
                    return (T)d;
                }
            }

            return null;
        }

        internal static DependencyObject GetParent(DependencyObject d)
        {
            return d == null ? null : LogicalTreeHelper.GetParent(d) ?? (d is Visual ? VisualTreeHelper.GetParent(d) : null);
        }
    }
}
