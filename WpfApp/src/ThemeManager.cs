using System.Windows;
using System.Windows.Media;

namespace WpfApp
{
    public enum Theme
    {
        Dark
    }

    /// <summary>
    /// Puts a theme's brushes into an element's resources. The theme is applied after a skin is
    /// loaded, so skins take these brushes as DynamicResource.
    /// </summary>
    public static class ThemeManager
    {
        public static void ApplyThemeInternal(Theme theme, FrameworkElement element)
        {
            // Dark is the only theme.
            element.Resources["BackgroundBrush"] = new SolidColorBrush(Color.FromRgb(0x1E, 0x1E, 0x1E));
            element.Resources["ForegroundBrush"] = new SolidColorBrush(Color.FromRgb(0xF1, 0xF1, 0xF1));
            element.Resources["AccentBrush"] = new SolidColorBrush(Color.FromRgb(0x00, 0x7A, 0xCC));
        }
    }
}
