using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response to a request for the summary report method.
    /// </summary>
    [DataContract]
    class ReportResponseDTO
    {
        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        [DataMember]
        public string Report { get; set; }
    }
}
