using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents a propriate EMV charge operation result.
    /// </summary>
    [DataContract(Namespace = "https://pci.payments.example/api")]
    class ChargeResultEMV
    {
        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <remarks>0 = Success, 1 = Failure</remarks>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the customer transaction id.
        /// </summary>
        [DataMember]
        public Guid CustomerTransactionId { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        [DataMember]
        public Guid Token { get; set; }

        /// <summary>
        /// Gets or sets the credit card number.
        /// </summary>
        [DataMember]
        public string CardNum { get; set; }

        /// <summary>
        /// Gets or sets the J parameter.
        /// </summary>
        [DataMember]
        public int ParamJ { get; set; }

        /// <summary>
        /// Gets or sets the amount of cochav points (miles)
        /// </summary>
        [DataMember]
        public int CochavAmount { get; set; }

        /// <summary>
        /// Gets or sets the first amount.
        /// </summary>
        [DataMember]
        public decimal FirstAmount { get; set; }

        /// <summary>
        /// Gets or sets the non-first amount.
        /// </summary>
        [DataMember]
        public decimal NonFirstAmount { get; set; }

        /// <summary>
        /// Gets or sets the credit terms. MAX = 8. PAYMENTS = 2. REGULAR = 1
        /// </summary>
        [DataMember]
        public int CreditTerms { get; set; }

        /// <summary>
        /// Gets or sets the number of payments. Only when the Credit terms are MAX OR PAYMENTS.
        /// </summary>
        [DataMember]
        public int NumOfPayment { get; set; }

        /// <summary>
        /// Gets or sets the currency of the transaction.
        /// </summary>
        [DataMember]
        public int Currency { get; set; }

        /// <summary>
        /// Gets or sets the request additional data. This is utilized only for data copy for the lower layers.
        /// Maximum 50 Hebrew chars.
        /// </summary>
        [DataMember]
        public string AddData { get; set; }

        /// <summary>
        /// Gets or sets the transaction type.
        /// SPECIAL = 9, NO_PAYMENTS = 1, IMMEDIATE_CHARGE = 5, DEFFERD_CHARGE = 6 (Relevant only for amex card type- else = NO_PAYMENTS)
        /// </summary>
        [DataMember]
        public int TransactionType { get; set; }

        /// <summary>
        /// Gets or sets the club code. Possible are:
        /// Y - Yes, IsracardMember, N - No, IsracardMember, 0 - ISRACARD_CHAVERA, 1 - ISRACARD_LEOMI, 2 - AMEX_KEFEL, 3 -AMEX_BUSINESS_CLUB, 4 - AMEX_FAMILY_BONUS, 5 - AMEX_ELAL_ISRAEL_CLUB
        /// </summary>
        [DataMember]
        public string ClubCode { get; set; }

        /// <summary>
        /// Gets or sets the authorization number.
        /// </summary>
        [DataMember]
        public string AuthNum { get; set; }

        /// <summary>
        /// Gets or sets the charge result coede. Possible are: Success = 0, Error = 1
        /// </summary>
        [DataMember]
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the card label. Possible are: ISRACARD = 0, VISA = 1, DINERS = 2, AMEX = 3, LEUMI_CARD = 4, JBC = 5, MASTERCARD = 8
        /// </summary>
        [DataMember]
        public int CardLabel { get; set; }

        /// <summary>
        /// Gets or sets the defrayel company. Possible are: ISRACARD = 1, CAL = 2, LEUMI = 3, DINERS = 4, AMEX = 5
        /// </summary>
        [DataMember]
        public int DefrayelCompany { get; set; }

        /// <summary>
        /// Gets or sets the extra information.
        /// </summary>
        [DataMember]
        public string ExtraInformation { get; set; }

        /// <summary>
        /// Gets or sets the card producer. Possible are: ISRACARD = 0, VISA = 1, DINERS = 2, AMEX = 3, LEUMI_CARD = 4, JBC = 5, MASTERCARD = 8
        /// </summary>
        [DataMember]
        public int CardProducer { get; set; }

        /// <summary>
        /// Gets or sets the approval reason. Possible are: APPROVED_NO_SPECIAL_TERMS = "000", APPROVED_EFOD = "001" (defrayel company may attain special terms), APPROVED_01 = 01 (any number other than 000)
        /// </summary>
        [DataMember]
        public string ApprovalReason { get; set; }

        /// <summary>
        /// Gets or sets an entity that checks the credit card approval. Possible are: LOCAL_CHECK = 0, BANK = 1
        /// </summary>
        [DataMember]
        public int ApprovalBy { get; set; }

        /// <summary>
        /// Gets or sets the charge file number. If there is no file, returns 0.
        /// </summary>
        [DataMember]
        public string FileNum { get; set; }

        /// <summary>
        /// Gets or sets the register number. Corresponds to the terminal number to which the charge belongs.
        /// </summary>
        [DataMember]
        public int RegisterNum { get; set; }

        /// <summary>
        /// Gets or sets the position number in the charges set file - SHOVAR-KOVETZ.
        /// </summary>
        [DataMember]
        public int SerialNum { get; set; }

        /// <summary>
        /// Gets or sets the card label name.
        /// </summary>
        [DataMember]
        public string CardName { get; set; }

        /// <summary>
        /// Gets or sets the foreign card sign. Possible are: NON_FOREIGN_CARD = 0, FOREIGN_CARD = 1
        /// </summary>
        [DataMember]
        public int ForeignSign { get; set; }

        /// <summary>
        /// Gets or sets the terminal name (i.e "terminal 1", "terminal 2", etc).
        /// </summary>
        [DataMember]
        public string TerminalName { get; set; }

        /// <summary>
        /// Gets or sets the layer version.
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the duty id.
        /// </summary>
        [DataMember]
        public string SolekSapak { get; set; }

        /// <summary>
        /// Gets or sets the terminal name. (i.e "terminal 1", "terminal 2", etc).
        /// </summary>
        /// <remarks>Title: NumeroTerminal</remarks>
        [DataMember]
        public string TerminalNum { get; set; }

        /// <summary>
        /// Gets or sets the credit card name due date.
        /// </summary>
        [DataMember]
        public string ExpDate_MMYY { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the unilatieral number- A number which the sapak forwards to J5 which is passed to the host.
        /// </summary>
        [DataMember]
        public string UniqueNum { get; set; }

        /// <summary>
        /// Gets or sets the transaction date time.
        /// <remarks>Design: Local date and time, which is sent from the terminal as reference time.</remarks>
        /// </summary>
        [DataMember]
        public DateTime TransactionDatetime { get; set; }

        /// <summary>
        /// Gets or sets the transaction current.
        /// </summary>
        [DataMember]
        public string TransactionCurrency { get; set; }

        /// <summary>
        /// Gets or sets the card holder's national id.
        /// <remarks>Design: A 9 digits number including the verification digit. The standard validation computation is expected in the terminal.</remarks>
        /// </summary>
        [DataMember]
        public string CardHolderId { get; set; }

        /// <summary>
        /// Gets or sets the global id for the charge. This is sent to the host in order to identify the successful reports on the host side.
        /// <remarks>Design: An abstract unique identifier for the transaction. Creation utility is not expected to be changed by the applicant sapaks.</remarks>
        /// </summary>
        [DataMember]
        public string UID { get; set; }

        /// <summary>
        /// Gets or sets the random reference number received in the the authorization response by the bank.
        /// </summary>
        [DataMember]
        public string RRN { get; set; }

        /// <summary>
        /// Gets or sets the Application Transaction Counter.
        /// </summary>
        [DataMember]
        public string ATC { get; set; }

        /// <summary>
        /// Gets or sets the Card Sequence Number by which a card number + sequence number is identified.
        /// </summary>
        [DataMember]
        public string CardSeqNumber { get; set; }

        /// <summary>
        /// Gets or sets the Application IDentifier.
        /// </summary>
        [DataMember]
        public string AID { get; set; }

        /// <summary>
        /// Gets or sets the Transaction Status Indicator by which the reader is notified if all the specified steps within the transaction have been executed by the microprocessor.
        /// </summary>
        [DataMember]
        public string TSI { get; set; }

        /// <summary>
        /// Gets or sets the Authorization Response Code.
        /// </summary>
        [DataMember]
        public string ARC { get; set; }

        /// <summary>
        /// Gets or sets the Terminal Verification Results.
        /// </summary>
        [DataMember]
        public string TVR { get; set; }
    }
}
