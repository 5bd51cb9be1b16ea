using System.Windows;

namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// How to use it in xaml:
    /// prop:GridViewColumnDefaultVisibility.DefaultVisibility="true"
    /// </summary>
    public class GridViewColumnDefaultVisibility
    {
        /// <summary>
        /// Defaults to true, so a column that never sets this property reads as visible by default.
        /// </summary>
        public static readonly DependencyProperty DefaultVisibilityProperty =
        DependencyProperty.RegisterAttached("DefaultVisibility", typeof(bool), typeof(GridViewColumnDefaultVisibility), new UIPropertyMetadata(true, OnDefaultVisibilityChanged));

        public static bool GetDefaultVisibility(DependencyObject obj)
        {
            return (bool)obj.GetValue(DefaultVisibilityProperty);
        }

        public static void SetDefaultVisibility(DependencyObject obj, bool value)
        {
            obj.SetValue(DefaultVisibilityProperty, value);
        }

        /// <summary>A column starts shown or hidden as its default visibility says.</summary>
        private static void OnDefaultVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as Telerik.Windows.Controls.GridViewColumn;
            if (column != null)
            {
                column.IsVisible = (bool)e.NewValue;
            }
        }
    }
}
