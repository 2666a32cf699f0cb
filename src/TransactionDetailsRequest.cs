using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for a transaction details operation.
    /// </summary>
    [DataContract(Namespace = "https://pci.payments.example/api")]
    class TransactionDetailsRequest
    {
        /// <summary>
        /// Gets or sets the Customer transaction id.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid CustomerTransactionId { get; set; }
    }
}
