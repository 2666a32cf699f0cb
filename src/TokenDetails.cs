using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents the details of a Token.
    /// </summary>
    [DataContract]
    class TokenDetails
    {
        #region Properties

        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        [DataMember]
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card due date.
        /// </summary>
        [DataMember]
        public string CardDueDate { get; set; }

        /// <summary>
        /// Gets or sets the cardholder name.
        /// </summary>
        [DataMember]
        public string CardholderName { get; set; }

        /// <summary>
        /// Gets or sets the cardholder ID.
        /// </summary>
        [DataMember]
        public string CardholderId { get; set; }

        /// <summary>
        /// Gets or sets the card producer.
        /// </summary>
        /// <remarks>ISRACARD = 0, VISA = 1, DINERS = 2, AMEX = 3, LEUMI_CARD = 4, JBC = 5, MASTERCARD = 8.</remarks>
        [DataMember]
        public int CardProducer { get; set; }

        #endregion

    }
}
