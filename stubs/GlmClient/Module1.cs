// Stand-in for the native licensing client library that the bridge links against; the library
// cannot be had. It reaches no licence server and no dongle and keeps no client state: online and
// network calls cannot connect, a standalone activation finds no licence, every dongle call finds
// no dongle, and every response import is refused. Nothing here passes a licence check.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CppBridge;

internal static unsafe class Module1
{
    private const int Success = (int)ManagedGlmResult.eGlmSuccess;
    private const int NoDongle = (int)ManagedGlmResult.eGlmDongleNotFound;

    public static int glmClientInit() => Success;

    public static void glmClientFree()
    {
    }

    /// <summary>
    /// The client profile is GlmClient.ini beside the program; the handle holds its lines.
    /// </summary>
    public static bool glmClientProfileOpen(ref IntPtr profile)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "GlmClient.ini");
        if (!File.Exists(path)) return false;
        profile = GCHandle.ToIntPtr(GCHandle.Alloc(File.ReadAllLines(path)));
        return true;
    }

    public static void glmClientProfileGet(ref IntPtr profile, string section, string key, string def, ref string result)
    {
        result = def;
        string current = null;
        foreach (string line in (string[])GCHandle.FromIntPtr(profile).Target)
        {
            string text = line.Trim();
            int eq = text.IndexOf('=');
            if (text.StartsWith("[") && text.EndsWith("]"))
                current = text.Substring(1, text.Length - 2).Trim();
            else if (eq > 0 && section.Equals(current, StringComparison.OrdinalIgnoreCase)
                     && key.Equals(text.Substring(0, eq).Trim(), StringComparison.OrdinalIgnoreCase))
                result = text.Substring(eq + 1).Trim();
        }
    }

    public static void glmClientProfileFree(void* profile) => GCHandle.FromIntPtr(new IntPtr(profile)).Free();

    /// <summary>
    /// No licence is held on this machine.
    /// </summary>
    public static int glmClientActStandalone(string product, string edition, string language, string version) => (int)ManagedGlmResult.eGlmUnauthorized;

    public static int glmClientActivateAuto(string product, string edition, string language, string version, string code) => Connect(code);

    public static int glmClientActNetwork(string product, string edition, string language, string version, string ip, int port) => Connect(ip);

    public static int glmClientActNetDongle(string product, string edition, string language, string version, string ip, int port) => Connect(ip);

    public static int glmClientActUsbDongle(string product, string edition, string language, string version) => NoDongle;

    public static int glmClientEnumLicense(ref LicenseInfoArray licenses)
    {
        licenses = new LicenseInfoArray();
        return Success;
    }

    public static int glmClientNetEnumLicense(string ip, int port, ref LicenseInfoArray licenses) => Connect(ip);

    public static int glmClientNetBorrow(string ip, int port, string entitlementId, string expireDate, ref string fulfillmentId) => Connect(ip);

    public static int glmClientNetReturn(string ip, int port, string fulfillmentId) => Connect(ip);

    public static int glmClientReturnAuto(string licenseCode) => Connect(licenseCode);

    /// <summary>
    /// The request is a zero-terminated UTF-8 buffer that glmClientCharpFree releases.
    /// </summary>
    public static int glmClientActivateCreateReq(string code, ref IntPtr request)
    {
        if (string.IsNullOrEmpty(code)) return (int)ManagedGlmResult.eGlmInvalidArgs;
        var document = new XElement("ActivationRequest",
            new XElement("Code", code),
            new XElement("Machine", Environment.MachineName));
        request = Marshal.StringToCoTaskMemUTF8(document.ToString());
        return Success;
    }

    /// <summary>
    /// No server answered a request of this machine, so no response belongs to it.
    /// </summary>
    public static int glmClientActivateImportResp(string responseXml) => Refuse(responseXml, ManagedGlmResult.eGlmRequestDiffMachine);

    /// <summary>
    /// No licence on this machine holds the code.
    /// </summary>
    public static int glmClientReturnCreateReq(string code, ref IntPtr request) => Refuse(code, ManagedGlmResult.eGlmRequestNotFound);

    public static int glmClientReturnImportResp(string responseXml) => Refuse(responseXml, ManagedGlmResult.eGlmRequestNotFound);

    public static void glmClientCharpFree(sbyte* data) => FreeBuffer(data);

    public static int glmDongleGetInfo(ref ManagedDongleInfo info, ManagedDeviceType type) => NoDongle;

    public static int glmDongleGetLicenses(ref ManagedDongleLicenseArray licenses, ManagedDeviceType type) => NoDongle;

    public static int glmDongleContent(ref IntPtr content, ManagedDeviceType type) => NoDongle;

    public static int glmDongleContentSave(ref IntPtr content, string fileName) => NoDongle;

    public static int glmDongleUpdateImport(ref string package, ManagedDeviceType type) => NoDongle;

    public static void glmDongleContentFree(void* content) => FreeBuffer(content);

    public static void FreeBuffer(void* buffer) => Marshal.FreeCoTaskMem(new IntPtr(buffer));

    public static string ToManagedString(std.wstring* from) => new string(from->text);

    /// <summary>
    /// No licence server is reached: a call that has the text it needs cannot connect.
    /// </summary>
    private static int Connect(string needed) => Refuse(needed, ManagedGlmResult.eGlmCannotConnect);

    private static int Refuse(string needed, ManagedGlmResult refusal) =>
        (int)(string.IsNullOrEmpty(needed) ? ManagedGlmResult.eGlmInvalidArgs : refusal);
}
