/*
 * Runs each numbered job of the Sample product tab end to end through GenericProductLogic, with
 * the real services and RecordingShell in place of the dialogs and browser. xUnit builds a new
 * instance for every test, so each test gets its own temp directory, shell and logic, and Dispose
 * runs after it. Most tests run one or two commands and then compare the exact messages the shell
 * recorded, in the order they were shown. Some tests also check what the logic wrote to disk, such
 * as the network settings, the stats file or an offline request.
 */
using System;
using System.IO;
using System.Linq;
using CppBridge;
using WpfApp.Logic;
using WpfApp.Services;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// One test per job of ../shared/JOBS.md, through the Sample product's tab logic with the real
    /// services and the native library's stand-in; the licence jobs end in its refusal.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// These must match the localization texts exactly, because the assertions compare whole
        /// strings in the shell's Shown list.
        /// </summary>
        private const string CannotConnect = "Cannot connect to the licence server.";
        private const string NoDongle = "No dongle was found.";

        /// <summary>
        /// A "N"-formatted GUID is 32 hex digits without hyphens, so parallel test instances never
        /// share a folder; Dispose deletes it recursively.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// The same object is passed twice below, as the dialog service and as the navigation
        /// service, so messages and opened URLs land in one recorder.
        /// </summary>
        private readonly RecordingShell _shell = new RecordingShell();
        private readonly GenericProductLogic _logic;
        private readonly string _licenseIniPath;

        public JobTests()
        {
            var license = new CppLicenseService();
            _logic = new GenericProductLogic("Sample", license, new FileIoService(), new LocalizationService(),
                new ProductConfigurationService(), _shell, _shell);
            // Built the same way the logic locates its licence ini, from the selected version's
            // globalName, so tests can read back what the commands wrote there. The null-forgiving
            // operators assume the Sample skin offers at least one version.
            _licenseIniPath = new ProductConfigurationService().GetLicenseIniPath("Sample", "en", _logic.SelectedVersion!.globalName!, license);
            // Job05 expects exactly these two values back from the licence ini.
            _logic.ServerIp = "localhost";
            _logic.ServerPort = "27000";
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            // The licence ini lies outside the temp folder, under a shared per-product path, so
            // its folder is removed separately.
            string licenseDir = Path.GetDirectoryName(_licenseIniPath)!;
            // Guarded because not every test creates this folder, and Directory.Delete throws on a
            // missing one.
            if (Directory.Exists(licenseDir)) Directory.Delete(licenseDir, true);
        }

        /// <summary>
        /// Returns the full path of an existing file, which is handed to open-file dialogs through
        /// PathToGive.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Job01_StartInitialisesTheClientAndNamesTheProductTab()
        {
            var license = new CppLicenseService();
            // Init and Free are paired here so this fresh service does not stay initialised.
            Assert.Equal(ManagedGlmResult.eGlmSuccess, license.GlmClientInit());
            license.GlmClientFree();
            Assert.Equal("Sample Product", new LocalizationService().GetProductName("Sample"));
            // The skin must be copied next to the test binaries, because the logic resolves it
            // from AppContext.BaseDirectory.
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "skin", "Sample.xaml")));
        }

        [Fact]
        public void Job02_VersionsOfTheSkinXmlAreOffered()
        {
            Assert.True(_logic.HasVersions);
            // Order follows the skin XML, and localName is the text the user sees.
            Assert.Equal(new[] { "Sample 2025", "Sample 2026" }, _logic.Versions.Select(v => v.localName));
            // A two-digit globalName is shown as a four-digit year: "26" becomes "2026".
            Assert.Equal("2026", new ProductConfigurationService().GetProductVersionDisplay("Sample", "26"));
        }

        [Fact]
        public void Job03_ActivationWithACodeCannotConnectAndAnEmptyCodeIsInvalid()
        {
            _logic.LicenseCode = "CODE-3";
            _logic.ActivateCommand.Execute(null);
            _logic.LicenseCode = "";
            // The empty code stops before any server call, which yields the second message instead
            // of another connection failure.
            _logic.ActivateCommand.Execute(null);
            Assert.Equal(new[] { CannotConnect, "Invalid arguments: fill in the fields that this action needs." }, _shell.Shown);
        }

        [Fact]
        public void Job04_TrialFindsNoLicenceAndSaysWhichOne()
        {
            _logic.TrialCommand.Execute(null);
            // The message names the display language, the first offered version (2025) and the
            // display product name, not the raw "Sample".
            Assert.Equal(new[] { "Activation of [English] [2025] [Sample Product] failed: there is no licence for this product, language or sub-version." }, _shell.Shown);
        }

        [Fact]
        public void Job04_NoPromptChoiceKeepsTheTrialResultUnshown()
        {
            _logic.NoPromptTrial = true;
            _logic.TrialCommand.Execute(null);
            // With the no-prompt choice nothing is shown, yet the product name is still recorded
            // in the stats file beside the licence ini.
            Assert.Empty(_shell.Shown);
            Assert.Contains("Sample", File.ReadAllLines(new FileIoService().GetAppStatsPath(_licenseIniPath)));

            _logic.NoPromptTrial = false;
            _logic.TrialCommand.Execute(null);
            // Turning the choice off brings back exactly one message per trial.
            Assert.Single(_shell.Shown);
        }

        [Fact]
        public void Job05_NetworkLicenceSavesTheServerThenCannotConnect()
        {
            _logic.NetworkCommand.Execute(null);
            // The server settings are saved before the connection is attempted, so they persist
            // even though connecting fails.
            Assert.Equal(("localhost", "27000"), new ProductConfigurationService().ReadNetworkConfig(_licenseIniPath));
            Assert.Equal(new[] { CannotConnect }, _shell.Shown);
        }

        [Fact]
        public void Job06_NetworkDongleCannotConnect()
        {
            _logic.NetDongleCommand.Execute(null);
            Assert.Equal(new[] { CannotConnect }, _shell.Shown);
        }

        [Fact]
        public void Job07_UsbDongleIsNotFound()
        {
            _logic.UsbDongleCommand.Execute(null);
            Assert.Equal(new[] { NoDongle }, _shell.Shown);
        }

        [Fact]
        public void Job08_LocalLicencesAreNoneAndTheServerCannotBeReached()
        {
            _logic.ListLicensesCommand.Execute(null);
            // The local listing reports first, then the server query fails.
            Assert.Equal(new[] { "No licences.", CannotConnect }, _shell.Shown);
        }

        [Fact]
        public void Job09_BorrowAndGiveBackCannotConnect()
        {
            _logic.EntitlementId = "ENT-9";
            _logic.BorrowCommand.Execute(null);
            _logic.ReturnBorrowedCommand.Execute(null);
            // Both borrowing and giving back fail at the connection, one message each.
            Assert.Equal(new[] { CannotConnect, CannotConnect }, _shell.Shown);
        }

        [Fact]
        public void Job10_OnlineReturnCannotConnect()
        {
            _logic.LicenseCode = "CODE-10";
            _logic.ReturnCommand.Execute(null);
            Assert.Equal(new[] { CannotConnect }, _shell.Shown);
        }

        [Fact]
        public void Job11_OfflineActivationSavesTheRequestAndTheResponseIsRefused()
        {
            _logic.LicenseCode = "CODE-11";
            // Set before the command because the save dialog answers with this path.
            _shell.PathToGive = Path.Combine(_dir, "request.xml");
            _logic.ActivateRequestCommand.Execute(null);
            Assert.Contains("<Code>CODE-11</Code>", File.ReadAllText(_shell.PathToGive));

            _shell.PathToGive = WriteFile("response.xml", "<Response />");
            _logic.ActivateResponseCommand.Execute(null);
            // "Done." comes from saving the request; the foreign response is refused second.
            Assert.Equal(new[] { "Done.", "The response does not belong to this machine." }, _shell.Shown);
        }

        [Fact]
        public void Job11_CancelledSaveDialogWritesAndShowsNothing()
        {
            _logic.LicenseCode = "CODE-11";
            // PathToGive is still null, so the save dialog counts as cancelled.
            _logic.ActivateRequestCommand.Execute(null);
            Assert.Empty(_shell.Shown);
            Assert.Empty(Directory.GetFiles(_dir));
        }

        [Fact]
        public void Job12_OfflineReturnFindsNoLicenceAndTheResponseIsRefused()
        {
            const string noLicence = "No licence on this machine holds this code, so it cannot be returned.";
            _logic.LicenseCode = "CODE-12";
            _shell.PathToGive = Path.Combine(_dir, "return.xml");
            _logic.ReturnRequestCommand.Execute(null);
            // Without a matching licence, no request file is created, although a path was given.
            Assert.False(File.Exists(_shell.PathToGive));

            _shell.PathToGive = WriteFile("response.xml", "<Response />");
            _logic.ReturnResponseCommand.Execute(null);
            // The response step is also refused with the same text.
            Assert.Equal(new[] { noLicence, noLicence }, _shell.Shown);
        }

        [Fact]
        public void Job13_DongleInformationFindsNoDongle()
        {
            _logic.DongleInfoCommand.Execute(null);
            Assert.Equal(new[] { NoDongle }, _shell.Shown);
        }

        [Fact]
        public void Job14_DongleContentFindsNoDongle()
        {
            _shell.PathToGive = Path.Combine(_dir, "content.dat");
            _logic.DongleContentCommand.Execute(null);
            Assert.Equal(new[] { NoDongle }, _shell.Shown);
            // Nothing is written when no dongle is present.
            Assert.False(File.Exists(_shell.PathToGive));
        }

        [Fact]
        public void Job15_DongleUpdateFindsNoDongle()
        {
            // The package must exist on disk to be offered through the open dialog.
            _shell.PathToGive = WriteFile("update.pkg", "PACKAGE");
            _logic.DongleUpdateCommand.Execute(null);
            Assert.Equal(new[] { NoDongle }, _shell.Shown);
        }

        [Fact]
        public void Job16_WebPageOfTheProductIsHandedToTheShell()
        {
            _logic.OpenWebCommand.Execute(null);
            // The URL is handed to the navigation service instead of being opened directly.
            Assert.Equal("https://example.com/sample", _shell.OpenedUrl);
        }

        [Fact]
        public void Job17_ProductEditionAndLanguageAreNamedInTheLanguageFilesWords()
        {
            // Product, edition and language are joined with two spaces each.
            Assert.Equal("Sample Product  Professional  English", _logic.ProductInfo);
            // A product the language file does not know comes back under its raw name.
            Assert.Equal("Other", new LocalizationService().GetProductName("Other"));
        }
    }
}
