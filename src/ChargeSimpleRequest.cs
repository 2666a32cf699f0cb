using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a request for a charge simple operation.
    /// </summary>
    [DataContract(Namespace = "https://pci.payments.example/api")]
    class ChargeSimpleRequest
    {
        #region Mandatory Fields

        /// <summary>
        /// Gets or sets the creditbox token.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public Guid CreditboxToken { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public decimal Amount { get; set; }

        #endregion

        #region Optional Fields

        /// <summary>
        /// Gets or sets the track 2 data.
        /// </summary>
        /// <remarks>The complete track 2 parameter received by Magstripe card reader.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public string Track2 { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <remarks>If the Token parameter is present, the CardNum (and all its additional paramters) are omitted.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public Guid? Token { get; set; }

        /// <summary>
        /// Gets or sets the number of the card.
        /// </summary>
        /// <remarks>15-16 digits card number.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public string CardNum { get; set; }

        /// <summary>
        /// Gets or sets the credit card expiration date.
        /// </summary>
        /// <remarks>Design: Format YYMM.</remarks>
        /// <example>1901.</example>
        [DataMember(EmitDefaultValue = false)]
        public string ExpDate_YYMM { get; set; }

        /// <summary>
        /// Gets or sets the cvv2 field code on back of credit card.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Cvv2 { get; set; }

        /// <summary>
        /// Gets or sets the holder id- the client's id who is the credit card owner.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the transaction type.
        /// </summary>
        /// <remarks>Default value: 1 = Regular.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public int? TransactionType { get; set; }

        /// <summary>
        /// Gets or sets the credit terms.
        /// </summary>
        /// <remarks>Values: (default) 1 = Regular, 8 = Credit, 2 = Payments.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public int? CreditTerms { get; set; }

        /// <summary>
        /// Gets or sets the Currency.
        /// </summary>
        /// <remarks>ILS = 1, USD = 2, EUR = 3, GBP = 4, JPY = 5, AUD = 6, CAD = 7, CHF = 8, DKK = 9, NOK = 10, SEK = 11,text{RUS} = 12, ... Complete list available on official 'Casablanca' specifications.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public int? Currency { get; set; }

        /// <summary>
        /// Gets or sets the authorization number.
        /// <remarks>Authorization number, is filled only on capture on the authorization.</remarks>
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AuthNum { get; set; }

        /// <summary>
        /// Gets or sets the first amount in case of payments.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? FirstAmount { get; set; }

        /// <summary>
        /// Gets or sets the number of payments- Number of payments in case of credit terms = 2 or 8.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? NumOfPayment { get; set; }

        /// <summary>
        /// Gets or sets the parameter j.
        /// </summary>
        /// <remarks>Values: 0, 5, 4, Complete list available on official 'Casablanca' specifications.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public int? ParamJ { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to create token in the request.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? CreateToken { get; set; }

        /// <summary>
        /// Gets or sets the unique number.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string UniqueNum { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to prevent duplicates.
        /// </summary>
        /// <remarks>Default: true.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public bool? PreventDuplicates { get; set; }

        /// <summary>
        /// Gets or sets the request reference.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string RequestReference { get; set; }

        /// <summary>
        /// Gets or sets the ravsapak number.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string RavSapakNumber { get; set; }

        /// <summary>
        /// Gets or sets the ravmutav number.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string RavMutavNumber { get; set; }

        /// <summary>
        /// Gets or sets the additional data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AddData { get; set; }

        /// <summary>
        /// Gets or sets the J5CustomerTransactionId.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid? J5CustomerTransactionId { get; set; }

        #endregion
    }
}
