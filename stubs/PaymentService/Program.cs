// Stand-in for the payment provider's web services: the EMV, Quadaza, iCredit and pinpad REST
// services that EMVClient calls, answered from data.json and from what earlier requests stored.
// Start it with: dotnet run --project stubs/PaymentService -- --urls http://127.0.0.1:5080

using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using EMVClient;

namespace PaymentService
{
    /// <summary>
    /// Serves each method as a POST of the library's JSON on its base path plus the method name.
    /// </summary>
    static class Program
    {
        private const string Emv = "/api/EMVRestApiService.svc/";
        private const string Quadaza = "/api/QuadazaRestAPIService.svc/";
        private const string Pci = "/api/iCreditRestApiService.svc/";
        private const string PinPad = "/PinPad/PinPadRestApiService.svc/";

        static void Main(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            var data = Json.Read<Data>(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data.json")));
            var provider = new Provider(data);

            Serve<EMVDeviceInitRequest, EMVDeviceInitResponse>(app, Emv + "EMVDeviceInit", provider.EMVDeviceInit);
            Serve<EMVAshGenRequest, ChargeResult>(app, Emv + "EMVAshGen", provider.EMVAshGen);
            Serve<EMVAshStartRequest, EMVAshStartResponse>(app, Emv + "EMVAshStart", provider.EMVAshStart);
            Serve<EMVAshAuthRequest, EMVAshAuthResponse>(app, Emv + "EMVAshAuth", provider.EMVAshAuth);
            Serve<EMVAshEndRequest, ChargeResult>(app, Emv + "EMVAshEnd", provider.EMVAshEnd);
            app.MapPost(Emv + "CurrencyList", () => Results.Bytes(Json.Write(data.Currencies), "application/json"));

            Serve<DepositCreditboxRequest, DepositCreditboxResponse>(app, Quadaza + "DepositCreditbox", provider.DepositCreditbox);
            Serve<CheckTerminalStatusRequest, TerminalStatusDTO>(app, Quadaza + "CheckTerminalStatus", provider.CheckTerminalStatus);
            Serve<TokenRequest, TokenDetails>(app, Quadaza + "GetTokenDetails", provider.GetTokenDetails);
            Serve<UPayCalculateCommissionRequest, UPayCalculateCommissionResponse>(app, Quadaza + "UPayCalculateCommission", provider.UPayCalculateCommission);
            Serve<TerminalDetailsRequestDTO, TerminalDetailsResponseDTO>(app, Quadaza + "TerminalDetails", provider.TerminalDetails);
            Serve<AuthenticateUserRequestDTO, AuthenticateUserResponseDTO>(app, Quadaza + "AuthenticateUser", provider.AuthenticateUser);
            Serve<ReportRequestDTO, ReportResponseDTO>(app, Quadaza + "DepositList", provider.DepositList);
            Serve<ReportRequestDTO, ReportResponseDTO>(app, Quadaza + "TransactionList", provider.TransactionList);
            Serve<DepositDetailsRequestDTO, DepositDetailsResponseDTO>(app, Quadaza + "DepositDetails", provider.DepositDetails);

            Serve<TransactionDetailsRequest, TransactionFullDetailsEMV>(app, Pci + "GetTransactionDetails/EMV", provider.GetTransactionDetails);
            Serve<ChargeSimpleRequest, ChargeResultEMV>(app, Pci + "ChargeSimple/EMV", provider.ChargeSimple);
            Serve<ChargeSimpleUPayRequest, ChargeResultEMV>(app, Pci + "ChargeSimpleUPay/EMV", provider.ChargeSimpleUPay);

            Serve<WebChargePinPadRequest, WebChargePinPadResponse>(app, PinPad + "ChargePinPad", provider.ChargePinPad);
            Serve<GetCreditboxPinPadRequest, GetCreditboxPinPadResponse>(app, PinPad + "GetCreditboxPinPad", provider.GetCreditboxPinPad);

            app.Run();
        }

        /// <summary>
        /// Answers one method, one request at a time; a null answer, for an id that is not known,
        /// is sent as 404.
        /// </summary>
        private static void Serve<TRequest, TResponse>(WebApplication app, string path, Func<TRequest, TResponse> answer)
        {
            app.MapPost(path, async (HttpRequest request) =>
            {
                var body = new MemoryStream();
                await request.Body.CopyToAsync(body);
                TResponse response;
                lock (app)
                    response = answer(Json.Read<TRequest>(body.ToArray()));
                return response == null ? Results.NotFound() : Results.Bytes(Json.Write(response), "application/json");
            });
        }
    }

    /// <summary>
    /// Writes and reads JSON with DataContractJsonSerializer, as the library does.
    /// </summary>
    static class Json
    {
        internal static byte[] Write(object value)
        {
            var stream = new MemoryStream();
            new DataContractJsonSerializer(value.GetType()).WriteObject(stream, value);
            return stream.ToArray();
        }

        internal static T Read<T>(byte[] json)
        {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(json));
        }
    }
}
