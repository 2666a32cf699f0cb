// Stand-in for the payment provider's web services: the answer to each method, computed from the
// request, from data.json and from the charges, card tokens and deposits of earlier requests.

using System;
using System.Collections.Generic;
using System.Linq;
using EMVClient;
using EmvInterface.EMVWeb;

namespace PaymentService
{
    /// <summary>
    /// Answers the provider's methods. An unknown id gets the failure its caller checks for: a
    /// non-zero res or Status, error_code -1, or null where the reply has no status.
    /// </summary>
    class Provider
    {
        private const string DateFormat = "dd/MM/yyyy HH:mm:ss";

        private readonly Data data;
        private readonly Dictionary<Guid, Charge> charges = new Dictionary<Guid, Charge>();
        private readonly Dictionary<Guid, Deposit> deposits = new Dictionary<Guid, Deposit>();
        private readonly Dictionary<Guid, (Guid CreditboxToken, TokenDetails Card)> tokens = new Dictionary<Guid, (Guid, TokenDetails)>();

        public Provider(Data data)
        {
            this.data = data;
        }

        public EMVDeviceInitResponse EMVDeviceInit(EMVDeviceInitRequest request)
        {
            Terminal terminal = Find(request.CreditboxToken);
            if (terminal == null)
                return new EMVDeviceInitResponse { res = 1, error = "Unknown creditbox " + request.CreditboxToken };

            return new EMVDeviceInitResponse
            {
                config = Document("Config", terminal),
                bintable = Document("BinTable", terminal),
                cakey = Document("CAKey", terminal)
            };
        }

        public EMVAshStartResponse EMVAshStart(EMVAshStartRequest request)
        {
            string error = Check(request.CreditboxToken, request.input);
            return new EMVAshStartResponse { pinpad = request.pinpad, global = Answer(request.global, error ?? "Card read"), res = error == null ? 777 : 1 };
        }

        public EMVAshAuthResponse EMVAshAuth(EMVAshAuthRequest request)
        {
            string error = Check(request.CreditboxToken, request.input);
            return new EMVAshAuthResponse { pinpad = request.pinpad, global = Answer(request.global, error ?? "Authorised"), res = error == null ? 777 : 1 };
        }

        public ChargeResult EMVAshEnd(EMVAshEndRequest request)
        {
            return ChargeCard(request.CreditboxToken, request.input, request.createToken);
        }

        public ChargeResult EMVAshGen(EMVAshGenRequest request)
        {
            return ChargeCard(request.CreditboxToken, request.input, request.createToken);
        }

        public DepositCreditboxResponse DepositCreditbox(DepositCreditboxRequest request)
        {
            if (Find(request.CreditboxToken) == null)
                return new DepositCreditboxResponse { Status = 1 };

            var deposit = new Deposit { Id = Guid.NewGuid(), CreditboxToken = request.CreditboxToken, Date = DateTime.Now };
            foreach (Charge charge in charges.Values.Where(c => c.CreditboxToken == deposit.CreditboxToken && c.DepositId == Guid.Empty))
                charge.DepositId = deposit.Id;
            deposits.Add(deposit.Id, deposit);
            return new DepositCreditboxResponse { Id = deposit.Id };
        }

        public TerminalStatusDTO CheckTerminalStatus(CheckTerminalStatusRequest request)
        {
            return Find(request.creditboxToken)?.Status ?? new TerminalStatusDTO { Status = 1 };
        }

        public TokenDetails GetTokenDetails(TokenRequest request)
        {
            Guid.TryParse(request.CreditboxToken, out Guid creditboxToken);
            Guid.TryParse(request.Token, out Guid token);
            return CardOf(creditboxToken, token);
        }

        public UPayCalculateCommissionResponse UPayCalculateCommission(UPayCalculateCommissionRequest request)
        {
            Terminal terminal = data.Terminals.FirstOrDefault(t => IsUPay(t, request.UPayUsername, request.UPayPassword));
            if (terminal == null)
                return new UPayCalculateCommissionResponse { Status = 1 };

            return new UPayCalculateCommissionResponse { Commission = Math.Round(request.Amount * terminal.UPayCommissionPercent / 100, 2) };
        }

        public TerminalDetailsResponseDTO TerminalDetails(TerminalDetailsRequestDTO request)
        {
            return Find(request.CreditboxToken)?.Details ?? new TerminalDetailsResponseDTO { Status = 0 };
        }

        public AuthenticateUserResponseDTO AuthenticateUser(AuthenticateUserRequestDTO request)
        {
            User user = data.Users.FirstOrDefault(u => u.Username == request.Username && u.Password == request.Password);
            if (user == null)
                return null;

            return new AuthenticateUserResponseDTO
            {
                Creditboxes = string.Join(";", user.Creditboxes.Select(Find).Select(t => t.Status.TerminalName + "#" + t.CreditboxToken))
            };
        }

        public ReportResponseDTO DepositList(ReportRequestDTO request)
        {
            if (Find(request.CreditboxToken) == null)
                return null;

            IEnumerable<string> lines = deposits.Values.Where(d => d.CreditboxToken == request.CreditboxToken)
                .Select(d => d.Id + "#" + d.Date.ToString(DateFormat) + "#" + InDeposit(d.Id).Count() + "#" + InDeposit(d.Id).Sum(c => c.Details.Amount));
            return new ReportResponseDTO { Report = string.Join(";", lines) };
        }

        public ReportResponseDTO TransactionList(ReportRequestDTO request)
        {
            if (Find(request.CreditboxToken) == null)
                return null;

            return new ReportResponseDTO { Report = Lines(charges.Values.Where(c => c.CreditboxToken == request.CreditboxToken)) };
        }

        public DepositDetailsResponseDTO DepositDetails(DepositDetailsRequestDTO request)
        {
            if (!deposits.ContainsKey(request.DepositId))
                return null;

            return new DepositDetailsResponseDTO { Details = Lines(InDeposit(request.DepositId)) };
        }

        public TransactionFullDetailsEMV GetTransactionDetails(TransactionDetailsRequest request)
        {
            return charges.TryGetValue(request.CustomerTransactionId, out Charge charge) ? charge.Details : new TransactionFullDetailsEMV { Status = 1 };
        }

        public ChargeResultEMV ChargeSimple(ChargeSimpleRequest request)
        {
            Terminal terminal = Find(request.CreditboxToken);
            string[] track2 = (request.Track2 ?? string.Empty).Trim(';', '?').Split('=');
            TokenDetails card = request.Token != null ? CardOf(request.CreditboxToken, request.Token.Value)
                : track2.Length > 1 ? new TokenDetails { CardNumber = track2[0], CardDueDate = MonthYear(track2[1]), CardholderId = request.Id }
                : new TokenDetails { CardNumber = request.CardNum, CardDueDate = MonthYear(request.ExpDate_YYMM), CardholderId = request.Id };
            if (terminal == null || string.IsNullOrEmpty(card?.CardNumber))
                return new ChargeResultEMV { Status = 1, ErrorMessage = terminal == null ? "Unknown creditbox " + request.CreditboxToken : "No card data" };

            Charge charge = Approve(terminal, FromRequest(request), card, request.CreateToken == true);
            TransactionFullDetailsEMV details = charge.Details;
            return new ChargeResultEMV
            {
                Status = details.Status,
                ErrorMessage = details.Status == 777 ? "Pre-authorised" : string.Empty,
                CustomerTransactionId = charge.Id,
                Token = Guid.TryParse(details.Token, out Guid token) ? token : Guid.Empty,
                Amount = details.Amount,
                FirstAmount = details.FirstAmount,
                NonFirstAmount = details.NonFirstAmount,
                NumOfPayment = details.NumOfPayment,
                CreditTerms = details.CreditTerms,
                Currency = details.Currency,
                TransactionCurrency = details.TransactionCurrency,
                TransactionType = details.TransactionType,
                ParamJ = details.ParamJ,
                CardNum = details.CardNum,
                ExpDate_MMYY = details.CardDueDateMMYY,
                AuthNum = details.AuthNum,
                UniqueNum = details.UniqNum,
                AddData = details.AddData,
                TerminalName = details.TerminalName,
                TerminalNum = details.TerminalNum,
                TransactionDatetime = details.TransactionDateTime
            };
        }

        public ChargeResultEMV ChargeSimpleUPay(ChargeSimpleUPayRequest request)
        {
            Terminal terminal = Find(request.CreditboxToken);
            if (terminal == null || !IsUPay(terminal, request.UPayUsername, request.UPayPassword))
                return new ChargeResultEMV { Status = 1, ErrorMessage = "Wrong UPay credentials" };

            return ChargeSimple(Json.Read<ChargeSimpleRequest>(Json.Write(request)));
        }

        public WebChargePinPadResponse ChargePinPad(WebChargePinPadRequest request)
        {
            Terminal terminal = Find(request.CreditboxToken);
            PinPadSessionDTO session = terminal?.PinPads.FirstOrDefault(p => p.SessionId == request.SessionId);
            if (session == null)
                return new WebChargePinPadResponse { error_code = -1, debug_message = "Unknown pinpad session " + request.SessionId };

            // The card is read later on the remote pinpad, so the charge holds no card yet.
            ChargeSimpleRequest asked = Json.Read<ChargeSimpleRequest>(Json.Write(request));
            Charge charge = Approve(terminal, FromRequest(asked), new TokenDetails { CardholderId = request.Id }, request.CreateToken == true);
            return new WebChargePinPadResponse { CustomerTransactionId = charge.Id, debug_message = "Charge sent to " + session.Description };
        }

        public GetCreditboxPinPadResponse GetCreditboxPinPad(GetCreditboxPinPadRequest request)
        {
            Terminal terminal = Find(request.CreditboxToken);
            if (terminal == null)
                return new GetCreditboxPinPadResponse { error_code = -1, debug_message = "Unknown creditbox " + request.CreditboxToken };

            return new GetCreditboxPinPadResponse { data = terminal.PinPads };
        }

        /// <summary>
        /// Charges the card read on the pinpad, as EMVAshGen and EMVAshEnd do.
        /// </summary>
        private ChargeResult ChargeCard(Guid creditboxToken, clsInput input, bool createToken)
        {
            string error = Check(creditboxToken, input);
            if (error != null)
                return new ChargeResult { status = 1, details = new TransactionDetails { error_message = error } };

            // Amounts come in minor units, and noPayments counts the payments after a first
            // amount when one is given, or all of them when it is not.
            var details = new TransactionFullDetailsEMV
            {
                Amount = decimal.Parse(input.amount) / 100,
                CreditTerms = int.Parse(input.creditTerms),
                TransactionType = int.Parse(input.tranType),
                ParamJ = int.Parse(input.parameterJ),
                TransactionCurrency = input.currency,
                Currency = data.Currencies.FirstOrDefault(c => c.Value == input.currency).Key,
                AuthNum = input.authorizationNo,
                UniqNum = input.addendum1
            };
            if (string.IsNullOrEmpty(input.firstPayment))
                Split(details, string.IsNullOrEmpty(input.noPayments) ? 0 : int.Parse(input.noPayments), 0);
            else
            {
                details.NumOfPayment = int.Parse(input.noPayments) + 1;
                details.FirstAmount = decimal.Parse(input.firstPayment) / 100;
                details.NonFirstAmount = decimal.Parse(input.notFirstPayment) / 100;
            }

            Charge charge = Approve(Find(creditboxToken), details, new TokenDetails { CardNumber = input.clientInputPan, CardholderId = input.id }, createToken);
            return new ChargeResult
            {
                status = details.Status,
                token = Guid.TryParse(details.Token, out Guid token) ? token : Guid.Empty,
                CustomerTransactionId = charge.Id,
                details = new TransactionDetails
                {
                    amount = details.Amount,
                    first_amount = details.FirstAmount,
                    non_first_amount = details.NonFirstAmount,
                    num_of_payment = details.NumOfPayment,
                    credit_terms = details.CreditTerms,
                    currency = details.Currency,
                    transaction_currency = details.TransactionCurrency,
                    transaction_type = details.TransactionType,
                    param_j = details.ParamJ,
                    card_num = details.CardNum,
                    approval_num = details.AuthNum,
                    uniq_num = details.UniqNum,
                    terminal_name = details.TerminalName,
                    terminal_num = details.TerminalNum,
                    transaction_datetime = details.TransactionDateTime
                }
            };
        }

        /// <summary>
        /// The transaction that a charge request asks for, before approval.
        /// </summary>
        private TransactionFullDetailsEMV FromRequest(ChargeSimpleRequest request)
        {
            var details = new TransactionFullDetailsEMV
            {
                Amount = request.Amount,
                CreditTerms = request.CreditTerms ?? 1,
                Currency = request.Currency ?? 1,
                TransactionType = request.TransactionType ?? 1,
                ParamJ = request.ParamJ ?? 0,
                AuthNum = request.AuthNum,
                UniqNum = request.UniqueNum,
                AddData = request.AddData
            };
            details.TransactionCurrency = data.Currencies.GetValueOrDefault(details.Currency);
            Split(details, request.NumOfPayment ?? 0, request.FirstAmount ?? 0);
            return details;
        }

        /// <summary>
        /// Approves a transaction on a card, keeps it, and keeps a token of the card when one is
        /// asked for. ParamJ 2 is a pre-authorisation, answered with status 777.
        /// </summary>
        private Charge Approve(Terminal terminal, TransactionFullDetailsEMV details, TokenDetails card, bool createToken)
        {
            details.Status = details.ParamJ == 2 ? 777 : 0;
            details.CardNum = card.CardNumber;
            details.CardDueDateMMYY = card.CardDueDate;
            details.AuthNum = string.IsNullOrEmpty(details.AuthNum) ? (charges.Count + 1).ToString("D7") : details.AuthNum;
            details.TerminalName = terminal.Status.TerminalName;
            details.TerminalNum = terminal.Status.TerminalNum;
            details.TransactionAmount = details.Amount;
            details.TransactionDateTime = DateTime.Now;
            if (createToken)
            {
                Guid token = Guid.NewGuid();
                tokens.Add(token, (terminal.CreditboxToken, card));
                details.Token = token.ToString();
            }

            var charge = new Charge { Id = Guid.NewGuid(), CreditboxToken = terminal.CreditboxToken, Details = details };
            charges.Add(charge.Id, charge);
            return charge;
        }

        /// <summary>
        /// Spreads the amount over the payments: the later ones get the even share to the cent,
        /// and the first gets the rest, unless a first amount is given.
        /// </summary>
        private static void Split(TransactionFullDetailsEMV details, int payments, decimal firstAmount)
        {
            if (payments < 2)
                return;

            details.NumOfPayment = payments;
            details.FirstAmount = firstAmount != 0 ? firstAmount : details.Amount - Math.Round(details.Amount / payments, 2) * (payments - 1);
            details.NonFirstAmount = Math.Round((details.Amount - details.FirstAmount) / (payments - 1), 2);
        }

        /// <summary>
        /// Why a card read on the pinpad cannot be charged, or null when it can.
        /// </summary>
        private string Check(Guid creditboxToken, clsInput input)
        {
            if (Find(creditboxToken) == null)
                return "Unknown creditbox " + creditboxToken;
            return string.IsNullOrEmpty(input?.clientInputPan) ? "No card data" : null;
        }

        /// <summary>
        /// Puts the service's answer to a step into the global state sent back to the device.
        /// </summary>
        private static clsGlobal Answer(clsGlobal global, string message)
        {
            global.outputObj = new clsOutput { ashStatusDes = new clsTag { valueTag = message } };
            return global;
        }

        private Terminal Find(Guid creditboxToken)
        {
            return data.Terminals.FirstOrDefault(t => t.CreditboxToken == creditboxToken);
        }

        private Terminal Find(string creditboxToken)
        {
            return Guid.TryParse(creditboxToken, out Guid token) ? Find(token) : null;
        }

        private TokenDetails CardOf(Guid creditboxToken, Guid token)
        {
            return tokens.TryGetValue(token, out var saved) && saved.CreditboxToken == creditboxToken ? saved.Card : null;
        }

        private static bool IsUPay(Terminal terminal, string username, string password)
        {
            return terminal.Details.IsUpay && terminal.Details.UPayUsername == username && terminal.Details.UPayPassword == password;
        }

        private IEnumerable<Charge> InDeposit(Guid depositId)
        {
            return charges.Values.Where(c => c.DepositId == depositId);
        }

        /// <summary>
        /// A report of charges, one Id#Date#Amount#CardNum#AuthNum record each, joined by ";".
        /// </summary>
        private static string Lines(IEnumerable<Charge> list)
        {
            return string.Join(";", list.Select(c => c.Id + "#" + c.Details.TransactionDateTime.ToString(DateFormat) + "#" + c.Details.Amount + "#" + c.Details.CardNum + "#" + c.Details.AuthNum));
        }

        /// <summary>
        /// Turns a YYMM due date into MMYY.
        /// </summary>
        private static string MonthYear(string yearMonth)
        {
            return yearMonth?.Length >= 4 ? yearMonth.Substring(2, 2) + yearMonth.Substring(0, 2) : string.Empty;
        }

        /// <summary>
        /// One of the device files that EMVDeviceInit sends, naming the terminal it is for.
        /// </summary>
        private static string Document(string name, Terminal terminal)
        {
            return "<" + name + " TerminalNum=\"" + terminal.Status.TerminalNum + "\" TerminalName=\"" + terminal.Status.TerminalName + "\" />";
        }
    }
}
