using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the pinpad communication method.
    /// </summary>
    [DataContract]
    class GetCreditboxPinPadRequest
    {
        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }
    }
}
