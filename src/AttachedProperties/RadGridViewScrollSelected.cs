/*
 * Provides an attached bool property for a RadGridView. Setting it to true subscribes to
 * SelectionChanged so that each newly selected item is scrolled into view, and setting it to false
 * unsubscribes. The handler is static and takes its grid from sender, so one method serves every
 * grid that has the property enabled.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System;
using System.Windows;
using System.Windows.Controls;

using Cinch;
using Telerik.Windows.Data;

using Telerik.Windows;
namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// How to use it in xaml:
    ///     set Helpers:RadGridViewScrollSelected.IsEnabled="True"
    /// </summary>
    public class RadGridViewScrollSelected
    {
        public RadGridViewScrollSelected()
        {
        }

        /// <summary>
        /// The default is false, so the change callback fires on the first true and on any later
        /// switch between true and false.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool),
            typeof(RadGridViewScrollSelected), new PropertyMetadata(OnIsEnabledPropertyChanged));

        private static bool IsEnabled { get; set; }

        public static bool GetIsEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject dependencyObject, bool enabled)
        {
            dependencyObject.SetValue(IsEnabledProperty, enabled);
        }

        static private void OnIsEnabledPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // Only RadGridView targets get the subscription; other elements are ignored.
            var grid = dependencyObject as RadGridView;

            if (grid != null)
            {
                if ((bool)e.NewValue)
                {
                    // A new delegate to the same static method compares equal to the one already
                    // attached, so this removal finds it. Remove-then-add leaves a single
                    // subscription.
                    grid.SelectionChanged -= new EventHandler<SelectionChangeEventArgs>(grid_SelectionChanged);
                    grid.SelectionChanged += new EventHandler<SelectionChangeEventArgs>(grid_SelectionChanged);
                }
                else
                {
                    grid.SelectionChanged -= new EventHandler<SelectionChangeEventArgs>(grid_SelectionChanged);
                }
            }
        }

        static private void grid_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            RadGridView grid = sender as RadGridView;
            if (grid != null)
            {
                // When the selection is cleared, SelectedItem is null and nothing scrolls.
                if (grid.SelectedItem != null)
                {
                    grid.ScrollIntoView(grid.SelectedItem);

                }
            }
        }
    }
}
