/*
 * Product configuration as the product logic uses it: version lists and their displayed names, the
 * no-prompt trial list kept in a file, the licence ini path, and the server address and port
 * stored in that ini. LoadProductVersions fills the collection it is given rather than returning a
 * new one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WpfApp.Logic;

namespace WpfApp.Services
{
    public interface IConfigurationService
    {
        void LoadProductVersions(string productName, ObservableCollection<ProductVersionModel> targetCollection);
        string GetProductVersionDisplay(string productName, string rawVersion);
        List<string> GetNoPromptTrialProducts(string configPath);
        void AddNoPromptTrialProduct(string configPath, string productName);
        void RemoveNoPromptTrialProduct(string configPath, string productName);
        string GetLicenseIniPath(string pszName, string pszLang, string nVersion, ILicenseService licenseService);
        void UpdateNetworkConfig(string iniPath, string ip, string port);
        void UpdateNetworkIpConfig(string iniPath, string ip);
        (string ip, string port) ReadNetworkConfig(string iniPath);
    }
}
