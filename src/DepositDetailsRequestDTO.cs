using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the deposit details funtion.
    /// </summary>
    [DataContract]
    class DepositDetailsRequestDTO
    {
        /// <summary>
        /// Gets or sets the ID of the deposit to pull the details of.
        /// </summary>
        [DataMember]
        public Guid DepositId { get; set; }
    }
}
