/*
 * Defines the plain data classes that describe the client, its system, detected devices and e-tail
 * contact to the dialog API. CClientInfo fills all of them in its constructor from a DialogAPIData
 * instance and from global singletons such as the update config, the Tormera info, the current
 * culture and device detection. The apiData's licenseManager and rsConfig must therefore be set
 * before construction. The stored reason is the caller's ciReason with extra flags OR'd in from
 * the browser, proxy and license checks.
 */
namespace Dialog_API
{
    using ManagedInterfaces;
    using System.Collections.Generic;
    using System.Globalization;
    using System;
    using BelsaTra.Utils;
    
    public class SystemInfo
    {
        public string Systemname;
        public string Systemversion;
        public string displayres;
        public string locale;
    }

    public class DeviceInfo
    {
        public string OS;
        public string Vendor;
        public string devicename;
    }

    public class CStoreID
    {
        public string Store;
        public string UserID;
    }

    public class CEtail
    {
        public string FirstName;
        public string LastName;
        public string EmailAddress;
    }

    public class CClientInfo
    {
        public int reason;
        public int view;
        public string tormera_kind;
        public List<LicenseDetailedInfo> licensedproducts; 
        public int partnerid;
        public string affiliateid;
        public string tormera_version;
        public string machine_uuid;
        public string user_uuid;
        public SystemInfo System;
        public string hash;
        public string username;
        public string language;
        public List<DeviceInfo> devices;
        public CStoreID StoreID;
        public CEtail Etail;

		public bool TraySeesClient;
		public bool NotifierAutostart;

		/// <summary>
		/// The snapshot is taken once, at construction, and nothing is refreshed afterwards, so
		/// changed configuration or devices need a new instance.
		/// </summary>
		public CClientInfo( ciReason mainReason, DialogAPIData apiData ) 
        {
            // Enum flags are stored as a plain int, and CompileReasonFlag combines the caller's
            // reason with the environment-derived flags before the cast.
            this.reason = (int)CompileReasonFlag( mainReason, apiData );
            this.view = (int)DialogAPIStatics.ActiveTormeraView;
            this.tormera_kind = apiData.tormeraKind;
            this.licensedproducts = apiData.licenseManager.getLicensesDetailedListSorted();
            this.partnerid = GenUtils.ObjectToInt(ManagedConfig.ConfigUpdate.Instance.PartnerId);
            this.affiliateid = ManagedConfig.ConfigUpdate.Instance.AffiliateId;
            this.tormera_version = IxroVex.TormeraInfo.Instance.AppVersion;
            this.machine_uuid = IxroVex.TormeraInfo.Instance.GetUUID();
            // user_uuid is filled from the anonymous login username, the same value used below as
            // the username fallback.
            this.user_uuid = apiData.rsConfig.getCommonConfig().getAnonymousLoginUsername();

            this.System = new SystemInfo();
            this.System.Systemname = Environment.OSVersion.ToString();
            
            //Determine the actual service pack number. The build object contains the SP id (e.g. 2 for SP2):
            double servicePack = GenUtils.ObjectToDouble( Environment.OSVersion.ServicePack );
            string frameworkVersion = Environment.Version.ToString();

            // For example, version 1.2, build 3, a service pack value of 2 and a 64-bit OS give
            // "1.2_build3_SP2.0_64bit_net:" followed by the runtime version; the "0.0####" format
            // always shows at least one decimal.
            this.System.Systemversion = Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor + "_build" + Environment.OSVersion.Version.Build
                + "_SP" + servicePack.ToString( "0.0####" ) + "_" + ( apiData.is64BitOS ? "64" : "32" ) + "bit_net:" + frameworkVersion;

            this.System.displayres = apiData.screenResolution;
            this.System.locale = CultureInfo.CurrentCulture.IetfLanguageTag;

            this.hash = apiData.tormeraHash;
            // The login username is preferred, and when it is null or empty the anonymous login
            // username is sent instead.
            this.username = String.IsNullOrEmpty(apiData.rsConfig.getCommonConfig().getLoginUsername()) ? apiData.rsConfig.getCommonConfig().getAnonymousLoginUsername() : apiData.rsConfig.getCommonConfig().getLoginUsername();
            this.language = IxroVex.TormeraInfo.Instance.Language;

            this.devices = new List<DeviceInfo>();

            // Each detected device is copied field by field into one DeviceInfo; with no devices
            // the list stays empty rather than null.
            foreach( var device in new DeviceDetector().GetDetectedDevices() )
            {
                var dv = new DeviceInfo();
                dv.devicename = device.name;
                dv.OS = device.os;
                dv.Vendor = device.vendor;
                devices.Add( dv );
            }
            StoreID = null;  // no storeID

            this.Etail = new CEtail();
            this.Etail.EmailAddress = apiData.rsConfig.getCommonConfig().EtailEmail;
            // The trimmed name is split at its last space: "Aa Bb Cc" has its last space at index
            // 5, giving FirstName "Aa Bb" and LastName "Cc".
            string etail_name = apiData.rsConfig.getCommonConfig().EtailName.Trim();
            int index = etail_name.LastIndexOf( ' ' );
            // If the last space is at index 1, or there is none (-1), the whole name goes to
            // LastName and FirstName is empty; for example, "A Bc" yields LastName "A Bc".
            if( index > 1 ) 
            {
                this.Etail.FirstName = etail_name.Substring( 0, index ).Trim();
                this.Etail.LastName  = etail_name.Substring( index    ).Trim();
            }
            else
            { 
                this.Etail.FirstName = "";
                this.Etail.LastName = etail_name;
            }
			this.TraySeesClient = apiData.traySeesClient;
			this.NotifierAutostart = apiData.rsConfig.getCommonConfig().getStartTormeraNotifierWithWindows();
		}//CClientInfo
        
        /// <summary>
        /// Flags are added with bitwise OR, so flags already in mainReason are kept; each of the
        /// three checks is independent and may add its flag or not.
        /// </summary>
        private ciReason CompileReasonFlag( ciReason mainReason, DialogAPIData apiData ) 
        {
            ciReason result = mainReason;
            if( !GenUtils.IsDefaultBrowserIE() ) { result |= ciReason.implausibleAffiliateID; }
            if( GenUtils.IsIEProxyEnabled() )    { result |= ciReason.proxyOnUserSystem; }
            if( apiData.licenseManager.IsLicenseContainingAbo()){ result |= ciReason.containsAbo; }
            return result;
        }
    }//class
}//namespace
