using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response to an authentincation (sign-in) operation request.
    /// </summary>
    [DataContract]
    class AuthenticateUserResponseDTO
    {
        #region Properties

        /// <summary>
        /// Gets or sets the creditboxes collection.
        /// </summary>
        [DataMember]
        public string Creditboxes { get; set; }

        #endregion

    }
}
