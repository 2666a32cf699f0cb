/*
 * JSON data contract for a pinpad charge request, carrying a token, an amount and optional charge
 * terms.
 */
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class WebChargePinPadRequest
    {
        /// <summary>
        /// IsRequired makes deserialization throw when this key or Amount is missing from the JSON.
        /// </summary>
        [DataMember(IsRequired = true)]
        public System.Guid CreditboxToken { get; set; }

        [DataMember(IsRequired = true)]
        public double Amount { get; set; }

        /// <summary>
        /// With EmitDefaultValue false, a null here or on any nullable member below is left out of
        /// the JSON instead of being written as null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? TransactionType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? CreditTerms { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? Currency { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string AuthNum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? FirstAmount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? NumOfPayment { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? ParamJ { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string UniqueNum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool? CreateToken { get; set; }

        /// <summary>
        /// SessionId and EventId are always written, even when left at their default.
        /// </summary>
        [DataMember]
        public System.Guid SessionId { get; set; }

        [DataMember]
        public System.Guid EventId { get; set; }
    }
}
