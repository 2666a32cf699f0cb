using System;
using System.Runtime.Serialization;

namespace EMVClient
{
    /// <summary>
    /// Represents the transaction details.
    /// </summary>
    [DataContract(Namespace = "https://pci.payments.example/api")]
    class TransactionFullDetailsEMV
    {
        /// <summary>
        /// Gets or sets the status code of the transaction (0 = Success, 1 = Error).
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the amount of the transaction.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the token of the transaction.
        /// </summary>
        [DataMember]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the credit card number used for the transaction.
        /// </summary>
        [DataMember]
        public string CardNum { get; set; }

        /// <summary>
        /// Gets or sets the j parameter of the transaction.
        /// </summary>
        [DataMember]
        public int ParamJ { get; set; }

        /// <summary>
        /// Gets or sets the curreny of the transaction.
        /// </summary>
        [DataMember]
        public int Currency { get; set; }

        /// <summary>
        /// Gets or sets the credit terms type. ( MAX - Credit = 8, PAYMENTS = 2, REGULAR = 1).
        /// </summary>
        [DataMember]
        public int CreditTerms { get; set; }

        /// <summary>
        /// Gets or sets the first payment amount for credit transactions.
        /// </summary>
        [DataMember]
        public decimal FirstAmount { get; set; }

        /// <summary>
        /// Gets or sets the non-first payment amount for credit transactions.
        /// </summary>
        [DataMember]
        public decimal NonFirstAmount { get; set; }

        /// <summary>
        /// Gets or sets number of payments for credit transactions.
        /// </summary>
        [DataMember]
        public int NumOfPayment { get; set; }

        /// <summary>
        /// Gets or sets the additional data for the transaction.
        /// </summary>
        [DataMember]
        public string AddData { get; set; }

        /// <summary>
        /// Gets or sets the amount of points tha transaction contributes as points program.
        /// </summary>
        [DataMember]
        public int CochavAmount { get; set; }

        /// <summary>
        /// Gets or sets the type of the transaction ( SPECIAL = 9, NO_PAYMENTS = 1, IMMEDIATE_CHARGE = 5, DEFFERD_CHARGE = 6 (Relevant only for amex card type- else = NO_PAYMENTS)).
        /// </summary>
        [DataMember]
        public int TransactionType { get; set; }

        /// <summary>
        /// Gets or sets the club code if the client is a customer club user.
        /// </summary>
        [DataMember]
        public string ClubCode { get; set; }

        /// <summary>
        /// Gets or sets the authorization number or the transaction.
        /// </summary>
        [DataMember]
        public string AuthNum { get; set; }

        /// <summary>
        /// Gets or sets the code of the customer (0 = Success, 1 = Failure).
        /// </summary>
        [DataMember]
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the card label type (ISRACARD = 0, VISA = 1, DINERS = 2, AMEX = 3, LEUMI_CARD = 4,JBC = 5, MASTERCARD = 8).
        /// </summary>
        [DataMember]
        public int CardLabel { get; set; }

        /// <summary>
        /// Gets or sets the defrayel campany (ISRACARD = 1, CAL = 2, LEUMI = 3, DINERS = 4, AMEX = 5)
        /// </summary>
        [DataMember]
        public int DefrayelCompany { get; set; }

        /// <summary>
        /// Gets or sets the extra information
        /// </summary>
        [DataMember]
        public string ExtraInformation { get; set; }

        /// <summary>
        /// Gets or sets the card producer type (ISRACARD = 0, VISA = 1,DINERS = 2, AMEX = 3, LEUMI_CARD = 4, JBC = 5, MASTERCARD = 8)
        /// </summary>
        [DataMember]
        public int CardProducer { get; set; }

        /// <summary>
        /// Gets or sets the approval reason
        /// </summary>
        [DataMember]
        public string ApprovalReason { get; set; }

        /// <summary>
        /// Gets or sets the approval checker type (LOCAL_CHECK = 0, BANK = 1)
        /// </summary>
        [DataMember]
        public int ApprovalBy { get; set; }

        /// <summary>
        /// Gets or sets the charge file number, if there is no file - returns 0
        /// </summary>
        [DataMember]
        public string FileNum { get; set; }

        /// <summary>
        /// Gets or sets the terminal number
        /// </summary>
        [DataMember]
        public int RegisterNum { get; set; }

        /// <summary>
        /// Gets or sets the position number in the charge file - SHOVAR-KOVETZ 
        /// </summary>
        [DataMember]
        public int SerialNum { get; set; }

        /// <summary>
        /// Gets or sets the card label name
        /// </summary>
        [DataMember]
        public string CardName { get; set; }

        /// <summary>
        /// Gets or sets the foreign card sign (NON_FOREIGN_CARD = 0, FOREIGN_CARD = 1)
        /// </summary>
        [DataMember]
        public int ForeignSign { get; set; }

        /// <summary>
        /// Gets or sets the terminal server friendly name
        /// </summary>
        [DataMember]
        public string TerminalName { get; set; }

        /// <summary>
        /// Gets or sets the layer version
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the performed transaction debit company ID
        /// </summary>
        [DataMember]
        public string SolekSapak { get; set; }

        /// <summary>
        /// Gets or sets the terminal number
        /// </summary>
        [DataMember]
        public string TerminalNum { get; set; }

        /// <summary>
        /// Gets or sets the transaction currency
        /// </summary>
        [DataMember]
        public string TransactionCurrency { get; set; }

        /// <summary>
        /// Gets or sets the transaction date and time.
        /// </summary>
        [DataMember]
        public DateTime TransactionDateTime { get; set; }

        /// <summary>
        /// Gets or sets the transaction amount
        /// </summary>
        [DataMember]
        public decimal TransactionAmount { get; set; }

        /// <summary>
        /// Gets or sets the merchant's unique number - The number that the EMV client had sent the the J5
        /// </summary>
        [DataMember]
        public string UniqNum { get; set; }

        /// <summary>
        /// Gets or sets the card expiration date in MMYY format (Example: 1219 = end of 2019)
        /// </summary>
        [DataMember]
        public string CardDueDateMMYY { get; set; }

        /// <summary>
        /// Gets or sets the debit company sapak mutav (NO_SAPAK_MUTAV = -1, ISRACARD = 1, CAL = 2 , LEUMI = 3, DINERS = 4, AMEX = 5, HELLO_TOV = 103)
        /// </summary>
        [DataMember]
        public int SapakMutav { get; set; }

        /// <summary>
        /// Gets or sets the debit company mutav number (the company's mutav number specific for the transaction processing, if any)
        /// </summary>
        [DataMember]
        public string SapakMutavNo { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the transaction (The UID that the EMV client sent to the J5)
        /// </summary>
        [DataMember]
        public string UID { get; set; }

        //
        // Summary:
        //     Random reference number received in the the authorization response by the bank
        [DataMember]
        public string RRN { get; set; }

        //
        // Summary:
        //     Application Transaction Counter
        [DataMember]
        public string ATC { get; set; }

        //
        // Summary:
        //     CSN Card Sequance Number by which a card number + sequance number is identified by the credit company
        [DataMember]
        public string CardSeqNumber { get; set; }

        //
        // Summary:
        //     AID Application IDentifier
        [DataMember]
        public string AID { get; set; }

        //
        // Summary:
        //     TSI Transaction Status Indicator by which the reader is notified in all specified
        //     steps of a transaction (in some cases may not exist even in approved transaction)
        [DataMember]
        public string TSI { get; set; }

        //
        // Summary:
        //     ARC Authorization Response Code (in some cases may not exist even in approved
        //     transaction)
        [DataMember]
        public string ARC { get; set; }

        //
        // Summary:
        //     TVR Terminal Verification Results (in some cases may not exist even in approved
        //     transaction)
        [DataMember]
        public string TVR { get; set; }
    }
}
