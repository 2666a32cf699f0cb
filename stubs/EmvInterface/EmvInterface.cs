// Stand-in for the pinpad device driver: there is no card device here, so the card presented is
// told from outside, by the environment variables PINPAD_CARD_NUMBER and PINPAD_ENTRY_MODE (a chip
// card when they are unset), and the device counts as initialised while the files that
// Interface.Init writes are in the working directory.

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EmvPinpad;

namespace EmvInterface
{
    /// <summary>
    /// The transaction fields sent to the device and, through EMVWeb.clsInput, to the service.
    /// </summary>
    public class clsInput
    {
        public string creditTerms;
        public string tranType;
        public string amount;
        public string id;
        public string clientInputPan;
        public string parameterJ;
        public string addendum1;
        public string mti;
        public string authorizationNo;
        public string authorizationCodeManpik;
        public string firstPayment;
        public string notFirstPayment;
        public string noPayments;
        public string currency;
        public string panEntryMode;
    }

    /// <summary>
    /// The device's global transaction state.
    /// </summary>
    public class clsGlobal
    {
    }

    /// <summary>
    /// The device's file locations.
    /// </summary>
    public class clsPath
    {
        public string workingDirectory;
    }

    /// <summary>
    /// Drives the pinpad through the steps of a transaction.
    /// </summary>
    public class clsRequestTreatment
    {
        /// <summary>
        /// The device files, joined to the working directory as Interface.Init writes them.
        /// </summary>
        private static readonly string[] deviceFiles = { @"\Config.xml", @"\BinTable.xml", @"\CAKey.xml" };

        public clsPinPad.pinpadType pinpadDriverType;

        public string serialCommPort;

        public clsPath path = new clsPath();

        /// <summary>
        /// Loads the device configuration; true when the working directory holds it.
        /// </summary>
        public bool PinPadDeviceInitialize(string workingDirectory, string port)
        {
            return IsInitialised(workingDirectory);
        }

        /// <summary>
        /// Downloads the device version; true when the working directory holds its configuration.
        /// </summary>
        public bool PinPadDownload(string workingDirectory, string port)
        {
            return IsInitialised(workingDirectory);
        }

        /// <summary>
        /// Reads the card presented to the device, or sets bStopExamine when the device was never
        /// initialised.
        /// </summary>
        public void PinPadStart(ref clsInput input, ref clsPinPad pinpad)
        {
            pinpad.bStopExamine = !IsInitialised(path.workingDirectory);
            input.clientInputPan = Environment.GetEnvironmentVariable("PINPAD_CARD_NUMBER") ?? "4580458045804580";
            input.panEntryMode = Environment.GetEnvironmentVariable("PINPAD_ENTRY_MODE") ?? "05";
        }

        /// <summary>
        /// Takes the cardholder's verification on the device; 777 lets the transaction go on.
        /// </summary>
        public int PinPadAuth(clsInput input, ref clsPinPad pinpad)
        {
            return 777;
        }

        /// <summary>
        /// Ends the card's part of the transaction; 777 lets the transaction be completed.
        /// </summary>
        public int PinPadEnd(clsInput input, ref clsPinPad pinpad)
        {
            return 777;
        }

        /// <summary>
        /// Ends the device session at once.
        /// </summary>
        public void ForceStop(clsInput input, clsPinPad pinpad, ref clsGlobal global, bool stopExamine)
        {
        }

        /// <summary>
        /// Ends the device session, telling the device whether the transaction was approved.
        /// </summary>
        public void PinPadFinishTransaction(clsInput input, clsPinPad pinpad, bool approved)
        {
        }

        /// <summary>
        /// Copies every public field and property of source to the one of target with the same
        /// name, where its type fits, and returns target.
        /// </summary>
        public object CopyObjTo(object target, object source)
        {
            foreach (MemberInfo to in target.GetType().GetMembers())
            {
                MemberInfo from = source.GetType().GetMember(to.Name).FirstOrDefault();
                Type toType = MemberType(to);
                Type fromType = from == null ? null : MemberType(from);
                if (toType == null || fromType == null || !toType.IsAssignableFrom(fromType))
                    continue;

                object value = from is FieldInfo sourceField ? sourceField.GetValue(source) : ((PropertyInfo)from).GetValue(source);
                if (to is FieldInfo targetField)
                    targetField.SetValue(target, value);
                else if (((PropertyInfo)to).CanWrite)
                    ((PropertyInfo)to).SetValue(target, value);
            }

            return target;
        }

        /// <summary>
        /// The type of a field or property; null for any other member.
        /// </summary>
        private static Type MemberType(MemberInfo member)
        {
            return member is FieldInfo field ? field.FieldType : (member as PropertyInfo)?.PropertyType;
        }

        /// <summary>
        /// True when all the device files are in the working directory.
        /// </summary>
        private static bool IsInitialised(string workingDirectory)
        {
            return deviceFiles.All(file => File.Exists(workingDirectory + file));
        }
    }
}
