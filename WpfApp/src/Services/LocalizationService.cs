/*
 * Turns identifiers and license result codes into display text through xmlManager. GetErrorMessage
 * maps each ManagedGlmResult to a message id equal to the enum member's name and passes a built-in
 * default text along with it; codes without a case fall through to an id built from the code
 * itself. TransformUnauthorizedTips fetches a template with %s placeholders and fills them one at
 * a time through replaceFirst. The class keeps no state, so each call asks xmlManager afresh.
 */
using System;
using CppBridge;

namespace WpfApp.Services
{
    public class LocalizationService : ILocalizationService
    {
        /// <summary>
        /// Thin forwards to xmlManager with the id as given; GetMessage also passes defaultMsg,
        /// while the other three pass only the id.
        /// </summary>
        public string GetMessage(string id, string defaultMsg) => xmlManager.getMessage(id, defaultMsg);
        public string GetProductName(string id) => xmlManager.getProductName(id);
        public string GetEdition(string id) => xmlManager.getEdition(id);
        public string GetLanguage(string id) => xmlManager.getLanguage(id);

        /// <summary>
        /// Each case below uses the member's own name as the message id, so a localized entry for a
        /// code must use exactly that spelling, including eGlmNotInitilized and eGlmBufferTooSmal
        /// as written.
        /// </summary>
        public string GetErrorMessage(ManagedGlmResult result)
        {
            // 根据glm返回值，从xml读取对应的错误说明字符串
            var error = $"error code - [{result}]";
            switch (result)
            {
                // The first two codes come from the web activation service: by their default
                // texts, a code bound offline to one dongle cannot be bound to another, and no
                // update information was found.
                case ManagedGlmResult.eGlmWebSnBindToDongle:
                    error = xmlManager.getMessage("eGlmWebSnBindToDongle", "离线绑定激活的许可码，无法在其他锁在再次绑定激活。");
                    break;
                case ManagedGlmResult.eGlmWebNoneNeedUpdate:
                    error = xmlManager.getMessage("eGlmWebNoneNeedUpdate", "没有查询到升级信息");
                    break;
                // General client codes follow, with defaults covering an unimplemented function,
                // bad arguments, no authorization, missing or repeated initialization, no server
                // connection, too many licensed nodes, a small buffer, file read or write errors,
                // an existing object and an over-long borrow period.
                case ManagedGlmResult.eGlmNotImplement:
                    error = xmlManager.getMessage("eGlmNotImplement", "功能尚未实现。");
                    break;
                case ManagedGlmResult.eGlmInvalidArgs:
                    error = xmlManager.getMessage("eGlmInvalidArgs", "传入参数错误。");
                    break;
                case ManagedGlmResult.eGlmUnauthorized:
                    error = xmlManager.getMessage("eGlmUnauthorized", "未授权。");
                    break;
                case ManagedGlmResult.eGlmNotInitilized:
                    error = xmlManager.getMessage("eGlmNotInitilized", "系统未初始化。");
                    break;
                case ManagedGlmResult.eGlmAlreadyInit:
                    error = xmlManager.getMessage("eGlmAlreadyInit", "重复初始化。");
                    break;
                case ManagedGlmResult.eGlmCannotConnect:
                    error = xmlManager.getMessage("eGlmCannotConnect", "无法连接服务器。");
                    break;
                case ManagedGlmResult.eGlmMaxUserCount:
                    error = xmlManager.getMessage("eGlmMaxUserCount", "授权节点数超限。");
                    break;
                case ManagedGlmResult.eGlmBufferTooSmal:
                    error = xmlManager.getMessage("eGlmBufferTooSmal", "传入缓冲区不够。");
                    break;
                case ManagedGlmResult.eGlmFileError:
                    error = xmlManager.getMessage("eGlmFileError", "文件读写错误。");
                    break;
                case ManagedGlmResult.eGlmAlreadyExist:
                    error = xmlManager.getMessage("eGlmAlreadyExist", "操作对象已经存在。");
                    break;
                case ManagedGlmResult.eGlmBorrowTooLong:
                    error = xmlManager.getMessage("eGlmBorrowTooLong", "License租借指定时间过长。");
                    break;
                // This default text is English while its neighbours are Chinese; when the XML
                // defines the id, that entry is shown instead either way.
                case ManagedGlmResult.eGlmOldVersionExist:
                    error = xmlManager.getMessage("eGlmOldVersionExist", "Have a local license with lower version and cannot activate the network license.");
                    break;
                // Request-side codes: defaults describe the activation system service failing to
                // install, lacking install privilege, failing to initialize or open, a response
                // imported twice or on another machine, and activation content that lacks the
                // requested feature.
                case ManagedGlmResult.eGlmRequestSvrFai:
                    error = xmlManager.getMessage("eGlmRequestSvrFai", "激活系统服务安装失败。");
                    break;
                case ManagedGlmResult.eGlmRequestSvrNoPrivilege:
                    error = xmlManager.getMessage("eGlmRequestSvrNoPrivilege", "激活系统服务安装权限不够。");
                    break;
                case ManagedGlmResult.eGlmRequestInitErr:
                    error = xmlManager.getMessage("eGlmRequestInitErr", "激活系统服务初始化错误。");
                    break;
                case ManagedGlmResult.eGlmRequestOpenFai:
                    error = xmlManager.getMessage("eGlmRequestOpenFai", "激活系统打开失败。");
                    break;
                case ManagedGlmResult.eGlmRequestRespUsed:
                    error = xmlManager.getMessage("eGlmRequestRespUsed", "重复导入响应信息，或者导入操作与请求时不是同一机器。");
                    break;
                case ManagedGlmResult.eGlmRequestVersionDeny:
                    error = xmlManager.getMessage("eGlmRequestVersionDeny", "激活内容不包括指定特性。");
                    break;
                // This web code for too little dongle space is separate from eGlmDongleNoSpace
                // further down, which has its own id and default.
                case ManagedGlmResult.eGlmWebDongleNoSpace:
                    error = xmlManager.getMessage("eGlmWebDongleNoSpace", "锁空间不足。");
                    break;
                // More request-side codes: internal error, license data too damaged to return,
                // returning a disabled license, and activation data meant for a different machine.
                case ManagedGlmResult.eGlmRequestIntError:
                    error = xmlManager.getMessage("eGlmRequestIntError", "激活系统内部错误。");
                    break;
                case ManagedGlmResult.eGlmRequestNotFound:
                    error = xmlManager.getMessage("eGlmRequestNotFound", "许可信息可能已被破坏，无法返回。");
                    break;
                case ManagedGlmResult.eGlmRequestRetDisabled:
                    error = xmlManager.getMessage("eGlmRequestRetDisabled", "尝试返还一个已经禁用的授权。");
                    break;
                case ManagedGlmResult.eGlmRequestDiffMachine:
                    error = xmlManager.getMessage("eGlmRequestDiffMachine", "尝试导入的激活信息与此机器不对应。");
                    break;
                // Web service codes: defaults cover empty request parameters, a missing session,
                // encryption or decryption errors, a core library fault, and license codes that do
                // not exist, cannot be activated or returned, have expired or are void.
                case ManagedGlmResult.eGlmWebParamInvalid:
                    error = xmlManager.getMessage("eGlmWebParamInvalid", "请求参数为空。");
                    break;
                case ManagedGlmResult.eGlmWebNoSession:
                    error = xmlManager.getMessage("eGlmWebNoSession", "会话不存在。");
                    break;
                case ManagedGlmResult.eGlmWebDESError:
                    error = xmlManager.getMessage("eGlmWebDESError", "加解密错误。");
                    break;
                case ManagedGlmResult.eGlmWebKrnError:
                    error = xmlManager.getMessage("eGlmWebKrnError", "核心动态库异常。");
                    break;
                case ManagedGlmResult.eGlmWebSnNotExist:
                    error = xmlManager.getMessage("eGlmWebSnNotExist", "许可码不存在。");
                    break;
                case ManagedGlmResult.eGlmWebSnCannotActivate:
                    error = xmlManager.getMessage("eGlmWebSnCannotActivate", "授权签发系统发生错误，许可码无法激活。");
                    break;
                case ManagedGlmResult.eGlmWebSnCannotReturn:
                    error = xmlManager.getMessage("eGlmWebSnCannotReturn", "授权签发系统发生错误，许可码无法返回。");
                    break;
                case ManagedGlmResult.eGlmWebSnExpired:
                    error = xmlManager.getMessage("eGlmWebSnExpired", "许可已过期。");
                    break;
                case ManagedGlmResult.eGlmWebSnBlocked:
                    error = xmlManager.getMessage("eGlmWebSnBlocked", "许可码已作废。");
                    break;
                // Matching and binding checks from the web service: license type, protected-object
                // type, node count, blacklisted machines or dongles, activation already on another
                // machine or USB device, a dongle id differing from the server record, and a
                // duplicate product combination on a dongle.
                case ManagedGlmResult.eGlmWebLicenseTypeNotMatch:
                    error = xmlManager.getMessage("eGlmWebLicenseTypeNotMatch", "许可类型不匹配。");
                    break;
                case ManagedGlmResult.eGlmWebLicenseObjNotMatch:
                    error = xmlManager.getMessage("eGlmWebLicenseObjNotMatch", "加密物类型不匹配。");
                    break;
                case ManagedGlmResult.eGlmWebLicenseNodesError:
                    error = xmlManager.getMessage("eGlmWebLicenseNodesError", "网络节点数量不匹配。");
                    break;
                case ManagedGlmResult.eGlmWebMachineInBlackList:
                    error = xmlManager.getMessage("eGlmWebMachineInBlackList", "机器指纹已进入黑名单。");
                    break;
                case ManagedGlmResult.eGlmWebSerialActInOtherMac:
                    error = xmlManager.getMessage("eGlmWebSerialActInOtherMac", "已在其他机器上激活，请首先返回。");
                    break;
                // Shares its default text with the case above, so without separate XML entries the
                // user sees the same message for both codes.
                case ManagedGlmResult.eGlmWebMachineNotMatch:
                    error = xmlManager.getMessage("eGlmWebMachineNotMatch", "已在其他机器上激活，请首先返回。");
                    break;
                case ManagedGlmResult.eGlmWebDongleInBlackList:
                    error = xmlManager.getMessage("eGlmWebDongleInBlackList", "锁ID已被列入黑名单。");
                    break;
                case ManagedGlmResult.eGlmWebActInOtherDongle:
                    error = xmlManager.getMessage("eGlmWebActInOtherDongle", "已在其他USB上激活，请首先返回。");
                    break;
                case ManagedGlmResult.eGlmWebDongleIdNotMatch:
                    error = xmlManager.getMessage("eGlmWebDongleIdNotMatch", "许可码绑定的锁ID与服务器记录不一致。");
                    break;
                case ManagedGlmResult.eGlmWebDongleProductDup:
                    error = xmlManager.getMessage("eGlmWebDongleProductDup", "产品、版本类型、版本号、语言重复，无法绑定。");
                    break;
                case ManagedGlmResult.eGlmWebInternalError:
                    error = xmlManager.getMessage("eGlmWebInternalError", "系统内部错误。");
                    break;
                // Response-side codes: defaults describe the server license service failing to
                // install, lacking privilege or failing to initialize, the distributor not being
                // created, an invalid request, a denial or configuration response, and internal
                // failures.
                case ManagedGlmResult.eGlmResponseSvrFai:
                    error = xmlManager.getMessage("eGlmResponseSvrFai", "服务器授权服务安装失败。");
                    break;
                case ManagedGlmResult.eGlmResponseSvrNoPrivilege:
                    error = xmlManager.getMessage("eGlmResponseSvrNoPrivilege", "激活系统服务安装权限不够。");
                    break;
                case ManagedGlmResult.eGlmResponseInitErr:
                    error = xmlManager.getMessage("eGlmResponseInitErr", "服务器授权检测初始化错误。");
                    break;
                case ManagedGlmResult.eGlmResponsePublisherFai:
                    error = xmlManager.getMessage("eGlmResponsePublisherFai", "授权分发器创建失败。");
                    break;
                case ManagedGlmResult.eGlmResponseReqInvalid:
                    error = xmlManager.getMessage("eGlmResponseReqInvalid", "授权请求内容错误，无响应信息生成。");
                    break;
                case ManagedGlmResult.eGlmResponseDeny:
                    // The escaped quotes put literal quote marks around the response kind inside
                    // the default text.
                    error = xmlManager.getMessage("eGlmResponseDeny", "商业逻辑拒绝，生成\"拒绝\"响应。");
                    break;
                case ManagedGlmResult.eGlmResponseConfig:
                    error = xmlManager.getMessage("eGlmResponseConfig", "客户端未配置好，生成\"配置\"响应。");
                    break;
                case ManagedGlmResult.eGlmResponseIntError:
                    error = xmlManager.getMessage("eGlmResponseIntError", "内部错误，无响应信息生成。");
                    break;
                case ManagedGlmResult.eGlmResponseLicenseFai:
                    error = xmlManager.getMessage("eGlmResponseLicenseFai", "内部错误，获取商业授权信息失败。");
                    break;
                // Dongle access codes: not found, open failed with a hint about drivers and
                // plugging in, a single-dongle open failure, a failed update and too little space.
                case ManagedGlmResult.eGlmDongleNotFound:
                    error = xmlManager.getMessage("eGlmDongleNotFound", "没有找到锁。");
                    break;
                case ManagedGlmResult.eGlmDongleOpenFailed:
                    error = xmlManager.getMessage("eGlmDongleOpenFailed", "锁打开失败，请确认已经安装锁驱动并已经将锁插在本机。");
                    break;
                case ManagedGlmResult.eGlmSingleDongleOpenFailed:
                    error = xmlManager.getMessage("eGlmSingleDongleOpenFailed", "锁打开失败。");
                    break;
                case ManagedGlmResult.eGlmDongleUpdateFailed:
                    error = xmlManager.getMessage("eGlmDongleUpdateFailed", "锁升级失败。");
                    break;
                case ManagedGlmResult.eGlmDongleNoSpace:
                    error = xmlManager.getMessage("eGlmDongleNoSpace", "锁空间不够。");
                    break;
                // Defaults here cover network communication failure, no matching license or an
                // expiry date beyond the limit, and a damaged license.
                case ManagedGlmResult.eGlmWebCommunicationFailed:
                    error = xmlManager.getMessage("eGlmWebCommunicationFailed", "网络通讯失败。");
                    break;
                case ManagedGlmResult.eGlmRequestNoMatchingSn:
                    error = xmlManager.getMessage("eGlmRequestNoMatchingSn", "找不到符合条件的许可，或者指定的过期日超出限制。");
                    break;
                case ManagedGlmResult.eGlmRequestNeedRepair:
                    error = xmlManager.getMessage("eGlmRequestNeedRepair", "此许可被破坏。");
                    break;
                // Product and license-code status from the web service: target version or sale
                // item missing, already the new version, and a code that was reset, returned or
                // never activated.
                case ManagedGlmResult.eGlmWebProductNotExist:
                    error = xmlManager.getMessage("eGlmWebProductNotExist", "目标版本号不存在。");
                    break;
                case ManagedGlmResult.eGlmWebProductNotSaleable:
                    error = xmlManager.getMessage("eGlmWebProductNotSaleable", "销售商品不存在。");
                    break;
                case ManagedGlmResult.eGlmWebAlreadyNewVersion:
                    error = xmlManager.getMessage("eGlmWebAlreadyNewVersion", "已是新版本。");
                    break;
                case ManagedGlmResult.eGlmWebSerialRested:
                    error = xmlManager.getMessage("eGlmWebSerialRested", "许可码已重置。");
                    break;
                case ManagedGlmResult.eGlmWebSerialReturned:
                    error = xmlManager.getMessage("eGlmWebSerialReturned", "许可码已返回。");
                    break;
                case ManagedGlmResult.eGlmWebSerialNoActivated:
                    error = xmlManager.getMessage("eGlmWebSerialNoActivated", "许可码非激活。");
                    break;
                // The default says a standalone or borrowed license is already on this machine, so
                // no network server is needed unless that license is returned first.
                case ManagedGlmResult.eGlmStandaloneExist:
                    error = xmlManager.getMessage("eGlmStandaloneExist", "本机有单机版的授权，或者租借来的授权，此时不需要连接网络服务器，如果确定需要请先返回单机授权。");
                    break;
                case ManagedGlmResult.eGlmWebDetachOriginalFirst:
                    error = xmlManager.getMessage("eGlmWebDetachOriginalFirst", "请先解绑原许可。");
                    break;
                // Dongle file and update-package codes: empty data file, initialization or license
                // read failure, wrong password, missing key file, package encryption and SHA-256
                // calculation or check failures, and two device-specific field and id-length
                // checks.
                case ManagedGlmResult.eGlmDongleEmptyFile:
                    error = xmlManager.getMessage("eGlmDongleEmptyFile", "数据文件为空。");
                    break;
                case ManagedGlmResult.eGlmDongleInitFaild:
                    error = xmlManager.getMessage("eGlmDongleInitFaild", "锁初始化失败。");
                    break;
                case ManagedGlmResult.eGlmDongleGetLicenseFaild:
                    error = xmlManager.getMessage("eGlmDongleGetLicenseFaild", "读取锁内授权信息失败。");
                    break;
                case ManagedGlmResult.eGlmDonglePasswdWrong:
                    error = xmlManager.getMessage("eGlmDonglePasswdWrong", "打开锁密码错误。");
                    break;
                case ManagedGlmResult.eGlmDongleKeyFileNotFound:
                    error = xmlManager.getMessage("eGlmDongleKeyFileNotFound", "密钥文件未找到。");
                    break;
                case ManagedGlmResult.eGlmDongleUpPkgEncryptFailed:
                    error = xmlManager.getMessage("eGlmDongleUpPkgEncryptFailed", "加密升级包失败。");
                    break;
                case ManagedGlmResult.eGlmDongleUpPkgCalSha256Failed:
                    error = xmlManager.getMessage("eGlmDongleUpPkgCalSha256Failed", "升级包计算sha256失败。");
                    break;
                case ManagedGlmResult.eGlmDongleUpPkgSha256CheckFailed:
                    error = xmlManager.getMessage("eGlmDongleUpPkgSha256CheckFailed", "升级包sha256校验失败。");
                    break;
                case ManagedGlmResult.eGlmDongleVerifyWordsWrong:
                    error = xmlManager.getMessage("eGlmDongleVerifyWordsWrong", "浩辰标准锁字段校验失败。");
                    break;
                case ManagedGlmResult.eGlmDongleMowayIDLenthWrong:
                    error = xmlManager.getMessage("eGlmDongleMowayIDLenthWrong", "魔锐锁制作升级包的锁id长度错误。");
                    break;
                default:
                    // For a code with no case, the id is ERROR-[name] and the same string serves
                    // as the default, so an unlisted member X shows ERROR-[X] unless the XML
                    // defines that id; a value with no named member interpolates as its number.
                    var tipTitle = $"ERROR-[{result}]";
                    error = xmlManager.getMessage(tipTitle, tipTitle);

                    break;
            }

            return error;
        }

        /// <summary>
        /// Replaces only the first occurrence and returns the text unchanged when search is absent;
        /// for text a %s b %s and replace x, pos is 2 and the result is a x b %s.
        /// </summary>
        private string replaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        /// <summary>
        /// Builds the unauthorized-activation message. Placeholders are filled left to right in a
        /// fixed order, so a localized template must keep that order: language then product when
        /// version is empty, otherwise language, version, product. Each search restarts at the
        /// front, so a value that itself contains %s would receive the next substitution.
        /// </summary>
        public string TransformUnauthorizedTips(string product, string language, string version)
        {
            string tips = "";
            // An empty or null version selects the two-placeholder template; language en and
            // product P turn the default into one reading [en] [P].
            if (string.IsNullOrEmpty(version))
            {
                tips = xmlManager.getMessage("IDC_eGlmUnauthorized_NO_Versions", "激活 [%s] [%s]版本失败，指定产品或语言的许可不存在。");
                tips = replaceFirst(tips, "%s", language);
                tips = replaceFirst(tips, "%s", product);
                return tips;
            }
            
            // Language en, version 2 and product P give [en] [2] [P] in the default text; a
            // template with fewer placeholders just drops the remaining values, because
            // replaceFirst leaves text without %s unchanged.
            tips = xmlManager.getMessage("IDC_eGlmUnauthorized", "激活 [%s] [%s] [%s]版本失败，指定产品、语言或者子版本的许可不存在。");
            tips = replaceFirst(tips, "%s", language);
            tips = replaceFirst(tips, "%s", version);
            tips = replaceFirst(tips, "%s", product);
            return tips;
        }
    }
}
