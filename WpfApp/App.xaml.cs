/*
 * Builds the services once at startup and shares the same instances with every product tab, then
 * initialises the licensing client. It scans the skin folder beside the program for .xaml files,
 * and for each one that has a matching .xml it creates a GenericProductLogic and loads the skin
 * with that logic as its data context. The collection of tabs becomes the main window's
 * DataContext. OnExit frees the client only when initialisation returned success, so the client is
 * freed at most once and only after a successful start.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using CppBridge;
using WpfApp.Logic;
using WpfApp.Services;
using WpfApp.ViewModels;

namespace WpfApp
{
    /// <summary>
    /// Creates the services, initialises the licensing client and shows one tab per product skin:
    /// skin/&lt;product&gt;.xaml beside skin/&lt;product&gt;.xml.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// One licence service is handed to every tab's logic, so all tabs work through the same
        /// client, which OnExit frees.
        /// </summary>
        private readonly ILicenseService _license = new CppLicenseService();
        private bool _clientInitialised;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            IFileService files = new FileIoService();
            ILocalizationService localization = new LocalizationService();
            IConfigurationService config = new ProductConfigurationService();
            ISkinLoaderService skinLoader = new SkinLoaderService();
            IDialogService dialogs = new WpfDialogService();
            INavigationService navigation = new WpfNavigationService();

            ManagedGlmResult result = _license.GlmClientInit();
            // The flag records success for OnExit; a failed start is reported in a dialog, but
            // startup goes on and the tabs are still built.
            _clientInitialised = result == ManagedGlmResult.eGlmSuccess;
            if (!_clientInitialised) dialogs.ShowError(localization.GetErrorMessage(result), "License Manager");

            var tabs = new ObservableCollection<ProductTabItem>();
            // Directory.GetFiles throws when the skin folder does not exist; the "*.xaml" pattern
            // picks the skins, and their file names become the product ids.
            foreach (string skin in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "skin"), "*.xaml"))
            {
                string product = Path.GetFileNameWithoutExtension(skin);
                // A skin without its settings file is skipped: skin/A.xaml alone gives no tab, and
                // A.xaml together with A.xml gives one.
                if (!File.Exists(Path.ChangeExtension(skin, ".xml"))) continue;

                // The product logic reads skin/<product>.xml itself, so this check keeps every
                // created logic paired with an existing settings file.
                var logic = new GenericProductLogic(product, _license, files, localization, config, dialogs, navigation);
                tabs.Add(new ProductTabItem
                {
                    Header = localization.GetProductName(product),
                    LogicViewModel = logic,
                    Content = skinLoader.LoadSkin(Path.Combine("skin", product + ".xaml"), logic)
                });
            }
            // The window is shown only after every tab has been built.
            new MainWindow { DataContext = tabs }.Show();
        }

        /// <summary>
        /// The client is freed only after a successful initialisation.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (_clientInitialised) _license.GlmClientFree();
            base.OnExit(e);
        }
    }
}
