using System;
using System.Runtime.Serialization;
using EmvInterface.EMVWeb;

namespace EMVClient
{
    /// <summary>
    /// Represents a request to the EMVAshEnd method.
    /// </summary>
    [DataContract]
    class EMVAshEndRequest
    {
        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }

        /// <summary>
        /// Gets or sets the clsInput object.
        /// </summary>
        [DataMember]
        public clsInput input { get; set; }

        /// <summary>
        /// Gets or sets the clsPinPad object.
        /// </summary>
        [DataMember]
        public clsPinPad pinpad { get; set; }

        /// <summary>
        /// Gets or sets the clsGlobal object.
        /// </summary>
        [DataMember]
        public clsGlobal global { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to create a token for the transaction.
        /// </summary>
        [DataMember]
        public bool createToken { get; set; }
    }

    /// <summary>
    /// Represents a request to the EMVAshAuth method.
    /// </summary>
    [DataContract]
    class EMVAshAuthRequest
    {
        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }

        /// <summary>
        /// Gets or sets the clsInput object.
        /// </summary>
        [DataMember]
        public clsInput input { get; set; }

        /// <summary>
        /// Gets or sets the clsPinPad object.
        /// </summary>
        [DataMember]
        public clsPinPad pinpad { get; set; }

        /// <summary>
        /// Gets or sets the clsGlobal object.
        /// </summary>
        [DataMember]
        public clsGlobal global { get; set; }
    }

    /// <summary>
    /// Represents a response to a EMVAshAuth method request.
    /// </summary>
    [DataContract]
    class EMVAshAuthResponse
    {
        /// <summary>
        /// Gets or sets the clsPinPad object.
        /// </summary>
        [DataMember]
        public clsPinPad pinpad { get; set; }

        /// <summary>
        /// Gets or sets the clsGlobal object.
        /// </summary>
        [DataMember]
        public clsGlobal global { get; set; }

        /// <summary>
        /// Gets or sets the transaction result.
        /// </summary>
        [DataMember]
        public int res { get; set; }
    }

    /// <summary>
    /// Represents a request to the EMVAshStart method.
    /// </summary>
    [DataContract]
    class EMVAshStartRequest
    {
        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember]
        public Guid CreditboxToken { get; set; }

        /// <summary>
        /// Gets or sets the clsInput object.
        /// </summary>
        [DataMember]
        public clsInput input { get; set; }

        /// <summary>
        /// Gets or sets the clsPinPad object.
        /// </summary>
        [DataMember]
        public clsPinPad pinpad { get; set; }

        /// <summary>
        /// Gets or sets the clsGlobal object.
        /// </summary>
        [DataMember]
        public clsGlobal global { get; set; }
    }
}
