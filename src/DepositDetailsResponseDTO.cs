using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a deposit details reponse DTO.
    /// </summary>
    [DataContract]
    class DepositDetailsResponseDTO
    {
        /// <summary>
        /// Gets or sets the details of the deposit.
        /// </summary>
        [DataMember]
        public string Details { get; set; }
    }
}
