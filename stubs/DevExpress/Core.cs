// DevExpress stand-in: the window, message box, button and tree helper that ePen calls, as
// plain WPF. Not DevExpress code.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Core
{
    /// <summary>A plain WPF window.</summary>
    public class ThemedWindow : Window
    {
    }

    /// <summary>Shows a plain WPF message box.</summary>
    public static class ThemedMessageBox
    {
        public static MessageBoxResult Show(string title, string text, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(text, title, button, image);
        }
    }

    /// <summary>A plain WPF button.</summary>
    public class SimpleButton : Button
    {
    }

    public static class VisualTreeExtensions
    {
        /// <summary>The element's parent in the visual tree, or null at the root.</summary>
        public static DependencyObject GetVisualParent(this DependencyObject element)
        {
            return VisualTreeHelper.GetParent(element);
        }
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}

namespace DevExpress.Mvvm
{
    /// <summary>One member of an enum, as EnumItemsSource lists it.</summary>
    public class EnumMemberInfo
    {
        public EnumMemberInfo(string name, object id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public object Id { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
