/*
 * Abstract serializable base giving derived responses, such as the pinpad response, a shared error
 * code plus client and debug messages.
 */
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    abstract class Response
    {
        /// <summary>
        /// The zero and empty-string defaults apply when the code constructs a response;
        /// DataContractSerializer skips initializers when deserializing.
        /// </summary>
        [DataMember(Order = 1)]
        public int error_code = 0;

        [DataMember(Order = 3)]
        public string client_message = string.Empty;

        [DataMember(Order = 4)]
        public string debug_message = string.Empty;
    }
}
