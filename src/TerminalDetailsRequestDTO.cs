using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a terminal details request.
    /// </summary>
    [DataContract]
    class TerminalDetailsRequestDTO
    {
        #region Properties

        /// <summary>
        /// Gets or sets the credit box token.
        /// </summary>
        [DataMember]
        public string CreditboxToken { get; set; }

        #endregion

    }

}
