// Stand-in for the payment provider's web services: what it knows from data.json and what it
// keeps in memory.

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EMVClient;

namespace PaymentService
{
    /// <summary>
    /// The contents of data.json.
    /// </summary>
    [DataContract]
    class Data
    {
        /// <summary>
        /// Gets or sets the currency codes by the caller's currency number.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> Currencies { get; set; }

        [DataMember]
        public List<Terminal> Terminals { get; set; }

        [DataMember]
        public List<User> Users { get; set; }
    }

    /// <summary>
    /// A terminal (creditbox) with its status, its UPay settings and its pinpads.
    /// </summary>
    [DataContract]
    class Terminal
    {
        [DataMember]
        public Guid CreditboxToken { get; set; }

        [DataMember]
        public TerminalStatusDTO Status { get; set; }

        [DataMember]
        public TerminalDetailsResponseDTO Details { get; set; }

        /// <summary>
        /// Gets or sets the UPay commission, in percent of the amount.
        /// </summary>
        [DataMember]
        public decimal UPayCommissionPercent { get; set; }

        [DataMember]
        public List<PinPadSessionDTO> PinPads { get; set; }
    }

    /// <summary>
    /// A user and the terminals the user may use.
    /// </summary>
    [DataContract]
    class User
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public List<Guid> Creditboxes { get; set; }
    }

    /// <summary>
    /// A charge the service approved, and the deposit it went into, if any.
    /// </summary>
    class Charge
    {
        public Guid Id { get; set; }

        public Guid CreditboxToken { get; set; }

        public Guid DepositId { get; set; }

        public TransactionFullDetailsEMV Details { get; set; }
    }

    /// <summary>
    /// A deposit of a terminal's charges.
    /// </summary>
    class Deposit
    {
        public Guid Id { get; set; }

        public Guid CreditboxToken { get; set; }

        public DateTime Date { get; set; }
    }
}
