/*
 * Walks the WPF visual tree in both directions. Downward, it runs a depth-first search for the
 * first descendant of an exact type. Upward, it climbs to the nearest ancestor of one type but
 * gives up when it meets a limit type first.
 */
using System.Windows;
using System.Windows.Media;

namespace RemoteOnAir.Helpers
{
    internal static class VisualTreeOperationHelper
    {
        /// <summary>
        /// Находит элемент определенного типа
        /// </summary>
        /// <param name="parent">родительский контейнер</param>
        /// <param name="type">тип объекта, который надо найти</param>
        /// <returns></returns>
        public static DependencyObject GetChild(DependencyObject parent, System.Type type)
        {
            int nCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < nCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Matches the exact runtime type, so subclasses of the requested type are not
                // found. Each child is tested before its own descendants, and the descendants are
                // searched before the next sibling.
                if (child.GetType() == type)
                {
                    return child;
                }
                DependencyObject grandChild = GetChild(child, type);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return null;
        }
        public static TParent FindVisualParent<TParent, TLimit>(DependencyObject obj) where TParent : DependencyObject
        {
            // The starting object is tested too. If an object is both TParent and TLimit, it is
            // returned, because TParent is checked first.
            while (obj != null)
            {
                if (obj is TParent)
                    return (TParent)obj;
                if (obj is TLimit)
                    return null;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return null;
        }
    }
}
