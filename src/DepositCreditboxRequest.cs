using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the Deposit Creditbox method.
    /// </summary>
    [DataContract]
    class DepositCreditboxRequest
    {
        /// <summary>
        /// Gets or sets the Creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }
    }
}
