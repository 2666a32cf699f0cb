using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a responser to a request for the check terminal status method.
    /// </summary>
    [DataContract]
    class TerminalStatusDTO
    {
        /// <summary>
        /// Gets or sets the terminal name.
        /// </summary>
        [DataMember]
        public string TerminalName { get; set; }

        /// <summary>
        /// Gets or sets the terminal number.
        /// </summary>
        [DataMember]
        public string TerminalNum { get; set; }

        /// <summary>
        /// Gets or sets the terminal status.
        /// </summary>
        [DataMember]
        public string TerminalStatus { get; set; }

        /// <summary>
        /// Gets or sets the terminal end date.
        /// </summary>
        [DataMember]
        public string TerminalEndDate { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the Isracard code.
        /// </summary>
        [DataMember]
        public string IsracardSapak { get; set; }

        /// <summary>
        /// Gets or sets the Isracard phone number.
        /// </summary>
        [DataMember]
        public string IsracardTel { get; set; }

        /// <summary>
        /// Gets or sets the CAL code.
        /// </summary>
        [DataMember]
        public string CalSapak { get; set; }

        /// <summary>
        /// Gets or sets the cAL phone number.
        /// </summary>
        [DataMember]
        public string CalTel { get; set; }

        /// <summary>
        /// Gets or sets the Diners code.
        /// </summary>
        [DataMember]
        public string DinersSapak { get; set; }

        /// <summary>
        /// Gets or sets the Diners phone number.
        /// </summary>
        [DataMember]
        public string DinersTel { get; set; }

        /// <summary>
        /// Gets or sets the Amex code.
        /// </summary>
        [DataMember]
        public string AmexSapak { get; set; }

        /// <summary>
        /// Gets or sets the Amex phone number.
        /// </summary>
        [DataMember]
        public string AmexTel { get; set; }

        /// <summary>
        /// Gets or sets the Leumi code.
        /// </summary>
        [DataMember]
        public string LeumiSapak { get; set; }

        /// <summary>
        /// Gets or sets the Leumi phone number.
        /// </summary>
        [DataMember]
        public string LeumiTel { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the casablanca version.
        /// </summary>
        [DataMember]
        public int CasablancaVersion { get; set; }

        /// <summary>
        /// Gets or sets the credit terms.
        /// </summary>
        [DataMember]
        public string CreditTerms { get; set; }

        /// <summary>
        /// Gets or sets the currencies.
        /// </summary>
        [DataMember]
        public string Currencies { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        [DataMember]
        public int Type { get; internal set; }

    }

}
