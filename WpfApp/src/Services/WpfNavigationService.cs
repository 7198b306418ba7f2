/*
 * Opens a URL with the system's default handler and ignores any failure.
 */
using System.Diagnostics;

namespace WpfApp.Services
{
    public class WpfNavigationService : INavigationService
    {
        public void OpenUrl(string url)
        {
            try
            {
                // UseShellExecute lets the shell pick the handler for the URL instead of treating
                // it as an executable path.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                // Ignore errors if no default browser
            }
        }
    }
}
