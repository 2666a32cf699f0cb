using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response for the pinpad communication method.
    /// </summary>
    [DataContract]
    class GetCreditboxPinPadResponse : Response
    {
        /// <summary>
        /// Gets or sets the pinpad sessions data.
        /// </summary>
        [DataMember]
        public List<PinPadSessionDTO> data { get; set; }

        public GetCreditboxPinPadResponse()
           : base()
        {
            // DataContractSerializer skips constructors when deserializing, so data starts empty
            // only for objects built in code; a received response lacking data leaves it null.
            this.data = new List<PinPadSessionDTO>();
        }
    }
}
