using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the summary report method.
    /// </summary>
    [DataContract]
    class ReportRequestDTO
    {
        /// <summary>
        /// Gets or sets the Creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }
    }
}
