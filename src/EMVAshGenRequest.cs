/*
 * JSON body that iCredit.EMVAshGen posts, carrying the token Guid, input and global objects, and a
 * createToken flag.
 */
using EmvInterface.EMVWeb;
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class EMVAshGenRequest
    {
        [DataMember]
        public System.Guid CreditboxToken { get; set; }

        [DataMember]
        public clsInput input { get; set; }

        [DataMember]
        public clsGlobal global { get; set; }

        [DataMember]
        public bool createToken { get; set; }
    }
}
