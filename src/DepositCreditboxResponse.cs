using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response to a request for the Deposit Creditbox.
    /// </summary>
    [DataContract]
    class DepositCreditboxResponse
    {
        /// <summary>
        /// Gets or sets the result of the operation.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the generate Deposit ID.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }
    }
}
