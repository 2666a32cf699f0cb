// Stand-in for the pinpad device driver: the types that carry the device state to the provider's
// EMV service inside its JSON requests and replies.

namespace EmvInterface.EMVWeb
{
    /// <summary>
    /// The transaction fields as the EMV service reads them.
    /// </summary>
    public class clsInput : EmvInterface.clsInput
    {
    }

    /// <summary>
    /// The pinpad state as the EMV service reads it.
    /// </summary>
    public class clsPinPad
    {
    }

    /// <summary>
    /// The global transaction state as the EMV service reads and answers it.
    /// </summary>
    public class clsGlobal
    {
        public clsOutput outputObj;
    }

    /// <summary>
    /// What the EMV service answers for a step.
    /// </summary>
    public class clsOutput
    {
        public clsTag ashStatusDes;
    }

    /// <summary>
    /// One tag of the service's answer.
    /// </summary>
    public class clsTag
    {
        public string valueTag;
    }
}
