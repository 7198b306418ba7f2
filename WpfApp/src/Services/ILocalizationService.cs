/*
 * Localised texts: messages with defaults, product, edition and language names, result-code
 * errors, and the unauthorised-licence tip.
 */
using CppBridge;

namespace WpfApp.Services
{
    public interface ILocalizationService
    {
        string GetMessage(string id, string defaultMsg);
        string GetProductName(string id);
        string GetEdition(string id);
        string GetLanguage(string id);
        string GetErrorMessage(ManagedGlmResult result);
        string TransformUnauthorizedTips(string product, string language, string version);
    }
}
