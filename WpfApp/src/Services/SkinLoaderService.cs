/*
 * Loads a loose XAML file at run time from a path relative to the executable's folder, applies the
 * dark theme, sets the given data context and returns the root element. Every failure, including
 * this method's own checks, surfaces as one InvalidOperationException naming the skin path with
 * the original exception as inner.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace WpfApp.Services
{
    public class SkinLoaderService : ISkinLoaderService
    {
        public object LoadSkin(string skinRelativePath, object dataContext)
        {
            try
            {
                string allPath = Assembly.GetExecutingAssembly().Location;
                string appPath = Path.GetDirectoryName(allPath) ?? "";
                string fullSkinPath = Path.Combine(appPath, skinRelativePath);

                if (!File.Exists(fullSkinPath))
                    throw new FileNotFoundException("Skin file not found: " + fullSkinPath);

                FrameworkElement? element;
                using (FileStream fs = File.OpenRead(fullSkinPath))
                {
                    ParserContext context = new ParserContext 
                    { 
                        BaseUri = new Uri(Path.GetDirectoryName(fullSkinPath) + Path.DirectorySeparatorChar, UriKind.Absolute) 
                    };
                    // A root that is not a FrameworkElement becomes null here and is rejected
                    // below.
                    element = XamlReader.Load(fs, context) as FrameworkElement;
                }

                if (element == null)
                    throw new InvalidOperationException("XAML Load returned null");

                ThemeManager.ApplyThemeInternal(Theme.Dark, element);
                element.DataContext = dataContext;

                return element;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to load skin '" + skinRelativePath + "': " + ex.Message, ex);
            }
        }
    }
}
