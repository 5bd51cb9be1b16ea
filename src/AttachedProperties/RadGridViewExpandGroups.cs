/*
 * Provides an attached bool property for a RadGridView. Setting it to true subscribes a static
 * handler to the grid's DataLoaded event, so every completed load expands all groups, but only
 * while grouping is active. Setting it to false unsubscribes. No state is kept besides that event
 * subscription, and the handler finds its grid through sender.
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
    /// For a RadGridView set Helpers:RadGridViewExpandGroups.IsEnabled="True"
    /// </summary>
    public class RadGridViewExpandGroups
    {
        public RadGridViewExpandGroups()
        {
        }

        /// <summary>
        /// The default is false, so the callback fires on the first true and on later changes, not
        /// on a repeated identical value.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool),
            typeof(RadGridViewExpandGroups), new PropertyMetadata(OnIsEnabledPropertyChanged));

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
            // Elements other than RadGridView are ignored.
            var grid = dependencyObject as RadGridView;

            if (grid != null)
            {
                if ((bool)e.NewValue)
                {
                    // Removing before adding leaves at most one subscription of this handler on
                    // the grid.
                    grid.DataLoaded -= grid_DataLoaded;
                    grid.DataLoaded += grid_DataLoaded;
                }
                else
                {
                    grid.DataLoaded -= grid_DataLoaded;
                }
            }
        }

        static private void grid_DataLoaded(object sender, EventArgs e)
        {
            RadGridView grid = sender as RadGridView;
            if (grid != null)
            {
                // With no GroupDescriptors there are no groups, so the expand call is skipped.
                if (grid.GroupDescriptors.Count > 0)
                {
                    grid.ExpandAllGroups();
                }
            }
        }
    }
}
