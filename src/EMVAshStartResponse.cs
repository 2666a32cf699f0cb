/*
 * JSON reply that iCredit.EMVAshStart deserializes, holding pinpad and global objects and an
 * integer res.
 */
using EmvInterface.EMVWeb;
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class EMVAshStartResponse
    {
        [DataMember]
        public clsPinPad pinpad { get; set; }

        [DataMember]
        public clsGlobal global { get; set; }

        [DataMember]
        public int res { get; set; }
    }
}
