using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response for a terminal data request.
    /// </summary>
    [DataContract]
    class TerminalDetailsResponseDTO
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the terminal has the tokenization option.
        /// </summary>
        [DataMember]
        public bool HasTokenization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the UPAY commission is on the business.
        /// </summary>
        [DataMember]
        public bool UPayCommissionOnBusiness { get; set; }

        /// <summary>
        /// Gets or sets the UPAY password.
        /// </summary>
        [DataMember]
        public string UPayPassword { get; set; }

        /// <summary>
        /// Gets or sets the UPAY username.
        /// </summary>
        [DataMember]
        public string UPayUsername { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the terminal is an UPAY terminal.
        /// </summary>
        [DataMember]
        public bool IsUpay { get; set; }

        /// <summary>
        /// Gets or sets the terminal status - 0 for error and 1 for success.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        #endregion

    }
}
