/*
 * Reads product settings from files beside the executable and under the common application-data
 * folder: version lists and version display names from skin/<product>.xml, a plain-text list of
 * products whose trial prompt is suppressed, the LicenseManager.ini location, and the net section
 * of that ini. GetLicenseIniPath needs an ILicenseService to read the edition from the client
 * profile. Apart from the missing-file checks, I/O and XML errors are not caught here and reach
 * the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WpfApp.Logic;

namespace WpfApp.Services
{
    public class ProductConfigurationService : IConfigurationService
    {
        /// <summary>
        /// Appends to targetCollection without clearing it, so a second call duplicates entries. It
        /// leaves the collection untouched when the XML file is missing or when any trialInfo Var
        /// with id hasVersion holds 0 after trimming; a missing globalname or localname attribute
        /// becomes null.
        /// </summary>
        public void LoadProductVersions(string productName, ObservableCollection<ProductVersionModel> targetCollection)
        {
            string allPath = Assembly.GetExecutingAssembly().Location;
            string appPath = Path.GetDirectoryName(allPath) ?? "";
            string xmlPath = Path.Combine(appPath, "skin", productName + ".xml");

            if (!File.Exists(xmlPath)) return;
            
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlPath);

            // 检查 trialInfo.Var[@id='hasVersion']
            XmlNodeList? trialNodes = xmlDoc.SelectNodes("/String/trialInfo/Var");
            if (trialNodes != null)
            {
                foreach (XmlNode tNode in trialNodes)
                {
                    if (tNode.Attributes?["id"]?.Value == "hasVersion")
                    {
                        if (tNode.InnerText?.Trim() == "0")
                        {
                            return; // Hide versions
                        }
                    }
                }
            }

            // 加载 productVersions Var
            XmlNodeList? productVersions = xmlDoc.SelectNodes("/String/productVersions/Var");
            if (productVersions == null) return;

            foreach (XmlNode node in productVersions)
            {
                targetCollection.Add(new ProductVersionModel
                {
                    globalName = node.Attributes?["globalname"]?.Value,
                    localName = node.Attributes?["localname"]?.Value
                });
            }
        }

        public string GetProductVersionDisplay(string productName, string rawVersion)
        {
            string ret = rawVersion;
            if (string.IsNullOrEmpty(productName)) return ret;

            string allPath = Assembly.GetExecutingAssembly().Location;
            string appPath = Path.GetDirectoryName(allPath)!;
            appPath = Path.Combine(appPath, "skin", productName);
            // For productName X this yields <exe folder>\skin\X.xml; the result is whatever
            // xmlManager returns for rawVersion under VersionMap in that file, so the rawVersion
            // fallback here applies only to an empty productName.
            string xmlPath = appPath + ".xml";
            
            if (string.IsNullOrEmpty(xmlPath)) return ret;

            ret = xmlManager.getValue(xmlPath, "VersionMap", rawVersion);
            return ret;
        }
        

        public List<string> GetNoPromptTrialProducts(string configPath)
        {
            if (!File.Exists(configPath)) return new List<string>();
            // Blank and whitespace-only lines are dropped; other lines are kept untrimmed, one
            // product per line.
            return File.ReadAllLines(configPath).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
        }

        public void AddNoPromptTrialProduct(string configPath, string productName)
        {
            var items = GetNoPromptTrialProducts(configPath);
            // List.Contains is an exact, case-sensitive match, while removal below ignores case;
            // AppendAllLines creates the file if it is absent.
            if (!items.Contains(productName))
            {
                File.AppendAllLines(configPath, new[] { productName });
            }
        }

        public void RemoveNoPromptTrialProduct(string configPath, string productName)
        {
            var items = GetNoPromptTrialProducts(configPath);
            // Rewrites the whole file without every line equal to productName in any casing, which
            // also drops blank lines; a missing file becomes an empty file.
            var remaining = items.Where(p => !p.Equals(productName, StringComparison.OrdinalIgnoreCase));
            File.WriteAllLines(configPath, remaining);
        }

        public string GetLicenseIniPath(string pszName, string pszLang, string nVersion, ILicenseService licenseService)
        {
            string pszPublicAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string pszEdition = "";
            IntPtr profile = IntPtr.Zero;
            
            // When the profile cannot be opened the edition stays empty, and Path.Combine with an
            // empty segment adds nothing, so no edition folder appears; the free call runs only
            // after a successful open.
            if (licenseService.GlmClientProfileOpen(ref profile))
            {
                licenseService.GlmClientProfileGet(ref profile, "ProductSettings", "TrialEdition", "Standard", ref pszEdition);
                licenseService.GlmClientProfileFree(ref profile);
            }

            string pszIniPath = Path.Combine(pszPublicAppData, "glmclient", "config", pszName, nVersion, pszLang);
            // Name P, version 10, language en and edition Standard give
            // <CommonApplicationData>\glmclient\config\P\10\en\Standard\LicenseManager.ini; an
            // edition of N/A in any casing omits the edition folder.
            if (!string.Equals("N/A", pszEdition, StringComparison.OrdinalIgnoreCase))
            {
                pszIniPath = Path.Combine(pszIniPath, pszEdition);
            }
            return Path.Combine(pszIniPath, "LicenseManager.ini");
        }

        public void UpdateNetworkConfig(string iniPath, string ip, string port)
        {
            // Both values go to section net; the port is stored as the string given, with no
            // validation.
            xmlManager.writeIniValue("net", "IP", ip, iniPath);
            xmlManager.writeIniValue("net", "Port", port, iniPath);
        }

        public void UpdateNetworkIpConfig(string iniPath, string ip)
        {
            xmlManager.writeIniValue("net", "IP", ip, iniPath);
        }

        public (string ip, string port) ReadNetworkConfig(string iniPath)
        {
            // Missing keys come back as empty strings, the default passed here.
            return (
                xmlManager.readIniValue("net", "IP", iniPath, ""),
                xmlManager.readIniValue("net", "Port", iniPath, "")
            );
        }
    }
}
