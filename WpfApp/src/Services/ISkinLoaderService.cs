/*
 * Loads a skin by relative path with a data context; App passes each tab's logic.
 */
namespace WpfApp.Services
{
    public interface ISkinLoaderService
    {
        object LoadSkin(string skinRelativePath, object dataContext);
    }
}
