/*
 * Tests the card-not-present calls of Interface against the local PaymentService host:
 * ChargeSimple by card number, track 2 or saved token, its UPay variant, token and transaction
 * lookups, and the commission calculation. Later calls reuse the id or token that an earlier
 * charge returned. Result is the call's return value and Status is the reported status, and the
 * tests check them separately.
 */
using System;
using System.Text;
using Xunit;

namespace EMVClient.Tests
{
    /// <summary>
    /// Charges without the pinpad, saved card tokens, UPay, and the details of a transaction.
    /// </summary>
    public class ChargeSimpleTests : ServiceTest
    {
        [Fact]
        public void ChargeSimpleChargesACardNumber()
        {
            Outputs charge = ChargeSimple(amount: 42.5);

            // The helper sends "2812", and the service is expected to return ExpDate as "1228".
            Assert.Equal((0, 0, 42.5), (charge.Result, charge.Status, charge.Amount));
            Assert.Equal(("4580111122223333", "1228"), (charge.CardNum.ToString(), charge.ExpDate.ToString()));

            // With cardNum null and neither a token nor track 2 given, no card reaches the charge,
            // so status 1 and this message are expected.
            Outputs noCard = ChargeSimple(cardNum: null);
            Assert.Equal((1, "No card data"), (noCard.Status, noCard.ErrorMessage.ToString()));
            // A creditbox token that is not a GUID is expected to make the call itself return -1.
            Assert.Equal(-1, ChargeSimple(creditboxToken: "not-a-token").Result);
        }

        [Fact]
        public void ChargeSimpleAndUPayReportAnApprovedPreAuthorisationAs0()
        {
            Outputs charge = ChargeSimple(paramJ: 2);

            Assert.Equal((0, ""), (charge.Status, charge.ErrorMessage.ToString()));
            // The lookup shows the pre-authorisation's 777 while the charge reported 0, so the
            // charge path is expected to report 777 as 0.
            Assert.Equal(777, TransactionDetails(charge.CustomerTransactionId.ToString()).Status);

            Outputs upay = ChargeSimpleUPay(UPayPassword, paramJ: 2);
            Assert.Equal((0, ""), (upay.Status, upay.ErrorMessage.ToString()));
            Assert.Equal(777, TransactionDetails(upay.CustomerTransactionId.ToString()).Status);
        }

        [Fact]
        public void ChargeSimpleChargesASavedTokenOfAnEarlierCharge()
        {
            // The track carries the card, so cardNum is null; createToken asks for a saved token
            // in return.
            string token = ChargeSimple(track2: ";4580999988887777=29011010000000000?", cardNum: null, createToken: true).Token.ToString();

            Outputs charge = ChargeSimple(cardNum: null, token: token);

            Assert.Equal(0, charge.Status);
            // The track's expiry field 2901 is expected back as 0129.
            Assert.Equal(("4580999988887777", "0129"), (charge.CardNum.ToString(), charge.ExpDate.ToString()));
            // The same token charged under another terminal is expected to be refused with status
            // 1.
            Assert.Equal(1, ChargeSimple(cardNum: null, token: token, creditboxToken: OtherTerminal).Status);
        }

        [Fact]
        public void GetTokenDetailsReturnsTheSavedCard()
        {
            string token = ChargeSimple(createToken: true).Token.ToString();
            var name = new StringBuilder();
            var id = new StringBuilder();
            var number = new StringBuilder();
            var dueDate = new StringBuilder();

            // The id checked is the "012345678" that the ChargeSimple helper sends.
            Assert.Equal(0, Interface.GetTokenDetails(Terminal, token, name, id, number, dueDate));
            Assert.Equal(("012345678", "4580111122223333", "1228"), (id.ToString(), number.ToString(), dueDate.ToString()));
            Assert.Equal(-1, Interface.GetTokenDetails(Terminal, Guid.NewGuid().ToString(), name, id, number, dueDate));
        }

        [Fact]
        public void TransactionDetailsReturnsAnEarlierCharge()
        {
            Outputs charge = ChargeSimple(amount: 77);

            Outputs details = TransactionDetails(charge.CustomerTransactionId.ToString());

            Assert.Equal((0, 0, 77.0, "4580111122223333", "1228", "376"),
                (details.Result, details.Status, details.Amount, details.CardNum.ToString(), details.ExpDate.ToString(), details.TransactionCurrency.ToString()));
            // An unknown transaction id shows up as Status 1, not as Result.
            Assert.Equal(1, TransactionDetails(Guid.NewGuid().ToString()).Status);
        }

        [Fact]
        public void ChargeSimpleUPayChargesWithTheTerminalsUPayCredentials()
        {
            Assert.Equal(0, ChargeSimpleUPay(UPayPassword).Status);
            Outputs wrong = ChargeSimpleUPay("wrong");
            Assert.Equal((1, "Wrong UPay credentials"), (wrong.Status, wrong.ErrorMessage.ToString()));
        }

        [Fact]
        public void CalculateCommissionChargesTheTerminalsRate()
        {
            double commission = 0;
            int status = -1;

            Assert.Equal(0, Interface.CalculateCommission(200, 1, true, UPayUsername, UPayPassword, ref commission, ref status));
            // A commission of 3.0 on an amount of 200 is 1.5%.
            Assert.Equal((3.0, 0), (commission, status));

            // commission and status still hold 3.0 and 0, so status 1 shows that this call
            // overwrote them.
            Interface.CalculateCommission(200, 1, true, UPayUsername, "wrong", ref commission, ref status);
            Assert.Equal(1, status);
        }

        /// <summary>
        /// Charges through UPay with the main terminal's username and the given password.
        /// </summary>
        private static Outputs ChargeSimpleUPay(string password, int paramJ = 0)
        {
            var o = new Outputs();
            var x = new StringBuilder();
            int n = 0;
            // Every string output that is not kept goes to x and every int output to n, so only
            // the fields copied into Outputs are meaningful.
            o.Result = Interface.ChargeSimpleUPay(UPayUsername, password, true, null, "4580111122223333", false, 1, 1, "123", "2812", 0, "", 1, paramJ, null, null, 1, Terminal, 60, "",
                x, ref o.Amount, ref n, x, x, ref n, x, o.CardNum, ref n, x, ref n, ref n, ref o.CreditTerms, ref n,
                o.CustomerTransactionId, ref n, o.ErrorMessage, o.ExpDate, x, x, ref o.FirstAmount, ref n, ref o.NonFirstAmount,
                ref o.NumOfPayment, ref n, ref n, ref n, x, ref o.Status, x, x, o.Token, ref o.TransactionType,
                x, x, x, x, x, x, x, x, x, x, x);
            return o;
        }
    }
}
