/*
 * Opens a URL; product tabs use it for their web address.
 */
namespace WpfApp.Services
{
    public interface INavigationService
    {
        void OpenUrl(string url);
    }
}
