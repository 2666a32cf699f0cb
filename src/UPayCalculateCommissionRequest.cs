using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for UPAY commission calculation.
    /// </summary>
    [DataContract]
    class UPayCalculateCommissionRequest
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Upay amount.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the number of payments.
        /// </summary>
        [DataMember]
        public int NumOfPayments { get; set; }

        /// <summary>
        /// Gets or sets the Upay username.
        /// </summary>
        [DataMember]
        public string UPayUsername { get; set; }

        /// <summary>
        /// Gets or sets the Upay password.
        /// </summary>
        [DataMember]
        public string UPayPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the commission is on the business.
        /// </summary>
        [DataMember]
        public bool UPayCommissionOnBusiness { get; set; }

        #endregion

    }
}
