/*
 * Declares an attached bool property, DefaultVisibility, defaulting to true, with the static
 * getter and setter that XAML needs; nothing here reacts to the value, it is only stored and read.
 */
using System.Windows;

namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// How to use it in xaml:
    /// prop:GridViewColumnDefaultVisibility.DefaultVisibility="true"
    /// </summary>
    public class GridViewColumnDefaultVisibility
    {
        public static readonly DependencyProperty DefaultVisibilityProperty =
        DependencyProperty.RegisterAttached("DefaultVisibility", typeof(bool), typeof(GridViewColumnDefaultVisibility), new UIPropertyMetadata(true));

        public static bool GetDefaultVisibility(DependencyObject obj)
        {
            // The unboxing cast holds because the property is registered as bool, and an element
            // never set returns the true default.
            return (bool)obj.GetValue(DefaultVisibilityProperty);
        }

        public static void SetDefaultVisibility(DependencyObject obj, bool value)
        {
            obj.SetValue(DefaultVisibilityProperty, value);
        }
    }
}
