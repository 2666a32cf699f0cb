using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a response to an UPAY commission calculation.
    /// </summary>
    [DataContract]
    class UPayCalculateCommissionResponse
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Upay commission.
        /// </summary>
        [DataMember]
        public decimal Commission { get; set; }

        /// <summary>
        /// Gets or sets the reponse status.
        /// </summary>
        [DataMember]
        public int Status { get; set; }        

        #endregion

    }
}
