using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for the authentincation (sign-in) operation.
    /// </summary>
    [DataContract]
    class AuthenticateUserRequestDTO
    {
        #region Properties

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        #endregion

    }
}
