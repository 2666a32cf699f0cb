/*
 * Checks the terminal and account calls of Interface against the PaymentService host: terminal
 * status and UPay details, user sign-in, and the transaction and deposit reports. Several tests
 * first charge through ServiceTest.ChargeSimple and then look for that charge in a report. The
 * deposit tests call Deposit between charges to fix which charges each deposit takes. Lists come
 * back as entries split on ';', with fields split on '#'.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace EMVClient.Tests
{
    /// <summary>
    /// The terminal's status and details, user sign-in, deposits and the provider's reports.
    /// </summary>
    public class TerminalTests : ServiceTest
    {
        [Fact]
        public void CheckTerminalStatusReturnsTheTerminal()
        {
            // Seventeen string outputs, of which only four, plus the type, are checked.
            var s = new StringBuilder[17];
            for (int i = 0; i < s.Length; i++)
                s[i] = new StringBuilder();
            int type = 0;

            Assert.Equal(0, Interface.CheckTerminalStatus(Terminal, s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16], ref type));
            Assert.Equal(("Main store", "0880001", "1,2,6,8", "1,2,3", 1), (s[0].ToString(), s[1].ToString(), s[15].ToString(), s[16].ToString(), type));

            // s[0] and type still hold the first call's values, so the asserts expect this call to
            // empty them for an unknown terminal.
            Interface.CheckTerminalStatus(UnknownTerminal, s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16], ref type);
            Assert.Equal(("", 0), (s[0].ToString(), type));
        }

        [Fact]
        public void iCreditDetailsReturnsTheUPayCredentials()
        {
            bool tokenization = false, onBusiness = false, isUpay = false;
            var username = new StringBuilder();
            var password = new StringBuilder();

            Assert.Equal(0, Interface.iCreditDetails(Terminal, ref tokenization, ref onBusiness, username, password, ref isUpay));
            Assert.Equal((true, true, true, UPayUsername, UPayPassword), (tokenization, onBusiness, isUpay, username.ToString(), password.ToString()));

            // The buffers still hold the main terminal's values, so the asserts expect them to be
            // reset for a terminal without UPay.
            Interface.iCreditDetails(OtherTerminal, ref tokenization, ref onBusiness, username, password, ref isUpay);
            Assert.Equal((false, false, ""), (tokenization, isUpay, username.ToString()));
        }

        [Fact]
        public void AuthenticateUserListsTheUsersTerminals()
        {
            var list = new StringBuilder();

            Assert.Equal(0, Interface.AuthenticateUser("owner", "owner-pass", list));
            // Each entry is description#token, with the main store listed first.
            Assert.Equal("Main store#" + Terminal + ";Branch#" + OtherTerminal, list.ToString());
            Assert.Equal(-1, Interface.AuthenticateUser("owner", "wrong", list));
        }

        [Fact]
        public void TransactionListReportsTheTerminalsCharges()
        {
            // The charge is made on OtherTerminal so that it shows up in that terminal's list.
            string id = ChargeSimple(creditboxToken: OtherTerminal).CustomerTransactionId.ToString();
            var list = new StringBuilder();

            Assert.Equal(0, Interface.TransactionList(OtherTerminal, list));
            Assert.Contains(id + "#", list.ToString());
            Assert.Equal(-1, Interface.TransactionList(UnknownTerminal, list));
        }

        [Fact]
        public void DepositTransactionsDepositsTheTerminalsCharges()
        {
            ChargeSimple(amount: 10);
            var depositId = new StringBuilder();
            int status = -1;

            Assert.Equal(0, Interface.DepositTransactions(Terminal, depositId, ref status));
            Assert.Equal(0, status);
            // The id must parse as a GUID other than the empty one.
            Assert.NotEqual(Guid.Empty, Guid.Parse(depositId.ToString()));

            Interface.DepositTransactions(UnknownTerminal, depositId, ref status);
            // An unknown GUID is reported through status 1, while a token that is not a GUID makes
            // the call return -1.
            Assert.Equal(1, status);
            Assert.Equal(-1, Interface.DepositTransactions("not-a-token", depositId, ref status));
        }

        [Fact]
        public void DepositListReportsTheTerminalsDeposits()
        {
            // This first deposit takes the charges left by earlier tests, so the next deposit
            // holds only the two charges below.
            Deposit();
            ChargeSimple(amount: 15);
            ChargeSimple(amount: 5);
            string depositId = Deposit();
            var list = new StringBuilder();

            Assert.Equal(0, Interface.DepositList(Terminal, list));
            // The new deposit's entry ends with its count and total: 2 charges, 15 + 5 = 20.
            Assert.EndsWith("#2#20", list.ToString().Split(';').Single(d => d.StartsWith(depositId + "#")));
            Assert.Equal(-1, Interface.DepositList("not-a-token", list));
        }

        [Fact]
        public void DepositDetailsReportsTheDepositsCharges()
        {
            string first = ChargeSimple(amount: 11).CustomerTransactionId.ToString();
            // The deposit takes the first charge; the second, made after it, must not appear in
            // its details.
            string depositId = Deposit();
            string second = ChargeSimple(amount: 12).CustomerTransactionId.ToString();
            var details = new StringBuilder();

            Assert.Equal(0, Interface.DepositDetails(depositId, details));
            Assert.StartsWith(first + "#", details.ToString());
            Assert.DoesNotContain(second, details.ToString());
            Assert.Equal(-1, Interface.DepositDetails(Guid.NewGuid().ToString(), details));
        }

        /// <summary>
        /// Deposits the main terminal's charges and returns the deposit id.
        /// </summary>
        private static string Deposit()
        {
            var depositId = new StringBuilder();
            int status = -1;
            Interface.DepositTransactions(Terminal, depositId, ref status);
            return depositId.ToString();
        }
    }
}
