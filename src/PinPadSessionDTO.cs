using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a DTO for the pinpad communication method.
    /// </summary>
    [DataContract]
    class PinPadSessionDTO
    {
        /// <summary>
        /// Gets or sets the pin pad ID (physical identification).
        /// </summary>
        [DataMember]
        public Guid PinpadId { get; set; }

        /// <summary>
        /// Gets or sets the terminal ID.
        /// </summary>
        [DataMember]
        public Guid TerminalId { get; set; }

        /// <summary>
        /// Gets or sets the session id.
        /// </summary>
        [DataMember]
        public Guid SessionId { get; set; }

        /// <summary>
        /// Gets or sets the pin pad description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the pin pad status - PinPadConnectionStatus enum value.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

    }
}
