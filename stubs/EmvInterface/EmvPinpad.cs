// Stand-in for the pinpad device driver: the device state that EMVClient reads.

namespace EmvPinpad
{
    /// <summary>
    /// State of the local pinpad device during one transaction.
    /// </summary>
    public class clsPinPad
    {
        /// <summary>
        /// The pin pad models that the driver can talk to.
        /// </summary>
        public enum pinpadType
        {
            PINPAD_AMERICANEXP,
            PINPAD_ELITE31_3001,
            PINPAD_VERIFONE_VX810,
            PINPAD_ICT2500,
            PINPAD_VERIFONE_VX675,
            PINPAD_VERIFONE_VX680,
            PINPAD_VERIFONE_VX682,
            PINPAD_VERIFONE_MX830_USB,
            PINPAD_VERIFONE_MX830_COM,
            PINPAD_VERIFONE_MX925_USB,
            PINPAD_VERIFONE_MX925_WIFI,
            PINPAD_WIIINPOS,
            PINPAD_WIINPOS_LITE,
            PINPAD_LITE,
            PINPAD_VERIFONE_VX820_LAN,
            PINPAD_VERIFONE_VX820_WIFI,
            PINPAD_VERIFONE_VX820_TCP,
            PINPAD_VERIFONE_MOBILE
        }

        /// <summary>
        /// Set by the device when the transaction must not go on.
        /// </summary>
        public bool bStopExamine;
    }
}
