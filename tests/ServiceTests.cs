/*
 * Tests the services under the tab logic one by one: localized texts, product settings from the
 * skin XML, ini reads and writes, and an offline request passing through the licence bridge. Each
 * instance owns a fresh temp folder. Skin files named test-*.xml are written into the shared skin
 * directory, so Dispose deletes every such file as well. Assertions compare exact strings or file
 * lines, so they pin down both the formatting and the case rules.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using CppBridge;
using WpfApp;
using WpfApp.Logic;
using WpfApp.Services;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The rules under the jobs: texts, product settings, files and ini values, and the licence
    /// service through the bridge to the stand-in of the native library.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// This is the output copy of the skin folder, which is shared with JobTests; only the
        /// test-* files created here are removed.
        /// </summary>
        private readonly string _skinDir = Path.Combine(AppContext.BaseDirectory, "skin");
        private readonly ProductConfigurationService _config = new ProductConfigurationService();
        private readonly LocalizationService _localization = new LocalizationService();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            foreach (string file in Directory.GetFiles(_skinDir, "test-*.xml")) File.Delete(file);
        }

        /// <summary>
        /// Writes the skin XML of a product with versions but hasVersion 0, for one test.
        /// </summary>
        private string WriteProductWithHiddenVersions()
        {
            // The "test-" prefix is what Dispose matches when cleaning up, and the GUID keeps
            // names unique.
            string product = "test-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(_skinDir, product + ".xml"),
                "<String><trialInfo><Var id=\"hasVersion\">0</Var></trialInfo>"
                + "<productVersions><Var globalname=\"2026\" localname=\"Test 2026\"/></productVersions></String>");
            return product;
        }

        [Fact]
        public void ErrorTextComesFromTheLanguageFileElseTheBuiltInTextElseTheCodeTag()
        {
            // Three sources are tried in order: the language file, then a built-in text, and last
            // the "ERROR-[name]" tag, as the success code shows.
            Assert.Equal("Cannot connect to the licence server.", _localization.GetErrorMessage(ManagedGlmResult.eGlmCannotConnect));
            Assert.Equal("重复初始化。", _localization.GetErrorMessage(ManagedGlmResult.eGlmAlreadyInit));
            Assert.Equal("ERROR-[eGlmSuccess]", _localization.GetErrorMessage(ManagedGlmResult.eGlmSuccess));
        }

        [Fact]
        public void UnauthorizedTipsFillTheTemplateWithOrWithoutVersion()
        {
            Assert.Equal("Activation of [English] [2026] [Sample] failed: there is no licence for this product, language or sub-version.",
                _localization.TransformUnauthorizedTips("Sample", "English", "2026"));
            // An empty version selects a second template that drops the version bracket and
            // changes the ending.
            Assert.Equal("Activation of [English] [Sample] failed: there is no licence for this product or language.",
                _localization.TransformUnauthorizedTips("Sample", "English", ""));
        }

        [Fact]
        public void VersionsAreHiddenWhereHasVersionIsZeroAndShownRawWithoutAProduct()
        {
            var versions = new ObservableCollection<ProductVersionModel>();
            _config.LoadProductVersions(WriteProductWithHiddenVersions(), versions);
            // hasVersion 0 leaves the collection empty even though the XML lists a version.
            Assert.Empty(versions);
            // With no product, the raw globalName is returned unchanged.
            Assert.Equal("26", _config.GetProductVersionDisplay("", "26"));
        }

        [Fact]
        public void NoPromptListAddsAProductOnceAndRemovesItIgnoringCase()
        {
            string path = Path.Combine(_dir, "setting.ini");
            // A missing file yields an empty list, not an error.
            Assert.Empty(_config.GetNoPromptTrialProducts(path));

            _config.AddNoPromptTrialProduct(path, "Sample");
            // The repeated add is ignored, and the insertion order is kept.
            _config.AddNoPromptTrialProduct(path, "Sample");
            _config.AddNoPromptTrialProduct(path, "Other");
            Assert.Equal(new[] { "Sample", "Other" }, _config.GetNoPromptTrialProducts(path));

            // Removal matches regardless of case: "SAMPLE" removes "Sample".
            _config.RemoveNoPromptTrialProduct(path, "SAMPLE");
            Assert.Equal(new[] { "Other" }, _config.GetNoPromptTrialProducts(path));
        }

        [Fact]
        public void LicenceIniPathTakesTheEditionFromTheClientProfile()
        {
            // The path runs CommonApplicationData, glmclient, config, product, version, language,
            // then the edition that the licence service reports, here "Standard".
            string expected = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "glmclient", "config", "Sample", "2026", "en", "Standard", "LicenseManager.ini");
            Assert.Equal(expected, _config.GetLicenseIniPath("Sample", "en", "2026", new CppLicenseService()));
        }

        [Fact]
        public void NetworkSettingsAreSavedAndReadBack()
        {
            string ini = Path.Combine(_dir, "LicenseManager.ini");
            // A missing ini gives two empty strings.
            Assert.Equal(("", ""), _config.ReadNetworkConfig(ini));

            _config.UpdateNetworkConfig(ini, "server", "27000");
            // This replaces only the IP; the port written just before is kept.
            _config.UpdateNetworkIpConfig(ini, "localhost");
            Assert.Equal(("localhost", "27000"), _config.ReadNetworkConfig(ini));
        }

        [Fact]
        public void IniWritesAddTheFileSectionAndKeyAndReplaceValues()
        {
            string ini = Path.Combine(_dir, "a.ini");
            // A missing file returns the supplied default.
            Assert.Equal("none", xmlManager.readIniValue("net", "IP", ini, "none"));

            xmlManager.writeIniValue("net", "IP", "one", ini);
            xmlManager.writeIniValue("other", "IP", "x", ini);
            xmlManager.writeIniValue("NET", "Port", "1", ini);
            xmlManager.writeIniValue("net", "ip", "two", ini);

            // Section and key names match regardless of case. "NET" reuses [net], a rewritten key
            // takes the casing of the last write ("ip=two"), and new sections are added at the
            // end.
            Assert.Equal(new[] { "[net]", "ip=two", "Port=1", "[other]", "IP=x" }, File.ReadAllLines(ini));
            Assert.Equal("1", xmlManager.readIniValue("Net", "port", ini, "none"));
            Assert.Equal("none", xmlManager.readIniValue("net", "User", ini, "none"));
            // A missing key or a missing section both fall back to the default.
            Assert.Equal("none", xmlManager.readIniValue("user", "IP", ini, "none"));
        }

        [Fact]
        public void ActivationRequestIsWrittenToItsFileThenFreed()
        {
            var license = new CppLicenseService();
            var files = new FileIoService();
            IntPtr request = IntPtr.Zero;
            // The request buffer is returned through the ref pointer.
            Assert.Equal(ManagedGlmResult.eGlmSuccess, license.GlmClientActivateCreateReq("CODE-1", ref request));

            string path = Path.Combine(_dir, "new", "request.xml");
            // The "new" folder does not exist yet, so success shows that the write creates it.
            Assert.True(files.WriteFlexnetFile(path, request));
            // Freed only after writing, through ref, which lets the service clear the caller's
            // pointer.
            license.GlmClientCharpFree(ref request);
            Assert.Contains("<Code>CODE-1</Code>", File.ReadAllText(path));
            // An empty path with a zero pointer reports failure instead of throwing.
            Assert.False(files.WriteFlexnetFile("", IntPtr.Zero));
        }
    }
}
