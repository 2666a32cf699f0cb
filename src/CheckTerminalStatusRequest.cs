using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the chcek terminal status method.
    /// </summary>
    [DataContract]
    class CheckTerminalStatusRequest
    {
        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember(Order = 1)]
        public string creditboxToken { get; set; }
    }
}
