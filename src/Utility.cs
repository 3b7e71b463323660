using System.Windows;
using System.Windows.Media;

namespace TombolaWPF
{
    /// <summary>
    /// Funzioni di supporto comuni alle finestre
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Returns the first T below parent in the visual tree whose Name is childName, searching
        /// depth first, or null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found != null && found.Name == childName)
                    return found;
                found = FindChild<T>(child, childName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
