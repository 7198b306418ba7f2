/*
 * Plain data shapes that carry license, feature, user, dongle and plugin details in and out of the
 * calls made through Wrapper, holding only public fields or auto-properties with no logic of their
 * own. Each collection type subclasses List<T> and offers a presizing constructor plus a default
 * one. GLicenseInfo nests DedInfoArray and FeatureInfoArray, ManagedDongleLicenseDef nests
 * ManagedDongleProductArray, and ManagedProductData pairs one ManagedLicenseInfo with one
 * ManagedPluginInfo. Reference fields without an initializer start out null, so readers must check
 * before use.
 */
using System;
using System.Collections.Generic;

namespace CppBridge
{
    public class ManagedDongleProductDef
    {
        public string product;
        public string edition;
        public string language;
        /// <summary>
        /// Both bounds are ushort, so each lies in 0 to 65535; nothing here requires startVersion
        /// to be at most endVersion.
        /// </summary>
        public ushort startVersion;
        public ushort endVersion;
        public ushort variant;
    }

    public class ManagedDongleProductArray : List<ManagedDongleProductDef>
    {
        /// <summary>
        /// Capacity only reserves room and adds no items, so Count stays 0; a negative value makes
        /// List&lt;T&gt; throw ArgumentOutOfRangeException.
        /// </summary>
        public ManagedDongleProductArray(int capacity) : base(capacity)
        {
        }

        public ManagedDongleProductArray()
        {
        }
    }

    public class ManagedDongleLicenseDef
    {
        public string licenseserial;
        /// <summary>
        /// Has no initializer, so it stays null until a caller or a filling call assigns a list.
        /// </summary>
        public ManagedDongleProductArray products;
    }

    public class ManagedDongleLicenseArray : List<ManagedDongleLicenseDef>
    {
        public ManagedDongleLicenseArray(int capacity) : base(capacity)
        {
        }

        public ManagedDongleLicenseArray()
        {
        }
    }

    public class ManagedLicenseInfo
    {
        public ManagedLicenseType licenseType;
        public string productName;
        public string productEdition;
        public string productLanguage;
        public string featureName;
        public string version;
        public string serverAddress;
        public string serial;
        public string username;
        public string dongleid;
        public string expirateDate;
        public bool isTrial;
        /// <summary>
        /// Raw pointer that defaults to IntPtr.Zero; nothing in this class allocates or releases
        /// what it points at.
        /// </summary>
        public IntPtr pDongleData;
        public int daysRemain;
        public int timeoutNetWork;
        public int nNoStart;
    }

    public class DedInfoArray : List<DeductionInfo>
    {
        public DedInfoArray(int capacity) : base(capacity)
        {
        }

        public DedInfoArray()
        {
        }
    }

    public class FeatureInfoArray : List<FeatureInfo>
    {
        public FeatureInfoArray(int capacity) : base(capacity)
        {
        }

        public FeatureInfoArray()
        {
        }
    }

    public class LicenseInfoArray : List<GLicenseInfo>
    {
        public LicenseInfoArray(int capacity) : base(capacity)
        {
        }

        public LicenseInfoArray()
        {
        }
    }

    public class UserInfoArray : List<UserInfo>
    {
        public UserInfoArray(int capacity) : base(capacity)
        {
        }

        public UserInfoArray()
        {
        }
    }

    public class ManagedDongleInfo
    {
        public ManagedDeviceType deviceType;
        public ushort type;
        /// <summary>
        /// Starts as an empty string rather than null, unlike the string fields of the other
        /// classes here.
        /// </summary>
        public string szId = "";
        public string szUser = "";
    }

    public class DeductionInfo
    {
        public string dedFulfillmentId { get; set; }

        public string userSystemName { get; set; }

        public string expirateDate { get; set; }
    }

    public class FeatureInfo
    {
        public int nVersion { get; set; }

        public string strProduct { get; set; }

        public string strEdition { get; set; }

        public string strLanguages { get; set; }

        public string strFeatureName { get; set; }
    }

    public class GLicenseInfo
    {
        public string fulfillmentId { get; set; }

        public string entitlementId { get; set; }

        public string productId { get; set; }

        public string expirateDate { get; set; }

        public string fulfillmentType { get; set; }

        public int trustFlags { get; set; }

        public bool isDisabled { get; set; }

        public bool isTrial { get; set; }

        public bool isFromServer { get; set; }

        public string serverName { get; set; }

        /// <summary>
        /// These three counts are set on their own; nothing in this class keeps them equal to
        /// deductions.Count or to each other.
        /// </summary>
        public int countHybrid { get; set; }

        public int countDeduction { get; set; }

        public int countValidDed { get; set; }

        public DedInfoArray deductions { get; set; }

        public FeatureInfoArray features { get; set; }
    }

    public class UserInfo
    {
        public string strName { get; set; }

        public string strNode { get; set; }

        public string strDisplay { get; set; }

        public int nNumber { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        public DateTime time { get; set; }
    }

    public class ManagedPluginInfo
    {
        public string productName;
        public string productLanguage;
        public string productEdition;
        public string productVersion;
        /// <summary>
        /// The only flag in these classes with a true default, so a new ManagedPluginInfo has
        /// prompts on unless a caller clears it.
        /// </summary>
        public bool showPrompts = true;
    }

    public class ManagedProductData
    {
        public ManagedLicenseInfo licenseInfo;
        public ManagedPluginInfo pluginInfo;
    }

    public class ManagedProductDataArray : List<ManagedProductData>
    {
        public ManagedProductDataArray(int capacity) : base(capacity)
        {
        }

        public ManagedProductDataArray()
        {
        }
    }
}
