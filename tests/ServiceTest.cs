/*
 * Shared base of the test classes. A static constructor starts the PaymentService host on a free
 * loopback port, writes the library's config to point at it, and waits until the port accepts
 * connections, so every test runs against a live host. The helpers wrap the long positional
 * signatures of Interface's charge and detail calls, copying the outputs the tests read into an
 * Outputs object. The host and the environment are process-wide, so tests share state and run one
 * at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using EMVClient;
using Xunit;

// The pinpad stand-in reads the card from process-wide environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EMVClient.Tests
{
    /// <summary>
    /// Starts the provider stand-in once on a free loopback port, points the library's
    /// EMVClient.dll.config at it and at a temporary working directory, and calls Interface as the
    /// point-of-sale caller does.
    /// </summary>
    public abstract class ServiceTest
    {
        /// <summary>
        /// Terminals, UPay credentials and a pinpad session of stubs/PaymentService/data.json.
        /// </summary>
        protected const string Terminal = "6f3c1d52-8a4e-4b7e-9d21-3c5a7e9b1f01";
        /// <summary>
        /// A second known terminal; tests use it where the main terminal's charges or tokens must
        /// not apply.
        /// </summary>
        protected const string OtherTerminal = "0d9e8f7a-6b5c-4d3e-8f1a-2b3c4d5e6f02";
        /// <summary>
        /// Well-formed as a GUID but expected to be unknown to the service.
        /// </summary>
        protected const string UnknownTerminal = "11111111-2222-4333-8444-555555555555";
        protected const string UPayUsername = "mainstore";
        protected const string UPayPassword = "upay-2030";
        protected const string Session = "c1000000-0000-4000-8000-000000000001";

        /// <summary>
        /// A new name each run, so device files left by an earlier run cannot make the Init tests
        /// pass.
        /// </summary>
        protected static readonly string WorkingDirectory = Path.Combine(Path.GetTempPath(), "emvclient-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The files Init writes, joined to the working directory as Init joins them.
        /// </summary>
        protected static readonly string[] DeviceFiles = new[] { "Config.xml", "BinTable.xml", "CAKey.xml" }.Select(f => WorkingDirectory + @"\" + f).ToArray();

        static ServiceTest()
        {
            // Binding to port 0 lets the OS pick a free port, which is read and then released for
            // the host to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string url = "http://127.0.0.1:" + port;

            // Runs the PaymentService assembly's entry point with --urls on a background thread,
            // so the host does not keep the test process alive.
            new Thread(() => Assembly.Load("PaymentService").EntryPoint.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
            // Written here so the config exists before any test reaches Interface; the file sits
            // beside the loaded library assembly.
            File.WriteAllText(typeof(Interface).Assembly.Location + ".config",
                "<configuration><appSettings>" +
                $"<add key=\"WORKING_DIRECTORY\" value=\"{WorkingDirectory}\" />" +
                $"<add key=\"ICREDIT_SERVICE\" value=\"{url}/api/EMVRestApiService.svc/\" />" +
                $"<add key=\"QuadazaRestAPIService\" value=\"{url}/api/QuadazaRestAPIService.svc/\" />" +
                $"<add key=\"RivhitiCreditRestAPIService\" value=\"{url}/api/QuadazaRestAPIService.svc/\" />" +
                $"<add key=\"PCIRestAPIService\" value=\"{url}/api/iCreditRestApiService.svc/\" />" +
                $"<add key=\"PinPadRestApiService\" value=\"{url}/PinPad/PinPadRestApiService.svc/\" />" +
                "</appSettings></configuration>");

            // Polls every 100 ms until a connection succeeds; once tries reaches 300 the filter
            // stops catching, so after about 30 s the SocketException escapes the static
            // constructor and every test that uses ServiceTest fails.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    // The connection is only a probe and is closed at once.
                    new TcpClient("127.0.0.1", port).Dispose();
                    return;
                }
                catch (SocketException) when (tries < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// What the tests read of a charge, or of a transaction's details.
        /// </summary>
        protected class Outputs
        {
            /// <summary>
            /// Return value of the Interface call; the other fields copy its ref and StringBuilder
            /// outputs.
            /// </summary>
            public int Result;
            public int Status;
            public int CreditTerms;
            public int NumOfPayment;
            public int TransactionType;
            public double Amount;
            public double FirstAmount;
            public double NonFirstAmount;
            public StringBuilder CustomerTransactionId = new StringBuilder();
            public StringBuilder ErrorMessage = new StringBuilder();
            public StringBuilder CardNum = new StringBuilder();
            public StringBuilder ExpDate = new StringBuilder();
            public StringBuilder Token = new StringBuilder();
            public StringBuilder TransactionCurrency = new StringBuilder();
        }

        /// <summary>
        /// Reads a card on the pinpad stand-in, presented with the given entry mode, and charges
        /// it; the outputs not read share one buffer.
        /// </summary>
        protected static Outputs ChargePinPad(string entryMode = "05", double amount = 100, int creditTerms = 1, int currency = 1,
            double firstAmount = 0, int numOfPayment = 1, int paramJ = 0, int transactionType = 1, string creditboxToken = Terminal, int status = 0)
        {
            // Status starts at the caller's value, like a ref variable left over from an earlier
            // call.
            var o = new Outputs { Status = status };
            var x = new StringBuilder();
            // n takes every unread int output, so its final value is whichever was written last.
            int n = 0;
            // Set for this call only and cleared in finally even if the call throws, so a mode
            // never carries into a later test.
            Environment.SetEnvironmentVariable("PINPAD_ENTRY_MODE", entryMode);
            try
            {
                o.Result = Interface.ChargePinPad(null, false, creditTerms, currency, firstAmount, "", numOfPayment, paramJ, transactionType, creditboxToken, amount, "",
                    x, ref o.Amount, ref n, x, x, ref n, x, o.CardNum, ref n, x, ref n, ref n, ref o.CreditTerms, ref n,
                    o.CustomerTransactionId, ref n, o.ErrorMessage, o.ExpDate, x, x, ref o.FirstAmount, ref n, ref o.NonFirstAmount,
                    ref o.NumOfPayment, ref n, ref n, ref n, x, ref o.Status, x, x, o.Token, ref o.TransactionType,
                    x, x, x, x, x, x, x, x, x, x, x);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PINPAD_ENTRY_MODE", null);
            }
            return o;
        }

        /// <summary>
        /// Charges a card number, a track 2 or a saved token without the pinpad.
        /// </summary>
        protected static Outputs ChargeSimple(string cardNum = "4580111122223333", string token = null, string track2 = null,
            int paramJ = 0, bool createToken = false, string creditboxToken = Terminal, double amount = 50)
        {
            var o = new Outputs();
            var x = new StringBuilder();
            int n = 0;
            // cardNum, token and track2 pass through as given, so a test picks the card source by
            // passing null for the others.
            o.Result = Interface.ChargeSimple(null, cardNum, createToken, 1, 1, "123", "2812", 0, "012345678", 1, paramJ, token, track2, 1, creditboxToken, amount, "",
                x, ref o.Amount, ref n, x, x, ref n, x, o.CardNum, ref n, x, ref n, ref n, ref o.CreditTerms, ref n,
                o.CustomerTransactionId, ref n, o.ErrorMessage, o.ExpDate, x, x, ref o.FirstAmount, ref n, ref o.NonFirstAmount,
                ref o.NumOfPayment, ref n, ref n, ref n, x, ref o.Status, x, x, o.Token, ref o.TransactionType,
                x, x, x, x, x, x, x, x, x, x, x);
            return o;
        }

        /// <summary>
        /// Fetches the details of an earlier transaction.
        /// </summary>
        protected static Outputs TransactionDetails(string customerTransactionId)
        {
            var o = new Outputs();
            var x = new StringBuilder();
            int n = 0;
            // d takes the one unread double output, so it cannot overwrite the kept Amount fields.
            double d = 0;
            // The customer transaction id is the only input; every argument after it receives an
            // output.
            o.Result = Interface.TransactionDetails(customerTransactionId,
                x, ref o.Amount, ref n, x, x, ref n, x, o.CardNum, ref n, x, ref n, ref n, ref o.CreditTerms, ref n,
                ref n, o.ExpDate, x, x, ref o.FirstAmount, ref n, ref o.NonFirstAmount, ref o.NumOfPayment, ref n, ref n, ref n,
                x, ref o.Status, x, x, o.Token, ref d, o.TransactionCurrency, x, ref o.TransactionType,
                x, x, x, x, x, x, x, x, x, x);
            return o;
        }
    }
}
