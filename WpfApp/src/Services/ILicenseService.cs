/*
 * Managed face of the licensing client: start and free, a profile handle, the activation modes,
 * local and server licence lists, borrow and return, offline request and response exchange, and
 * dongle access. Most calls return a ManagedGlmResult, and their outputs come back through ref
 * parameters.
 */
using System;
using CppBridge;

namespace WpfApp.Services
{
    public interface ILicenseService
    {
        /// <summary>
        /// App calls GlmClientFree on exit only when GlmClientInit returned success.
        /// </summary>
        ManagedGlmResult GlmClientInit();
        void GlmClientFree();

        /// <summary>
        /// The profile handle is passed by ref to Get and Free.
        /// </summary>
        bool GlmClientProfileOpen(ref IntPtr profile);
        void GlmClientProfileGet(ref IntPtr profile, string section, string key, string def, ref string result);
        void GlmClientProfileFree(ref IntPtr profile);

        ManagedGlmResult GlmClientActStandalone(string product, string edition, string language, string version);
        ManagedGlmResult GlmClientActivateAuto(string product, string edition, string language, string version, string code);
        ManagedGlmResult GlmClientActNetwork(string product, string edition, string language, string version, string ip, int port);
        ManagedGlmResult GlmClientActNetDongle(string product, string edition, string language, string version, string ip, int port);
        ManagedGlmResult GlmClientActUsbDongle(string product, string edition, string language, string version);

        ManagedGlmResult GlmClientEnumLicense(ref LicenseInfoArray licenses);
        ManagedGlmResult GlmClientNetEnumLicense(string ip, int port, ref LicenseInfoArray licenses);

        ManagedGlmResult GlmClientNetBorrow(string ip, int port, string entitlementId, string expireDate, ref string fulfillmentId);
        ManagedGlmResult GlmClientNetReturn(string ip, int port, string fulfillmentId);
        ManagedGlmResult GlmClientReturnAuto(string licenseCode);

        /// <summary>
        /// GenericProductLogic saves the buffer from a successful call and then frees it with
        /// GlmClientCharpFree.
        /// </summary>
        ManagedGlmResult GlmClientActivateCreateReq(string code, ref IntPtr request);
        ManagedGlmResult GlmClientActivateImportResp(string responseXml);

        ManagedGlmResult GlmClientReturnCreateReq(string code, ref IntPtr request);
        ManagedGlmResult GlmClientReturnImportResp(string responseXml);

        void GlmClientCharpFree(ref IntPtr ptr);

        ManagedGlmResult GlmDongleGetInfo(ref ManagedDongleInfo info, ManagedDeviceType type);
        ManagedGlmResult GlmDongleGetLicenses(ref ManagedDongleLicenseArray licenses, ManagedDeviceType type);
        /// <summary>
        /// GenericProductLogic saves content obtained with success through GlmDongleContentSave and
        /// then releases it with GlmDongleContentFree.
        /// </summary>
        ManagedGlmResult GlmDongleContent(ref IntPtr content, ManagedDeviceType type);
        ManagedGlmResult GlmDongleContentSave(ref IntPtr content, string fileName);
        ManagedGlmResult GlmDongleUpdateImport(ref string package, ManagedDeviceType type);
        void GlmDongleContentFree(ref IntPtr content);
    }
}
