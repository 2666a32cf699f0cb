/*
 * Tests the pinpad calls of Interface against the PaymentService host, choosing how the card is
 * presented through the entry mode that the ChargePinPad helper sets. The constructor runs Init
 * before every test, since xUnit builds a new instance per test, so device files deleted by one
 * test are written again for the next. Most tests charge and then check the returned outputs, or
 * what TransactionDetails reports for the returned id; the last two cover the remote session and
 * the pinpad list.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace EMVClient.Tests
{
    /// <summary>
    /// Init, UpdateVersion and ChargePinPad on the local pinpad, and the remote pinpad service.
    /// </summary>
    public class PinPadTests : ServiceTest
    {
        public PinPadTests()
        {
            Assert.True(Interface.Init(Terminal));
        }

        [Fact]
        public void InitWritesTheDeviceFilesOnlyForAKnownToken()
        {
            // Removing the files first lets the next asserts show that a failed Init writes none
            // of them.
            foreach (string file in DeviceFiles)
                File.Delete(file);

            Assert.False(Interface.Init("not-a-token"));
            // A GUID-shaped token unknown to the service is expected to be refused just like a
            // malformed one.
            Assert.False(Interface.Init(UnknownTerminal));
            Assert.DoesNotContain(DeviceFiles, File.Exists);

            Assert.True(Interface.Init(Terminal));
            // The config holds the same value that CheckTerminalStatus returns as the terminal's
            // second field.
            Assert.Contains("0880001", File.ReadAllText(DeviceFiles[0]));
        }

        [Fact]
        public void UpdateVersionRunsOnAnInitialisedPinpad()
        {
            Assert.True(Interface.UpdateVersion());
        }

        [Fact]
        public void ChargePinPadChargesAChipCardThroughTheStagedFlow()
        {
            // The status variable still holds a decline from an earlier call.
            Outputs charge = ChargePinPad(amount: 19.99, status: 1);

            // Status must come back 0 despite starting at 1, so the call has to overwrite it.
            Assert.Equal(0, charge.Result);
            Assert.Equal(0, charge.Status);
            Assert.Equal(19.99, charge.Amount);
            Assert.Equal("4580458045804580", charge.CardNum.ToString());
            Assert.Equal(19.99, TransactionDetails(charge.CustomerTransactionId.ToString()).Amount);
        }

        [Theory]
        [InlineData("05", -1)]
        [InlineData("07", -1)]
        [InlineData("40", -1)]
        [InlineData("90", 0)]
        public void ChargePinPadStopsAPreAuthorisationAfterStartOnlyInTheStagedFlow(string entryMode, int result)
        {
            // Entry modes 05, 07 and 40 are expected to stop after start with Result -1 and no
            // transaction id; 90 completes with an id; all of them report status 777.
            Outputs charge = ChargePinPad(entryMode, paramJ: 2);

            Assert.Equal(result, charge.Result);
            Assert.Equal(777, charge.Status);
            Assert.Equal(result == 0, charge.CustomerTransactionId.Length > 0);
        }

        [Fact]
        public void ChargePinPadStopsWithTheStatusAndMessageOfAFailedStart()
        {
            Outputs charge = ChargePinPad(creditboxToken: UnknownTerminal);

            Assert.Equal(-1, charge.Result);
            Assert.Equal(1, charge.Status);
            Assert.Equal("Unknown creditbox " + UnknownTerminal, charge.ErrorMessage.ToString());
        }

        [Fact]
        public void ChargePinPadSkipsEndForParamJ5()
        {
            Outputs charge = ChargePinPad(paramJ: 5);

            // With End skipped, Amount stays 0 while status 777 and the message still come back.
            Assert.Equal(0, charge.Result);
            Assert.Equal(777, charge.Status);
            Assert.Equal("Authorised", charge.ErrorMessage.ToString());
            Assert.Equal(0, charge.Amount);
        }

        [Fact]
        public void ChargePinPadFailsOnAnUninitialisedPinpad()
        {
            // The constructor already ran Init, so the files are removed here; the next test's
            // constructor writes them again.
            foreach (string file in DeviceFiles)
                File.Delete(file);

            Outputs charge = ChargePinPad();

            Assert.Equal(-1, charge.Result);
            Assert.Equal("Failed to start pinpad", charge.ErrorMessage.ToString());
        }

        [Theory]
        [InlineData(1, "376")]
        [InlineData(2, "840")]
        [InlineData(3, "978")]
        public void ChargePinPadSendsTheCurrencyCode(int currency, string code)
        {
            Outputs charge = ChargePinPad(currency: currency);

            Assert.Equal(0, charge.Status);
            Assert.Equal(code, TransactionDetails(charge.CustomerTransactionId.ToString()).TransactionCurrency.ToString());
        }

        [Fact]
        public void ChargePinPadFailsOnAnUnlistedCurrency()
        {
            // A currency outside the three that the theory lists is expected to return -1 with
            // status 999.
            Outputs charge = ChargePinPad(currency: 99);

            Assert.Equal(-1, charge.Result);
            Assert.Equal(999, charge.Status);
        }

        [Fact]
        public void ChargePinPadSendsTransactionType51As53()
        {
            Outputs charge = ChargePinPad(transactionType: 51);

            Assert.Equal(53, charge.TransactionType);
        }

        [Fact]
        public void ChargePinPadSplitsInstalmentsWithTheRemainderOnTheFirst()
        {
            // The default amount of 100 over 3 payments leaves a cent over: the first payment
            // takes 33.34 and the other two take 33.33 each.
            Outputs charge = ChargePinPad(creditTerms: 8, numOfPayment: 3);
            Outputs details = TransactionDetails(charge.CustomerTransactionId.ToString());

            Assert.Equal((3, 33.34, 33.33), (charge.NumOfPayment, charge.FirstAmount, charge.NonFirstAmount));
            Assert.Equal((details.NumOfPayment, details.FirstAmount, details.NonFirstAmount), (charge.NumOfPayment, charge.FirstAmount, charge.NonFirstAmount));

            // 2.3 splits evenly into 1.15 + 1.15, so the result is the same whether firstAmount is
            // left at 0 or given as 1.15.
            foreach (double firstAmount in new[] { 0, 1.15 })
            {
                Outputs split = ChargePinPad(amount: 2.3, creditTerms: 8, firstAmount: firstAmount, numOfPayment: 2);
                Assert.Equal((1.15, 1.15), (split.FirstAmount, split.NonFirstAmount));
            }
        }

        [Theory]
        [InlineData(2)]
        [InlineData(5)]
        [InlineData(6)]
        public void ChargePinPadSendsAllPaymentsAndNoAmountsForCreditTerms256(int creditTerms)
        {
            // For these credit terms the given firstAmount of 50 is expected to be ignored,
            // leaving the same split of 100 as in the instalment test.
            Outputs charge = ChargePinPad(creditTerms: creditTerms, firstAmount: 50, numOfPayment: 3);

            Assert.Equal((creditTerms, 3, 33.34, 33.33), (charge.CreditTerms, charge.NumOfPayment, charge.FirstAmount, charge.NonFirstAmount));
        }

        [Fact]
        public void WebChargePinpadStartsAChargeOnAKnownSession()
        {
            var id = new StringBuilder();
            var response = new StringBuilder();

            // The session belongs to Counter A, whose GetCreditboxPinPad entry carries the same
            // session.
            Assert.Equal(0, Interface.WebChargePinpad(null, false, 1, 1, 0, "", 1, 0, 1, Terminal, 30, "", Session, id, response));
            Assert.Equal("Charge sent to Counter A", response.ToString());
            Assert.Equal(30, TransactionDetails(id.ToString()).Amount);

            // Clearing keeps the first call's text from mixing into the error message checked
            // next.
            response.Clear();
            Assert.Equal(-1, Interface.WebChargePinpad(null, false, 1, 1, 0, "", 1, 0, 1, Terminal, 30, "", Guid.Empty.ToString(), id, response));
            Assert.Equal("Unknown pinpad session " + Guid.Empty, response.ToString());
        }

        [Fact]
        public void GetCreditboxPinPadListsThePinpadsByDescriptionDescending()
        {
            var data = new StringBuilder();
            var response = new StringBuilder();

            Assert.Equal(0, Interface.GetCreditboxPinPad(Terminal, data, response));
            // Entries are split on ';' and fields on '#'; the first field is the description, and
            // entries are sorted in descending order.
            Assert.Equal(new[] { "Counter B", "Counter A" }, data.ToString().Split(';').Select(p => p.Split('#')[0]));
            Assert.Equal("Counter A#a1000000-0000-4000-8000-000000000001#" + Session + "#b1000000-0000-4000-8000-000000000001#1", data.ToString().Split(';')[1]);

            Assert.Equal(-1, Interface.GetCreditboxPinPad(UnknownTerminal, data, response));
            Assert.Equal("Unknown creditbox " + UnknownTerminal, response.ToString());
        }
    }
}
