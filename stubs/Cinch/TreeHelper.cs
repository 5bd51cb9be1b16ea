// Stand-in for the Cinch MVVM framework's TreeHelper: finds an element's ancestor of a type.
namespace Cinch
{
    using System.Windows;
    using System.Windows.Media;

    public static class TreeHelper
    {
        /// <summary>The nearest ancestor of type T, through the visual tree, else the logical one; null when none.</summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null)
            {
                T found = parent as T;
                if (found != null)
                {
                    return found;
                }

                parent = GetParentObject(parent);
            }

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject visualParent = VisualTreeHelper.GetParent(child);
                if (visualParent != null)
                {
                    return visualParent;
                }
            }

            return LogicalTreeHelper.GetParent(child);
        }
    }
}
