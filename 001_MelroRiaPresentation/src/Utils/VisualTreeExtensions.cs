using System.Windows;
using System.Windows.Media;

namespace MelroRia.Presentation.Utils
{
    /// <summary>
    /// Depth-first searches down the visual tree, used by behaviors to reach parts of a control's
    /// template. Both return null when nothing matches.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Finds the first descendant of type T whose Name is the given name.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var element = child as FrameworkElement;
                if (child is T && element != null && element.Name == childName)
                {
                    return (T)child;
                }

                var found = child.FindChild<T>(childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the first descendant of type T.
        /// </summary>
        public static T GetChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    return (T)child;
                }

                var found = child.GetChild<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
