/*
 * Instance facade over static functions on Module1, where every method forwards its arguments
 * unchanged and, in most cases, casts the numeric native result to ManagedGlmResult. Results other
 * than status come back through ref parameters: strings, filled collections, and IntPtr values
 * that the caller holds as opaque native pointers. The three unsafe methods at the end turn such
 * an IntPtr back into a raw pointer so Module1 can receive it. Wrapper holds no state, so separate
 * instances behave alike.
 */
using System;

namespace CppBridge
{
    public class Wrapper
    {
        public ManagedGlmResult glmClientInit()
        {
            var nativeReturn = Module1.glmClientInit();
            // Keeps this Wrapper reachable until the native call has returned, and the same
            // pattern follows every forwarded call below.
            GC.KeepAlive(this);
            // Enum casts are unchecked, so a native code with no named ManagedGlmResult member
            // still comes through as its raw number.
            return (ManagedGlmResult)nativeReturn;
        }

        public void glmClientFree()
        {
            // Returns nothing, so the caller gets no status from this step.
            Module1.glmClientFree();
        }

        public bool glmClientProfileOpen(ref IntPtr profile)
        {
            // Returns the native bool as is; profile is ref so the call can write the opened
            // pointer into the caller's variable.
            var nativeReturn = Module1.glmClientProfileOpen(ref profile);
            GC.KeepAlive(this);
            return nativeReturn;
        }

        public void glmClientProfileGet(ref IntPtr profile, string section, string key, string def, ref string result)
        {
            // No status is returned; result is ref so the caller's string can be replaced, and def
            // is forwarded untouched.
            Module1.glmClientProfileGet(ref profile, section, key, def, ref result);
            GC.KeepAlive(this);
        }

        public ManagedGlmResult glmClientActStandalone(string product, string edition, string language, string version)
        {
            var nativeReturn = Module1.glmClientActStandalone(product, edition, language, version);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActivateAuto(string product, string edition, string language, string version, string code)
        {
            var nativeReturn = Module1.glmClientActivateAuto(product, edition, language, version, code);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActNetwork(string product, string edition, string language, string version, string ip, int port)
        {
            // port is forwarded as an int with no range check, so values outside 0 to 65535 reach
            // Module1 unchanged.
            var nativeReturn = Module1.glmClientActNetwork(product, edition, language, version, ip, port);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActNetDongle(string product, string edition, string language, string version, string ip, int port)
        {
            var nativeReturn = Module1.glmClientActNetDongle(product, edition, language, version, ip, port);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActUsbDongle(string product, string edition, string language, string version)
        {
            var nativeReturn = Module1.glmClientActUsbDongle(product, edition, language, version);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientEnumLicense(ref LicenseInfoArray licenses)
        {
            // licenses is ref, so the call may fill the caller's list or replace the variable
            // itself; a null variable is forwarded as null.
            var nativeReturn = Module1.glmClientEnumLicense(ref licenses);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientNetEnumLicense(string ip, int port, ref LicenseInfoArray licenses)
        {
            var nativeReturn = Module1.glmClientNetEnumLicense(ip, port, ref licenses);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientNetBorrow(string ip, int port, string entitlementId, string expireDate, ref string fulfillmentId)
        {
            // fulfillmentId is ref so the call can hand back a value in the caller's string.
            var nativeReturn = Module1.glmClientNetBorrow(ip, port, entitlementId, expireDate, ref fulfillmentId);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientNetReturn(string ip, int port, string fulfillmentId)
        {
            var nativeReturn = Module1.glmClientNetReturn(ip, port, fulfillmentId);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientReturnAuto(string licenseCode)
        {
            var nativeReturn = Module1.glmClientReturnAuto(licenseCode);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActivateCreateReq(string code, ref IntPtr request)
        {
            // request is ref so the call can store a native pointer in the caller's IntPtr, which
            // stays opaque on the managed side.
            var nativeReturn = Module1.glmClientActivateCreateReq(code, ref request);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientActivateImportResp(string responseXml)
        {
            var nativeReturn = Module1.glmClientActivateImportResp(responseXml);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientReturnCreateReq(string code, ref IntPtr request)
        {
            var nativeReturn = Module1.glmClientReturnCreateReq(code, ref request);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmClientReturnImportResp(string responseXml)
        {
            var nativeReturn = Module1.glmClientReturnImportResp(responseXml);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmDongleGetInfo(ref ManagedDongleInfo info, ManagedDeviceType type)
        {
            // info is ref, so the caller's ManagedDongleInfo variable may be filled in or replaced
            // by the call.
            var nativeReturn = Module1.glmDongleGetInfo(ref info, type);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmDongleGetLicenses(ref ManagedDongleLicenseArray licenses, ManagedDeviceType type)
        {
            var nativeReturn = Module1.glmDongleGetLicenses(ref licenses, type);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmDongleContent(ref IntPtr content, ManagedDeviceType type)
        {
            var nativeReturn = Module1.glmDongleContent(ref content, type);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmDongleContentSave(ref IntPtr content, string fileName)
        {
            // content is ref here as well, so the call can rewrite the caller's IntPtr while it
            // saves to fileName.
            var nativeReturn = Module1.glmDongleContentSave(ref content, fileName);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public ManagedGlmResult glmDongleUpdateImport(ref string package, ManagedDeviceType type)
        {
            // package is ref so the call can change the caller's string along with returning a
            // status.
            var nativeReturn = Module1.glmDongleUpdateImport(ref package, type);
            GC.KeepAlive(this);
            return (ManagedGlmResult)nativeReturn;
        }

        public unsafe void glmClientCharpFree(ref IntPtr ptr)
        {
            // data is a local copy passed by value, so the write-back below gives ptr the same
            // address it held; ptr is not reset to IntPtr.Zero, and passing it again hands Module1
            // that same address.
            sbyte* data = (sbyte*)ptr.ToPointer();
            Module1.glmClientCharpFree(data);
            ptr = new IntPtr(data);
        }

        public unsafe void glmClientProfileFree(ref IntPtr ptr)
        {
            // Same pattern as glmClientCharpFree but typed as void*; ptr keeps its old address
            // after the call.
            void* data = ptr.ToPointer();
            Module1.glmClientProfileFree(data);
            ptr = new IntPtr(data);
        }

        public unsafe void glmDongleContentFree(ref IntPtr ptr)
        {
            // Same as the other two release methods: the address is passed by value and written
            // back unchanged into ptr.
            void* data = ptr.ToPointer();
            Module1.glmDongleContentFree(data);
            ptr = new IntPtr(data);
        }
    }
}
