/*
 * Resolves configuration for the client. GetAppSetting reads a key from the .config file that
 * belongs to the assembly holding Interface. It falls back to a built-in default when the file
 * can't be opened, the key is absent or its value is empty. The file is reopened on every call
 * with no caching, so edits take effect on the next lookup. GetPinPadType then turns a numeric
 * string, such as the PINPAD_TYPE setting, into a pinpad enum value.
 */
using System;
using System.Configuration;

namespace EMVClient
{
    static class Config
    {
        /// <summary>
        /// Returns the configured value when it is non-empty, otherwise the hard-coded default for
        /// the key, otherwise string.Empty for any key not listed in the switch; it never returns
        /// null.
        /// </summary>
        internal static string GetAppSetting(string key)
        {
            string defaultValue = string.Empty;
            Configuration config = null;
            // OpenExeConfiguration is given the path of the assembly containing Interface, so
            // settings come from that assembly's .config file rather than the host process's.
            var location = typeof(Interface).Assembly.Location;
            try
            {
                // Any failure to open the file is swallowed and leaves config null, which routes
                // every key to the defaults below.
                config = ConfigurationManager.OpenExeConfiguration(location);
            }
            catch (Exception)
            {
            }

            if (config != null)
            {
                var setting = config.AppSettings.Settings[key];
                if (setting != null)
                {
                    var value = setting.Value;
                    // An empty value counts as unset, so a blank entry in the file still yields
                    // the default; for example, PINPAD_TYPE set to empty returns "1".
                    if (!string.IsNullOrEmpty(value))
                        return value;
                }
            }

            // Service base addresses here end in a slash because iCredit appends operation names
            // directly, so an overriding value in the file needs the same trailing slash.
            switch (key)
            {
                case "WORKING_DIRECTORY":
                    defaultValue = @"C:\temp\emv";
                    break;
                case "ICREDIT_SERVICE":
                    defaultValue = @"https://pci.payments.example/api/EMVRestApiService.svc/";
                    break;
                case "QuadazaRestAPIService":
                    defaultValue = @"https://pci.payments.example/api/QuadazaRestAPIService.svc/";
                    break;
                case "RivhitiCreditRestAPIService":
                    defaultValue = @"https://portal.payments.example/api/QuadazaRestAPIService.svc/";
                    break;
                case "PCIRestAPIService":
                    defaultValue = @"https://pci.payments.example/api/iCreditRestApiService.svc/";
                    break;
                case "PINPAD_TYPE":
                    defaultValue = "1";
                    break;
                case "PINPAD_COMM_PORT":
                    defaultValue = "COM9";
                    break;
                case "PinPadRestApiService":
                    defaultValue = @"https://pci.payments.example/PinPad/PinPadRestApiService.svc/";
                    break;
            }

            return defaultValue;
        }

        /// <summary>
        /// Matches the string exactly, with no trimming or parsing. "0" to "17" each select one
        /// enum value, while "01", " 1", "18" or null fall through to the same value that "1"
        /// selects.
        /// </summary>
        internal static EmvPinpad.clsPinPad.pinpadType GetPinPadType(string pinpadType)
        {
            EmvPinpad.clsPinPad.pinpadType enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_ELITE31_3001;
            switch (pinpadType)
            {
                case "0":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_AMERICANEXP;
                    break;
                case "1":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_ELITE31_3001;
                    break;
                case "2":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX810;
                    break;
                case "3":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_ICT2500;
                    break;
                case "4":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX675;
                    break;
                case "5":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX680;
                    break;
                case "6":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX682;
                    break;
                case "7":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_MX830_USB;
                    break;
                case "8":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_MX830_COM;
                    break;
                case "9":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_MX925_USB;
                    break;
                case "10":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_MX925_WIFI;
                    break;
                case "11":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_WIIINPOS;
                    break;
                case "12":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_WIINPOS_LITE;
                    break;
                case "13":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_LITE;
                    break;
                case "14":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX820_LAN;
                    break;
                case "15":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX820_WIFI;
                    break;
                case "16":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_VX820_TCP;
                    break;
                case "17":
                    enumVal = EmvPinpad.clsPinPad.pinpadType.PINPAD_VERIFONE_MOBILE;
                    break;
            }
            return enumVal;
        }
    }
}
