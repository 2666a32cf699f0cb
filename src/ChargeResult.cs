/*
 * Defines the JSON data contracts for a charge outcome. ChargeResult carries a status code, token
 * Guids and a nested TransactionDetails, which holds card, amount, terminal and approval fields.
 * iCredit.EMVAshGen and iCredit.EMVAshEnd fill these types by deserializing the service reply, and
 * only members marked DataMember are read or written. DataContractJsonSerializer creates the
 * objects without running their constructors, so the defaults set below apply only to instances
 * built with new.
 */
using System;

using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Members are matched to JSON keys by their exact names, so renaming a member changes the wire
    /// format.
    /// </summary>
    [DataContract]
    class TransactionDetails
    {
        /// <summary>
        /// This is a public field rather than a property, and DataMember serializes both the same
        /// way.
        /// </summary>
        [DataMember]
        public string cardholder_id;

        [DataMember]
        public int card_lable { get; set; }

        [DataMember]
        public int defrayel_company { get; set; }

        [DataMember]
        public int param_j { get; set; }

        [DataMember]
        public string extra_information { get; set; }

        [DataMember]
        public int stars_amount { get; set; }

        [DataMember]
        public int card_producer { get; set; }

        [DataMember]
        public int transaction_type { get; set; }

        [DataMember]
        public int credit_terms { get; set; }

        [DataMember]
        public int currency { get; set; }

        [DataMember]
        public int credit_code { get; set; }

        [DataMember]
        public string club_code { get; set; }

        [DataMember]
        public string approval_reason { get; set; }

        [DataMember]
        public int approval_by { get; set; }

        [DataMember]
        public string approval_num { get; set; }

        /// <summary>
        /// Amounts here are decimal, while WebChargePinPadRequest sends its amounts as double.
        /// </summary>
        [DataMember]
        public decimal first_amount { get; set; }

        [DataMember]
        public decimal non_first_amount { get; set; }

        [DataMember]
        public int num_of_payment { get; set; }

        [DataMember]
        public string file_num { get; set; }

        [DataMember]
        public int register_num { get; set; }

        [DataMember]
        public int serial_num { get; set; }

        [DataMember]
        public string card_name { get; set; }

        [DataMember]
        public int forigen_sign { get; set; }

        [DataMember]
        public string add_data { get; set; }

        [DataMember]
        public string terminal_name { get; set; }

        [DataMember]
        public string version { get; set; }

        [DataMember]
        public string solek_sapak { get; set; }

        [DataMember]
        public string terminal_num { get; set; }

        [DataMember]
        public decimal amount { get; set; }

        [DataMember]
        public string card_num { get; set; }

        [DataMember]
        public string card_due_date { get; set; }

        [DataMember]
        public string error_message { get; set; }

        [DataMember]
        public string friendly_error_message { get; set; }

        [DataMember]
        public string uniq_num { get; set; }

        [DataMember]
        public DateTime transaction_datetime { get; set; }

        [DataMember]
        public string transaction_currency { get; set; }

        [DataMember]
        public string uid { get; set; }

        [DataMember]
        public string rrn { get; set; }

        [DataMember]
        public string atc { get; set; }

        [DataMember]
        public string card_seq_number { get; set; }

        [DataMember]
        public string aid { get; set; }

        [DataMember]
        public string tsi { get; set; }

        [DataMember]
        public string arc { get; set; }

        [DataMember]
        public string tvr { get; set; }

        /// <summary>
        /// Stamps the local machine time at construction. A deserialized instance instead takes the
        /// time from the reply, or DateTime's default if the key is absent.
        /// </summary>
        public TransactionDetails()
        {
            transaction_datetime = DateTime.Now;
        }
    }

    [DataContract]
    class ChargeResult
    {
        [DataMember]
        public int status { get; set; }

        [DataMember]
        public Guid token { get; set; }

        [DataMember]
        public string intot { get; set; }

        [DataMember]
        public Guid CustomerTransactionId { get; set; }

        [DataMember]
        public TransactionDetails details { get; set; }

        /// <summary>
        /// Starts with status -998, an empty token and a non-null details object, so code working
        /// on a locally built result can read details without a null check. A deserialized result
        /// missing the status or details key instead has status 0 and details null.
        /// </summary>
        public ChargeResult()
        {
            status = -998;
            token = Guid.Empty;
            details = new TransactionDetails();
        }
    }
}
