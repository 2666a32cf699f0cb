/*
 * Response data contract that adds CustomerTransactionId to the members inherited from Response.
 */
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class WebChargePinPadResponse : Response
    {
        [DataMember]
        public System.Guid CustomerTransactionId { get; set; }
    }
}
