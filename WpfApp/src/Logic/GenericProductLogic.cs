/*
 * Serves as the view model for one product tab. The constructor reads the edition, language and
 * web address from skin/<product>.xml beside the assembly, fills the version list, selects the
 * first version and reads the server address from the licence ini, then wires each command to a
 * licence-service call. Most commands end in Report, which turns a ManagedGlmResult into a message
 * or error dialog captioned with the localised product name. The licence ini and app-stats paths
 * are recomputed from the selected version on every read, so changing SelectedVersion changes
 * where the network settings and the no-prompt list are read and written.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CppBridge;
using WpfApp.Mvvm;
using WpfApp.Services;

namespace WpfApp.Logic
{
    /// <summary>
    /// The logic behind one product tab: the product's settings from its skin XML, and one command
    /// per licence action, each reporting its result through the dialog service.
    /// </summary>
    public class GenericProductLogic : ViewModelBase
    {
        /// <summary>
        /// Every dongle call in this class targets the USB dongle type.
        /// </summary>
        private const ManagedDeviceType Dongle = ManagedDeviceType.eUsbDongle;
        /// <summary>
        /// Each filter pair is description|pattern: XML files are offered first, then any file.
        /// </summary>
        private const string XmlFilter = "XML (*.xml)|*.xml|*.*|*.*";
        private const string AnyFilter = "*.*|*.*";

        private readonly ILicenseService _license;
        private readonly IFileService _files;
        private readonly ILocalizationService _localization;
        private readonly IConfigurationService _config;
        private readonly IDialogService _dialogs;
        private readonly INavigationService _navigation;

        public GenericProductLogic(string productName, ILicenseService license, IFileService files, ILocalizationService localization,
            IConfigurationService config, IDialogService dialogs, INavigationService navigation)
        {
            ProductName = productName;
            _license = license;
            _files = files;
            _localization = localization;
            _config = config;
            _dialogs = dialogs;
            _navigation = navigation;

            // A missing file or entry leaves the value empty rather than throwing, because
            // getValue returns "" in both cases.
            string xmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "skin", productName + ".xml");
            Edition = xmlManager.getValue(xmlPath, "productInfo", "edition");
            Language = xmlManager.getValue(xmlPath, "productInfo", "language");
            WebUrl = xmlManager.getValue(xmlPath, "productInfo", "webUrl");

            // The order matters: versions are loaded before one is selected, and one is selected
            // before the ini is read, because LicenseIniPath depends on Version. With no versions,
            // SelectedVersion is null and Version is "".
            _config.LoadProductVersions(productName, Versions);
            SelectedVersion = Versions.FirstOrDefault();
            (ServerIp, ServerPort) = _config.ReadNetworkConfig(LicenseIniPath);

            // The lambdas read the properties when they run, not when they are created, so each
            // command uses the code, server, port and version as they are bound at that moment.
            ActivateCommand = new RelayCommand(() => Report(_license.GlmClientActivateAuto(ProductName, Edition, Language, Version, LicenseCode)));
            TrialCommand = new RelayCommand(ActivateTrial);
            NetworkCommand = new RelayCommand(ActivateNetwork);
            // Port is parsed at call time, so a port that is not a number is sent as 0.
            NetDongleCommand = new RelayCommand(() => Report(_license.GlmClientActNetDongle(ProductName, Edition, Language, Version, ServerIp, Port)));
            UsbDongleCommand = new RelayCommand(() => Report(_license.GlmClientActUsbDongle(ProductName, Edition, Language, Version)));
            ListLicensesCommand = new RelayCommand(ListLicenses);
            BorrowCommand = new RelayCommand(Borrow);
            ReturnBorrowedCommand = new RelayCommand(() => Report(_license.GlmClientNetReturn(ServerIp, Port, FulfillmentId)));
            ReturnCommand = new RelayCommand(() => Report(_license.GlmClientReturnAuto(LicenseCode)));
            // Activation and return share SaveRequest and ImportResponse; they differ only in the
            // service method and the suggested file name.
            ActivateRequestCommand = new RelayCommand(() => SaveRequest(_license.GlmClientActivateCreateReq, "activation_request.xml"));
            ActivateResponseCommand = new RelayCommand(() => ImportResponse(_license.GlmClientActivateImportResp));
            ReturnRequestCommand = new RelayCommand(() => SaveRequest(_license.GlmClientReturnCreateReq, "return_request.xml"));
            ReturnResponseCommand = new RelayCommand(() => ImportResponse(_license.GlmClientReturnImportResp));
            DongleInfoCommand = new RelayCommand(ShowDongle);
            DongleContentCommand = new RelayCommand(SaveDongleContent);
            DongleUpdateCommand = new RelayCommand(ImportDongleUpdate);
            // WebUrl is passed exactly as it was read from the skin XML, and may be empty.
            OpenWebCommand = new RelayCommand(() => _navigation.OpenUrl(WebUrl));
        }

        public string ProductName { get; }
        public string Edition { get; }
        public string Language { get; }
        public string WebUrl { get; }

        /// <summary>
        /// The product, edition and language in the language file's words.
        /// </summary>
        public string ProductInfo =>
            $"{_localization.GetProductName(ProductName)}  {_localization.GetEdition(Edition)}  {_localization.GetLanguage(Language)}";

        public ObservableCollection<ProductVersionModel> Versions { get; } = new ObservableCollection<ProductVersionModel>();
        public bool HasVersions => Versions.Count > 0;
        public ProductVersionModel? SelectedVersion { get; set; }
        /// <summary>
        /// Example: no selection or a null globalName gives "", which is passed on as the version.
        /// </summary>
        private string Version => SelectedVersion?.globalName ?? "";

        public string LicenseCode { get; set; } = "";
        public string ServerIp { get; set; }
        public string ServerPort { get; set; }
        /// <summary>
        /// Example: "27000" gives 27000, while "" or "abc" gives 0.
        /// </summary>
        private int Port => int.TryParse(ServerPort, out int port) ? port : 0;
        public string EntitlementId { get; set; } = "";
        public string BorrowExpireDate { get; set; } = "";

        private string _fulfillmentId = "";
        /// <summary>
        /// Unlike the other input strings, this one is written by Borrow after a successful borrow,
        /// so it notifies the view.
        /// </summary>
        public string FulfillmentId
        {
            get => _fulfillmentId;
            set { _fulfillmentId = value; OnPropertyChanged(nameof(FulfillmentId)); }
        }

        /// <summary>
        /// Asked of the configuration service on every read, with the licence service passed along,
        /// so the result follows the currently selected version.
        /// </summary>
        private string LicenseIniPath => _config.GetLicenseIniPath(ProductName, Language, Version, _license);
        /// <summary>
        /// Derived from the licence ini path, so the app-stats file also moves when the version
        /// changes.
        /// </summary>
        private string AppStatsPath => _files.GetAppStatsPath(LicenseIniPath);

        /// <summary>
        /// The "don't prompt again" choice of the trial: the product's place in the no-prompt list.
        /// </summary>
        public bool NoPromptTrial
        {
            // Re-reads the list from the app-stats file on every get; List.Contains compares
            // product names exactly and case-sensitively.
            get => _config.GetNoPromptTrialProducts(AppStatsPath).Contains(ProductName);
            set
            {
                // The folder is created first, so adding or removing the product can write the
                // file even when the app-stats file does not exist yet.
                _files.EnsureDirectoryExists(Path.GetDirectoryName(AppStatsPath) ?? "");
                if (value)
                    _config.AddNoPromptTrialProduct(AppStatsPath, ProductName);
                else
                    _config.RemoveNoPromptTrialProduct(AppStatsPath, ProductName);
                // Notifies after the write, so a binding re-reads the stored state through the
                // getter.
                OnPropertyChanged(nameof(NoPromptTrial));
            }
        }

        public ICommand ActivateCommand { get; }
        public ICommand TrialCommand { get; }
        public ICommand NetworkCommand { get; }
        public ICommand NetDongleCommand { get; }
        public ICommand UsbDongleCommand { get; }
        public ICommand ListLicensesCommand { get; }
        public ICommand BorrowCommand { get; }
        public ICommand ReturnBorrowedCommand { get; }
        public ICommand ReturnCommand { get; }
        public ICommand ActivateRequestCommand { get; }
        public ICommand ActivateResponseCommand { get; }
        public ICommand ReturnRequestCommand { get; }
        public ICommand ReturnResponseCommand { get; }
        public ICommand DongleInfoCommand { get; }
        public ICommand DongleContentCommand { get; }
        public ICommand DongleUpdateCommand { get; }
        public ICommand OpenWebCommand { get; }

        /// <summary>
        /// Used as the title of every dialog that Report shows.
        /// </summary>
        private string Caption => _localization.GetProductName(ProductName);

        /// <summary>
        /// Shows the success text, or the result's error text; an unauthorized result names the
        /// product, language and version that have no licence.
        /// </summary>
        private void Report(ManagedGlmResult result, string? successText = null)
        {
            // Example: success without successText shows the "eGlmSuccess" message or its built-in
            // default. eGlmUnauthorized builds a tip from the caption, the localised language and
            // the raw Version string. Any other result shows its mapped error text.
            if (result == ManagedGlmResult.eGlmSuccess)
                _dialogs.ShowMessage(successText ?? _localization.GetMessage("eGlmSuccess", "操作成功。"), Caption);
            else if (result == ManagedGlmResult.eGlmUnauthorized)
                _dialogs.ShowError(_localization.TransformUnauthorizedTips(Caption, _localization.GetLanguage(Language), Version), Caption);
            else
                _dialogs.ShowError(_localization.GetErrorMessage(result), Caption);
        }

        /// <summary>
        /// The result is not shown for a product on the no-prompt list.
        /// </summary>
        private void ActivateTrial()
        {
            // The activation always runs; the no-prompt choice suppresses only the dialog.
            ManagedGlmResult result = _license.GlmClientActStandalone(ProductName, Edition, Language, Version);
            // NoPromptTrial reads the app-stats file here, after the call has run.
            if (!NoPromptTrial) Report(result);
        }

        /// <summary>
        /// The server's address and port are saved to the licence ini before the activation.
        /// </summary>
        private void ActivateNetwork()
        {
            // The path is read once, so the folder that is created and the file that is written
            // use the same recomputed path.
            string iniPath = LicenseIniPath;
            _files.EnsureDirectoryExists(Path.GetDirectoryName(iniPath) ?? "");
            _config.UpdateNetworkConfig(iniPath, ServerIp, ServerPort);
            // The raw ServerPort text is saved to the ini, but the parsed Port, which is 0 when
            // the text is not a number, goes to the activation.
            Report(_license.GlmClientActNetwork(ProductName, Edition, Language, Version, ServerIp, Port));
        }

        private void ListLicenses()
        {
            // Local licences are listed first, then the server's; each result gets its own dialog,
            // so the server is queried even after a local failure.
            var local = new LicenseInfoArray();
            ManagedGlmResult result = _license.GlmClientEnumLicense(ref local);
            // DescribeLicenses runs on every result, whatever the array holds, but Report shows
            // its text only on success.
            Report(result, DescribeLicenses(local));

            var server = new LicenseInfoArray();
            result = _license.GlmClientNetEnumLicense(ServerIp, Port, ref server);
            Report(result, DescribeLicenses(server));
        }

        /// <summary>
        /// One line per licensed feature, its version shown through the product's VersionMap.
        /// </summary>
        private string DescribeLicenses(LicenseInfoArray licenses)
        {
            // An empty array gives the "no licence" message rather than a blank dialog.
            if (licenses.Count == 0) return _localization.GetMessage("IDC_NoLicense", "没有许可。");
            // Flattens licences into features, so a licence with two features gives two lines,
            // each ending with that licence's expiry date. A null feature list counts as empty, so
            // licences that have no features produce an empty text.
            return string.Join(Environment.NewLine, licenses.SelectMany(l => l.features ?? new FeatureInfoArray(), (l, f) =>
                $"{DescribeProduct(f.strProduct, f.strEdition, f.strLanguages, VersionDisplay(f.strProduct, f.nVersion))}  {l.expirateDate}"));
        }

        /// <summary>
        /// The parts run product, version, edition, language; all are localised except the version,
        /// which arrives already mapped.
        /// </summary>
        private string DescribeProduct(string product, string edition, string language, string version) =>
            $"{_localization.GetProductName(product)} {version} {_localization.GetEdition(edition)} {_localization.GetLanguage(language)}";

        /// <summary>
        /// The integer version is turned into text and mapped to its displayed form through the
        /// configuration service.
        /// </summary>
        private string VersionDisplay(string product, int rawVersion) => _config.GetProductVersionDisplay(product, rawVersion.ToString());

        private void Borrow()
        {
            // The service fills the id through ref. FulfillmentId is replaced only on success, so
            // a failed borrow keeps the previous id for ReturnBorrowedCommand.
            string fulfillmentId = "";
            ManagedGlmResult result = _license.GlmClientNetBorrow(ServerIp, Port, EntitlementId, BorrowExpireDate, ref fulfillmentId);
            if (result == ManagedGlmResult.eGlmSuccess) FulfillmentId = fulfillmentId;
            Report(result);
        }

        /// <summary>
        /// Matches GlmClientActivateCreateReq and GlmClientReturnCreateReq, so either can be passed
        /// as a method group.
        /// </summary>
        private delegate ManagedGlmResult CreateRequest(string code, ref IntPtr request);

        /// <summary>
        /// Saves an offline request for the licence code to the file the user chooses; the native
        /// request buffer is released whether or not it is saved.
        /// </summary>
        private void SaveRequest(CreateRequest create, string fileName)
        {
            // Starts as zero; the create call fills in the native buffer.
            IntPtr request = IntPtr.Zero;
            ManagedGlmResult result = create(LicenseCode, ref request);
            if (result == ManagedGlmResult.eGlmSuccess)
            {
                string? path = _dialogs.ShowSaveFileDialog(fileName, XmlFilter, ".xml");
                // A cancelled dialog skips the write, and the short-circuit leaves written false.
                bool written = path != null && _files.WriteFlexnetFile(path, request);
                // Freed before any early return, so a created buffer is released on cancel, on a
                // failed write and on success alike; a failed creation frees nothing.
                _license.GlmClientCharpFree(ref request);
                // Cancelling the dialog shows no message at all.
                if (path == null) return;
                // A failed write is reported as eGlmFileError even though the request itself was
                // created.
                if (!written) result = ManagedGlmResult.eGlmFileError;
            }
            // When creation fails, no dialog opens and the creation's own result is reported.
            Report(result);
        }

        private void ImportResponse(Func<string, ManagedGlmResult> import)
        {
            // The response file is read as UTF-8 without BOM, and its whole text is handed to the
            // import method; cancelling shows nothing.
            string? path = _dialogs.ShowOpenFileDialog(XmlFilter, ".xml");
            if (path != null) Report(import(_files.ReadTextFileUtf8WithoutBom(path)));
        }

        private void ShowDongle()
        {
            var info = new ManagedDongleInfo();
            var licenses = new ManagedDongleLicenseArray();
            // Licences are read only when the info call succeeds; otherwise that failure is the
            // result that gets reported.
            ManagedGlmResult result = _license.GlmDongleGetInfo(ref info, Dongle);
            if (result == ManagedGlmResult.eGlmSuccess) result = _license.GlmDongleGetLicenses(ref licenses, Dongle);
            // The first line is the dongle id and user. After it comes one line per product of
            // each dongle licence, giving its serial and the version range start-end, both ends
            // mapped through VersionDisplay. The text is built on failure too, but Report uses it
            // only on success.
            Report(result, string.Join(Environment.NewLine, licenses
                .SelectMany(l => l.products ?? new ManagedDongleProductArray(), (l, p) => $"{l.licenseserial}  " + DescribeProduct(p.product, p.edition, p.language,
                    VersionDisplay(p.product, p.startVersion) + "-" + VersionDisplay(p.product, p.endVersion)))
                .Prepend($"{info.szId}  {info.szUser}")));
        }

        /// <summary>
        /// Saves the dongle's content to the file the user chooses, then releases it.
        /// </summary>
        private void SaveDongleContent()
        {
            IntPtr content = IntPtr.Zero;
            // The content buffer is freed only when it was obtained.
            ManagedGlmResult result = _license.GlmDongleContent(ref content, Dongle);
            if (result == ManagedGlmResult.eGlmSuccess)
            {
                string? path = _dialogs.ShowSaveFileDialog(ProductName + "_dongle.dat", AnyFilter, "");
                // A failed save replaces the result. Cancelling skips the save, and after the free
                // the method returns without a dialog.
                if (path != null) result = _license.GlmDongleContentSave(ref content, path);
                _license.GlmDongleContentFree(ref content);
                if (path == null) return;
            }
            Report(result);
        }

        private void ImportDongleUpdate()
        {
            string? path = _dialogs.ShowOpenFileDialog(AnyFilter, "");
            if (path == null) return;
            // The package is read as ASCII text and passed by ref to the import.
            string package = _files.ReadTextFileASCII(path);
            Report(_license.GlmDongleUpdateImport(ref package, Dongle));
        }
    }
}
