using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a token request.
    /// </summary>
    [DataContract]
    class TokenRequest
    {
        #region Properties

        /// <summary>
        /// Gets or sets the credit box token.
        /// </summary>
        [DataMember]
        public string CreditboxToken { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        [DataMember]
        public string Token { get; set; }

        #endregion

    }
}
