/*
 * Adapts the CppBridge Wrapper to ILicenseService: each public method passes its arguments to the
 * same-named lower-case Wrapper method and returns its result unchanged, with no checks, retries
 * or exception handling of its own. Arguments passed by ref go straight through, so whatever the
 * bridge writes into them reaches the caller. The only state is the single Wrapper instance, so
 * any call order the license client needs, such as initializing before other calls, is left to the
 * bridge rather than enforced here.
 */
using System;
using CppBridge;

namespace WpfApp.Services
{
    public class CppLicenseService : ILicenseService
    {
        /// <summary>
        /// Created together with the service and shared by every method, so each service instance
        /// talks to its own Wrapper.
        /// </summary>
        private readonly Wrapper mBridge = new Wrapper();

        public ManagedGlmResult GlmClientInit() => mBridge.glmClientInit();
        public void GlmClientFree() => mBridge.glmClientFree();

        /// <summary>
        /// ProductConfigurationService uses these three as a sequence: start with IntPtr.Zero,
        /// open, read values only if open returned true, then free the same handle.
        /// </summary>
        public bool GlmClientProfileOpen(ref IntPtr profile) => mBridge.glmClientProfileOpen(ref profile);
        public void GlmClientProfileGet(ref IntPtr profile, string section, string key, string def, ref string result) => mBridge.glmClientProfileGet(ref profile, section, key, def, ref result);
        public void GlmClientProfileFree(ref IntPtr profile) => mBridge.glmClientProfileFree(ref profile);

        /// <summary>
        /// The activation variants differ only in their extra arguments: the auto form adds a code,
        /// and the network and network-dongle forms add a server address and port.
        /// </summary>
        public ManagedGlmResult GlmClientActStandalone(string product, string edition, string language, string version) => mBridge.glmClientActStandalone(product, edition, language, version);
        public ManagedGlmResult GlmClientActivateAuto(string product, string edition, string language, string version, string code) => mBridge.glmClientActivateAuto(product, edition, language, version, code);
        public ManagedGlmResult GlmClientActNetwork(string product, string edition, string language, string version, string ip, int port) => mBridge.glmClientActNetwork(product, edition, language, version, ip, port);
        public ManagedGlmResult GlmClientActNetDongle(string product, string edition, string language, string version, string ip, int port) => mBridge.glmClientActNetDongle(product, edition, language, version, ip, port);
        public ManagedGlmResult GlmClientActUsbDongle(string product, string edition, string language, string version) => mBridge.glmClientActUsbDongle(product, edition, language, version);

        /// <summary>
        /// Both fill a caller-supplied LicenseInfoArray through ref; the network form also passes
        /// an ip and port to the bridge.
        /// </summary>
        public ManagedGlmResult GlmClientEnumLicense(ref LicenseInfoArray licenses) => mBridge.glmClientEnumLicense(ref licenses);
        public ManagedGlmResult GlmClientNetEnumLicense(string ip, int port, ref LicenseInfoArray licenses) => mBridge.glmClientNetEnumLicense(ip, port, ref licenses);

        /// <summary>
        /// A borrow hands its fulfillmentId back through the ref string, and GlmClientNetReturn
        /// takes a parameter of that same name.
        /// </summary>
        public ManagedGlmResult GlmClientNetBorrow(string ip, int port, string entitlementId, string expireDate, ref string fulfillmentId) => mBridge.glmClientNetBorrow(ip, port, entitlementId, expireDate, ref fulfillmentId);
        public ManagedGlmResult GlmClientNetReturn(string ip, int port, string fulfillmentId) => mBridge.glmClientNetReturn(ip, port, fulfillmentId);
        public ManagedGlmResult GlmClientReturnAuto(string licenseCode) => mBridge.glmClientReturnAuto(licenseCode);
        
        /// <summary>
        /// The create-request methods hand back an IntPtr through ref, while the import methods
        /// take the response as an XML string.
        /// </summary>
        public ManagedGlmResult GlmClientActivateCreateReq(string code, ref IntPtr request) => mBridge.glmClientActivateCreateReq(code, ref request);
        public ManagedGlmResult GlmClientActivateImportResp(string responseXml) => mBridge.glmClientActivateImportResp(responseXml);
        
        public ManagedGlmResult GlmClientReturnCreateReq(string code, ref IntPtr request) => mBridge.glmClientReturnCreateReq(code, ref request);
        public ManagedGlmResult GlmClientReturnImportResp(string responseXml) => mBridge.glmClientReturnImportResp(responseXml);

        public void GlmClientCharpFree(ref IntPtr ptr) => mBridge.glmClientCharpFree(ref ptr);

        /// <summary>
        /// The info, licenses, content and update-import calls pass a ManagedDeviceType to the
        /// bridge; the content save and content free calls take none.
        /// </summary>
        public ManagedGlmResult GlmDongleGetInfo(ref ManagedDongleInfo info, ManagedDeviceType type) => mBridge.glmDongleGetInfo(ref info, type);
        public ManagedGlmResult GlmDongleGetLicenses(ref ManagedDongleLicenseArray licenses, ManagedDeviceType type) => mBridge.glmDongleGetLicenses(ref licenses, type);
        public ManagedGlmResult GlmDongleContent(ref IntPtr content, ManagedDeviceType type) => mBridge.glmDongleContent(ref content, type);
        public ManagedGlmResult GlmDongleContentSave(ref IntPtr content, string fileName) => mBridge.glmDongleContentSave(ref content, fileName);
        public ManagedGlmResult GlmDongleUpdateImport(ref string package, ManagedDeviceType type) => mBridge.glmDongleUpdateImport(ref package, type);
        public void GlmDongleContentFree(ref IntPtr content) => mBridge.glmDongleContentFree(ref content);
    }
}
