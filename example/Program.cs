/*
 * Runs one card charge end to end through EMVClient's Interface. It initialises with the creditbox
 * token from the first argument, charges the amount with ChargePinPad, then looks the charge up
 * again with TransactionDetails, using the customer transaction id that the charge returned. Each
 * step has to succeed before the next one runs, so any failure ends the program with exit code 1.
 * On success the exit code is TransactionDetails' own result.
 */
using System;
using System.Globalization;
using System.Text;
using EMVClient;

namespace Example
{
    /// <summary>
    /// The point-of-sale caller's part: initialise the pinpad for a terminal, charge a card on it,
    /// then read back the details of that transaction.
    /// Usage: Example CREDITBOX_TOKEN [AMOUNT]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // At least one argument is required, because args[0] is read without checking the
            // length.
            string creditboxToken = args[0];
            // The amount is parsed with the invariant culture, so "12.50" means 12.5 whatever the
            // machine's locale; with no second argument it defaults to 10.00.
            double amount = args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 10.00;

            bool initialised = Interface.Init(creditboxToken);
            Console.WriteLine("Init: " + initialised);
            if (!initialised)
                return 1;

            // Outputs this caller does not print share these buffers.
            var other = new StringBuilder();
            int otherNumber = 0;
            double otherAmount = 0;
            var customerTransactionId = new StringBuilder();
            var errorMessage = new StringBuilder();
            var authNum = new StringBuilder();
            var cardNum = new StringBuilder();
            double chargedAmount = 0;
            int status = 0;

            // customerTransactionId, filled by this call, is the only output the next step depends
            // on, since it becomes the key for TransactionDetails.
            int result = Interface.ChargePinPad(null, false, 1, 1, 0, "", 1, 0, 1, creditboxToken, amount, "",
                other, ref chargedAmount, ref otherNumber, other, authNum, ref otherNumber, other, cardNum,
                ref otherNumber, other, ref otherNumber, ref otherNumber, ref otherNumber, ref otherNumber,
                customerTransactionId, ref otherNumber, errorMessage, other, other, other, ref otherAmount,
                ref otherNumber, ref otherAmount, ref otherNumber, ref otherNumber, ref otherNumber, ref otherNumber,
                other, ref status, other, other, other, ref otherNumber, other, other, other, other, other, other,
                other, other, other, other, other);
            Console.WriteLine($"ChargePinPad: {result}, status {status}, amount {chargedAmount}, card {cardNum}, " +
                $"approval {authNum}, transaction {customerTransactionId}, message '{errorMessage}'");
            // Both values must be 0: a call that returns 0 but reports a non-zero status still
            // stops the program here.
            if (result != 0 || status != 0)
                return 1;

            var terminalName = new StringBuilder();
            var transactionCurrency = new StringBuilder();
            var transactionDatetime = new StringBuilder();
            // cardNum is reused for the details lookup, so it is emptied of the charge's card
            // number first.
            cardNum.Clear();
            double detailsAmount = 0;
            int detailsStatus = 0;
            result = Interface.TransactionDetails(customerTransactionId.ToString(),
                other, ref detailsAmount, ref otherNumber, other, other, ref otherNumber, other, cardNum,
                ref otherNumber, other, ref otherNumber, ref otherNumber, ref otherNumber, ref otherNumber,
                ref otherNumber, other, other, other, ref otherAmount, ref otherNumber, ref otherAmount,
                ref otherNumber, ref otherNumber, ref otherNumber, ref otherNumber, other, ref detailsStatus,
                terminalName, other, other, ref otherAmount, transactionCurrency, transactionDatetime,
                ref otherNumber, other, other, other, other, other, other, other, other, other, other);
            Console.WriteLine($"TransactionDetails: {result}, status {detailsStatus}, amount {detailsAmount}, " +
                $"card {cardNum}, currency {transactionCurrency}, terminal {terminalName}, at {transactionDatetime}");
            // TransactionDetails' result becomes the exit code, so 0 here means both steps
            // succeeded.
            return result;
        }
    }
}
