/*
 * Exposes static entry points that a host program calls with wide-string, StringBuilder and ref
 * parameters to run card payments and query the payment backend. Init downloads device
 * configuration into a working directory and starts the pinpad. ChargePinPad then drives the
 * pinpad through a start, authorize and end sequence, passing each step to iCredit server calls
 * and copying state back and forth between local and web-side objects. Most other methods POST one
 * JSON body, built with DataContractJsonSerializer, to a base URL read from app settings, then
 * copy the deserialized reply into the caller's buffers. Nearly every body runs inside a try that
 * turns any exception into false or -1 instead of throwing to the caller.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Net;
using System.IO;

namespace EMVClient
{
    /// <summary>
    /// Holds no fields, and all members are static, so calls share no state through this class. The
    /// one process-wide setting it changes is ServicePointManager.SecurityProtocol, which most
    /// methods set again before their network work.
    /// </summary>
    public class Interface
    {
        /// <summary>
        /// Returns true only when the config download reports res 0, all three payloads are written
        /// to disk, and PinPad.Init itself returns true. A creditboxToken that does not parse as a
        /// GUID throws in Guid.Parse and ends as false through the catch.
        /// </summary>
        public static bool Init(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken
            )
        {
            // SecurityProtocol is a static on ServicePointManager, so the value set here applies
            // to every later HTTPS connection the process opens, not just to this call.
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Get EMV device config
                EMVDeviceInitResponse configRes = iCredit.EMVDeviceInit(
                    new EMVDeviceInitRequest
                    {
                        CreditboxToken = Guid.Parse(creditboxToken)
                    }
                    );
                // Any nonzero res returns false before the working directory is touched, so files
                // written by an earlier successful Init stay as they were.
                if (configRes.res != 0)
                {
                    // Failed to retrieve config.xml
                    return false;
                }

                // Create Working Directory (if not exists)
                if (!Directory.Exists(Config.GetAppSetting("WORKING_DIRECTORY")))
                    Directory.CreateDirectory(Config.GetAppSetting("WORKING_DIRECTORY"));
                // Store config.xml
                File.WriteAllText(Config.GetAppSetting("WORKING_DIRECTORY") + @"\Config.xml", configRes.config);
                // The three files are written one after another, with each path built by joining
                // the directory setting and a backslash name. A write error partway through leaves
                // the earlier files replaced and the later ones as they were, and Init then
                // returns false through the catch.
                File.WriteAllText(Config.GetAppSetting("WORKING_DIRECTORY") + @"\BinTable.xml", configRes.bintable);
                File.WriteAllText(Config.GetAppSetting("WORKING_DIRECTORY") + @"\CAKey.xml", configRes.cakey);

                // The files are on disk before PinPad.Init runs, and its bool becomes Init's
                // result unchanged.
                return PinPad.Init();
            }
            catch (Exception)
            {
                // Something went wrong
                return false;
            }
        }

        /// <summary>
        /// Sets the protocol and hands off to PinPad.UpdateVersion. Any exception it throws becomes
        /// false rather than reaching the caller.
        /// </summary>
        public static bool UpdateVersion()
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                return PinPad.UpdateVersion();
            }
            catch (Exception)
            {
                // Something went wrong
                return false;
            }
        }

        /// <summary>
        /// Runs one card-present charge. The arguments become string fields of a local input object
        /// and a mirrored web-side input, and the pinpad is started. Depending on the card entry
        /// mode, either a single server call completes the sale, or a start, on-device
        /// authorization and end exchange runs against the server. The final ChargeResult, if any,
        /// is copied field by field into the caller's buffers. The return is 0 when the flow
        /// reaches the end and -1 on an early stop or exception. The payment outcome itself is
        /// carried in ResponseStatus.
        /// </summary>
        public static int ChargePinPad([MarshalAs(UnmanagedType.LPWStr)] string AuthNum,
                                       bool CreateToken,
                                       int CreditTerms,
                                       int Currency,
                                       double FirstAmount,
                                       [MarshalAs(UnmanagedType.LPWStr)] string Id,
                                       int NumOfPayment,
                                       int ParamJ,
                                       int TransactionType,
                                       [MarshalAs(UnmanagedType.LPWStr)] string CreditboxToken,
                                       double Amount,
                                       [MarshalAs(UnmanagedType.LPWStr)] string UniqueNum,

                                       StringBuilder ResponseAddData,
                                       ref double ResponseAmount,
                                       ref int ResponseApprovalBy,
                                       StringBuilder ResponseApprovalReason,
                                       StringBuilder ResponseAuthNum,
                                       ref int ResponseCardLabel,
                                       StringBuilder ResponseCardName,
                                       StringBuilder ResponseCardNum,
                                       ref int ResponseCardProducer,
                                       StringBuilder ResponseClubCode,
                                       ref int ResponseCochavAmount,
                                       ref int ResponseCode,
                                       ref int ResponseCreditTerms,
                                       ref int ResponseCurrency,
                                       StringBuilder ResponseCustomerTransactionId,
                                       ref int ResponseDefrayelCompany,
                                       StringBuilder ResponseErrorMessage,
                                       StringBuilder ResponseExpDate_MMYY,
                                       StringBuilder ResponseExtraInformation,
                                       StringBuilder ResponseFileNum,
                                       ref double ResponseFirstAmount,
                                       ref int ResponseForeignSign,
                                       ref double ResponseNonFirstAmount,
                                       ref int ResponseNumOfPayment,
                                       ref int ResponseParamJ,
                                       ref int ResponseRegisterNum,
                                       ref int ResponseSerialNum,
                                       StringBuilder ResponseSolekSapak,
                                       ref int ResponseStatus,
                                       StringBuilder ResponseTerminalName,
                                       StringBuilder ResponseTerminalNum,
                                       StringBuilder ResponseToken,
                                       ref int ResponseTransactionType,
                                       StringBuilder ResponseVersion,
                                       StringBuilder ResponseUniqueNum,
                                       StringBuilder ResponseTransactionDatetime,
                                       StringBuilder ResponseUID,
                                       StringBuilder ResponseRRN,
                                       StringBuilder ResponseATC,
                                       StringBuilder ResponseCardSeqNumber,
                                       StringBuilder ResponseAID,
                                       StringBuilder ResponseTSI,
                                       StringBuilder ResponseARC,
                                       StringBuilder ResponseTVR
            )
        {
            // HTTPS TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

            // These four objects are created before the try so that the catch block can still hand
            // them to ForceStop when anything inside fails.
            EmvInterface.clsRequestTreatment c = new EmvInterface.clsRequestTreatment();
            EmvInterface.clsInput input = new EmvInterface.clsInput();
            EmvPinpad.clsPinPad pinpad = new EmvPinpad.clsPinPad();
            EmvInterface.clsGlobal global = new EmvInterface.clsGlobal();

            // The web-side copy of input. Every field set on input below is copied here right
            // after it is set, because the server requests carry this object and not input.
            EmvInterface.EMVWeb.clsInput ashInput = new EmvInterface.EMVWeb.clsInput();

            // Stays null when the flow ends without a final server result. The copying at the end
            // then falls back to empty strings, zeros, and a status of -1.
            ChargeResult cashGenResult = null;

            try
            {
                // The caller's buffers and status are emptied first, so that nothing from an
                // earlier call survives. The fields below are then only appended to.
                ResponseStatus = 0;
                ResponseAddData.Clear();
                ResponseApprovalReason.Clear();
                ResponseAuthNum.Clear();
                ResponseCardName.Clear();
                ResponseCardNum.Clear();
                ResponseClubCode.Clear();
                ResponseCustomerTransactionId.Clear();
                ResponseErrorMessage.Clear();
                ResponseExpDate_MMYY.Clear();
                ResponseExtraInformation.Clear();
                ResponseFileNum.Clear();
                ResponseSolekSapak.Clear();
                ResponseTerminalName.Clear();
                ResponseTerminalNum.Clear();
                ResponseToken.Clear();
                ResponseVersion.Clear();
                ResponseUniqueNum.Clear();
                ResponseTransactionDatetime.Clear();
                ResponseUID.Clear();
                ResponseRRN.Clear();
                ResponseATC.Clear();
                ResponseCardSeqNumber.Clear();
                ResponseAID.Clear();
                ResponseTSI.Clear();
                ResponseARC.Clear();
                ResponseTVR.Clear();

                // The port, working directory and driver type are read from app settings on each
                // call. The configured type name goes through Config.GetPinPadType before it
                // reaches c.
                c.serialCommPort = Config.GetAppSetting("PINPAD_COMM_PORT");
                c.path.workingDirectory = Config.GetAppSetting("WORKING_DIRECTORY");
                c.pinpadDriverType = Config.GetPinPadType(Config.GetAppSetting("PINPAD_TYPE"));
                // Transaction Details
                if (TransactionType == 51)
                    // Replace PreAuthorized with Charge
                    TransactionType = 53;
                // This value can be replaced below: with "1" when Currency is anything but 1.
                input.creditTerms = CreditTerms.ToString();
                ashInput.creditTerms = input.creditTerms;
                // PadLeft makes single-digit types two characters wide, so 2 becomes "02" while 53
                // stays "53".
                input.tranType = TransactionType.ToString().PadLeft(2, '0');
                ashInput.tranType = input.tranType;
                // Amounts travel as whole minor units. A product such as 19.99 × 100 can come out
                // just under 1999 in double arithmetic, and the int cast alone would truncate it
                // to 1998; rounding first yields 1999. The cast limits amounts to int.MaxValue
                // minor units, 21,474,836.47 in major units.
                input.amount = ((int)Math.Round(Amount * 100, 0)).ToString();
                ashInput.amount = input.amount;
                // A null Id, and a null UniqueNum just below, become empty strings, so these input
                // fields never carry null.
                input.id = Id ?? string.Empty;
                ashInput.id = input.id;
                input.clientInputPan = "PinPad";
                ashInput.clientInputPan = input.clientInputPan;
                // ParamJ is sent as text, and the later branches compare input.parameterJ as text:
                // "2" stops after the start step, and "5" skips the final server call.
                input.parameterJ = ParamJ.ToString();
                ashInput.parameterJ = input.parameterJ;
                // UniqueNum travels as addendum1. It is sent as given, with no padding or length
                // handling here.
                input.addendum1 = UniqueNum ?? string.Empty;
                ashInput.addendum1 = input.addendum1;
                // Every request from this method carries the fixed mti "100". It is later copied
                // again into ashInput along with the rest of input before the final call.
                input.mti = "100";
                ashInput.mti = input.mti;
                // A non-empty AuthNum is sent as authorizationNo together with
                // authorizationCodeManpik "5". With a null or empty AuthNum, both fields keep
                // whatever defaults the input classes give them.
                if (!string.IsNullOrEmpty(AuthNum))
                {
                    input.authorizationNo = AuthNum;
                    ashInput.authorizationNo = input.authorizationNo;
                    input.authorizationCodeManpik = "5";
                    ashInput.authorizationCodeManpik = input.authorizationCodeManpik;
                }
                // The installment fields are filled only for more than one payment. With 0 or 1
                // payments they keep their defaults unless the credit-terms or currency branches
                // below set them.
                if (NumOfPayment > 1)
                {
                    int iPaymentsNo = NumOfPayment;
                    double d_FirstAmount;
                    if (FirstAmount == 0)
                    {
                        // With no first amount given, the total is split evenly and the first
                        // payment absorbs the rounding remainder. For 100 over 3 the share is
                        // 33.33, and 33.33 × 3 is not 100, so the first becomes 100 − 66.66 =
                        // 33.34.
                        d_FirstAmount = Math.Round(Amount / iPaymentsNo, 2);
                        // The test is exact equality on doubles. When it fails only by
                        // representation error, the recomputed first amount differs from the even
                        // share by a tiny fraction, which the Math.Round to minor units below
                        // absorbs. For 90 over 3 the share is 30 and 30 × 3 = 90, so the first
                        // payment matches the others.
                        if (d_FirstAmount * iPaymentsNo != Amount)
                            d_FirstAmount = Amount - (d_FirstAmount * (iPaymentsNo - 1));
                        // The first payment in minor units, so 33.34 is sent as "3334".
                        input.firstPayment = ((int)Math.Round(d_FirstAmount * 100, 0)).ToString();
                        ashInput.firstPayment = input.firstPayment;
                    }
                    else
                    {
                        // A caller-supplied first amount is sent as given, and d_FirstAmount keeps
                        // it so the later-payment split below works from the same value.
                        input.firstPayment = ((int)Math.Round(FirstAmount * 100, 0)).ToString();
                        ashInput.firstPayment = input.firstPayment;
                        d_FirstAmount = FirstAmount;
                    }
                    // Each later payment is the rest of the total divided by the count after the
                    // first, in minor units, truncated by the int cast. With 100, 3 payments and a
                    // first of 33.34, that is (66.66 / 2) × 100, sent as "3333". The rest is taken in
                    // decimal, so that 2.30 less a first of 1.15 is sent as "115", not "114".
                    decimal dec_otherAmount = (int)(((decimal)Amount - (decimal)d_FirstAmount) / (iPaymentsNo - 1) * 100);
                    // The decimal holds an integral value converted from int, so ToString prints
                    // no decimal point: 3333 is sent as "3333".
                    input.notFirstPayment = dec_otherAmount.ToString();
                    ashInput.notFirstPayment = input.notFirstPayment;
                    // noPayments counts the payments after the first, so NumOfPayment 3 sends "2".
                    // The credit-terms branch below may replace it with the full count.
                    input.noPayments = (iPaymentsNo - 1).ToString();
                    ashInput.noPayments = input.noPayments;
                }
                // For credit terms 2, 5 and 6 the installment split is dropped. Both payment
                // amounts are emptied, and noPayments carries the full NumOfPayment instead of one
                // less. This runs after the split above, so it overrides it.
                if (CreditTerms == 2 || CreditTerms == 5 || CreditTerms == 6)
                {
                    input.firstPayment = "";
                    ashInput.firstPayment = input.firstPayment;
                    input.notFirstPayment = "";
                    ashInput.notFirstPayment = input.notFirstPayment;
                    // NumOfPayment 3 sends "3" here, against "2" from the installment branch. It
                    // also sets noPayments when NumOfPayment is 0 or 1, which the installment
                    // branch left alone.
                    input.noPayments = NumOfPayment.ToString();
                    ashInput.noPayments = input.noPayments;
                }
                // Currency 1 keeps the caller's credit terms and installment amounts. Currency 2
                // and every other code force credit terms "1" and empty both payment amounts, but
                // noPayments keeps whatever the branches above set.
                if (Currency == 1)
                {
                    input.currency = "376";
                    ashInput.currency = input.currency;
                }
                else if (Currency == 2)
                {
                    input.currency = "840";
                    ashInput.currency = input.currency;
                    // Forcing credit terms here also covers a credit-terms value of 2, 5 or 6
                    // handled above, so the caller's terms never reach the server for this
                    // currency.
                    input.creditTerms = "1";
                    ashInput.creditTerms = input.creditTerms;
                    input.firstPayment = "";
                    ashInput.firstPayment = input.firstPayment;
                    input.notFirstPayment = "";
                    ashInput.notFirstPayment = input.notFirstPayment;
                }
                else
                {
                    // Any other Currency value is used as an index into iCredit.CurrencyList. Any
                    // exception from this lookup is caught below and reported as status 999 after
                    // ForceStop.
                    input.currency = iCredit.CurrencyList()[Currency];
                    ashInput.currency = input.currency;
                    input.creditTerms = "1";
                    ashInput.creditTerms = input.creditTerms;
                    input.firstPayment = "";
                    ashInput.firstPayment = input.firstPayment;
                    input.notFirstPayment = "";
                    ashInput.notFirstPayment = input.notFirstPayment;
                }
                // If the pinpad fails to start, no server call is made and ResponseStatus stays 0.
                if (!PinPad.PinPadStart(ref c, ref global, ref input, ref pinpad))
                {
                    // This exit returns before any ForceStop call, with only the message filled in
                    // and the response numbers left as they were.
                    ResponseErrorMessage.Append("Failed to start pinpad");
                    return -1;
                }

                // Fresh web-side pinpad and global objects. ashGlobal carries no server state
                // until the EMVAshStart or EMVAshAuth replies replace it.
                EmvInterface.EMVWeb.clsPinPad ashPinPad = new EmvInterface.EMVWeb.clsPinPad();
                EmvInterface.EMVWeb.clsGlobal ashGlobal = new EmvInterface.EMVWeb.clsGlobal();

                // In every CopyObjTo call, the result is cast to the type of the first argument
                // and assigned back to it, so the first argument is the destination and the second
                // the source.
                ashPinPad = (EmvInterface.EMVWeb.clsPinPad)c.CopyObjTo(ashPinPad, pinpad);
                ashInput.clientInputPan = input.clientInputPan;
                // The entry mode is copied here, after PinPadStart, because the branch below reads
                // the value the start step left in input.
                ashInput.panEntryMode = input.panEntryMode;

                // The entry mode chooses the flow. Any value other than 40, 5 or 7 makes one
                // EMVAshGen call and closes the pinpad; those three run the start, authorize and
                // end exchange. Convert.ToInt32 returns 0 for null, which takes the single-call
                // path, and throws on non-numeric text, which ends in the catch.
                if (Convert.ToInt32(input.panEntryMode) != 40 && Convert.ToInt32(input.panEntryMode) != 5 &&
                    Convert.ToInt32(input.panEntryMode) != 7)
                {
                    // The single call sends the global and input but no pinpad object. Its result
                    // is what later fills the response buffers.
                    cashGenResult = iCredit.EMVAshGen(new EMVAshGenRequest
                    {
                        createToken = CreateToken,
                        CreditboxToken = new Guid(CreditboxToken),
                        global = ashGlobal,
                        input = ashInput,
                    });
                    // PinPadEnd's return value is not used on this path. PinPadFinishTransaction
                    // still runs after the branch, with the approval flag taken from the EMVAshGen
                    // result.
                    c.PinPadEnd(input, ref pinpad);
                }
                else
                {
                    // Start step: the server receives the pinpad state left by PinPadStart and
                    // answers with updated global and pinpad objects.
                    EMVAshStartResponse ashStartRes = iCredit.EMVAshStart(new EMVAshStartRequest
                    {
                        CreditboxToken = new Guid(CreditboxToken),
                        global = ashGlobal,
                        input = ashInput,
                        pinpad = ashPinPad
                    });

                    // The reply becomes the current state on both sides. The web-side objects are
                    // replaced outright, and the local ones are refilled from them with CopyObjTo,
                    // so the device calls below work from the server's values.
                    ashGlobal = ashStartRes.global;
                    ashPinPad = ashStartRes.pinpad;
                    global = (EmvInterface.clsGlobal)c.CopyObjTo(global, ashStartRes.global);
                    pinpad = (EmvPinpad.clsPinPad)c.CopyObjTo(pinpad, ashStartRes.pinpad);

                    // The flow continues only when the start result is 777 and parameterJ is not
                    // "2". Otherwise the pinpad is stopped, ResponseStatus gets the start result,
                    // and the server's status description, or an empty string, goes to the
                    // message. A start result of 777 with parameterJ "2" also stops here, with
                    // status 777.
                    if (ashStartRes.res != 777 || input.parameterJ == "2")
                    {
                        c.ForceStop(input, pinpad, ref global, false);
                        ResponseStatus = ashStartRes.res;
                        ResponseErrorMessage.Append(ashStartRes?.global?.outputObj?.ashStatusDes?.valueTag ?? "");
                        return -1;
                    }

                    // Authorization on the device itself. Its result decides whether the server
                    // authorization call below is made.
                    int res = c.PinPadAuth(input, ref pinpad);

                    // When the device step sets bStopExamine, the transaction ends at once with a
                    // forced stop, before any server authorization and without a ResponseStatus
                    // value.
                    if (pinpad.bStopExamine)
                    {
                        c.ForceStop(input, pinpad, ref global, true);
                        ResponseErrorMessage.Append("bStopExamine");
                        return -1;
                    }
                    // These defaults hold when the device step does not return 777. In that case
                    // no server authorization is made, and if the end step then does not return
                    // 777 either, the caller gets status -1 with an empty message.
                    int ashAuthResult = -1;
                    string ashAuthError = string.Empty;
                    if (res == 777)
                    {
                        ashPinPad = (EmvInterface.EMVWeb.clsPinPad)c.CopyObjTo(ashPinPad, pinpad);
                        // Server authorization sends the pinpad state just refreshed from the
                        // device step, together with the global and input from the start step.
                        EMVAshAuthResponse ashAuthRes = iCredit.EMVAshAuth(new EMVAshAuthRequest
                        {
                            CreditboxToken = new Guid(CreditboxToken),
                            pinpad = ashPinPad,
                            global = ashGlobal,
                            input = ashInput
                        });

                        // The result and status text are kept for the fallback below. There they
                        // become ResponseStatus and the message when the flow does not go on to
                        // EMVAshEnd.
                        ashAuthResult = ashAuthRes?.res ?? -1;
                        ashAuthError = ashAuthRes?.global?.outputObj?.ashStatusDes?.valueTag ?? "";
                        ashPinPad = ashAuthRes.pinpad;
                        ashGlobal = ashAuthRes.global;
                        // Server state flows back to the local objects before PinPadEnd, so the
                        // end step runs on the pinpad and global returned by the server.
                        pinpad = (EmvPinpad.clsPinPad)c.CopyObjTo(pinpad, ashPinPad);
                        global = (EmvInterface.clsGlobal)c.CopyObjTo(global, ashAuthRes.global);
                    }
                    int pinPadEndRes = c.PinPadEnd(input, ref pinpad);
                    // EMVAshEnd is called whenever the end step returns 777 and parameterJ is not
                    // "5", whether or not the server authorization ran. With parameterJ "5", or
                    // any other end result, no final server call is made, and the caller gets the
                    // authorization result and text instead.
                    if (pinPadEndRes == 777 && input.parameterJ != "5")
                    {
                        // All three web-side objects are refreshed from local state after the end
                        // step, so the final request carries the latest device values. ashInput is
                        // overwritten from input as a whole here, not field by field.
                        ashPinPad = (EmvInterface.EMVWeb.clsPinPad)c.CopyObjTo(ashPinPad, pinpad);
                        ashInput = (EmvInterface.EMVWeb.clsInput)c.CopyObjTo(ashInput, input);
                        ashGlobal = (EmvInterface.EMVWeb.clsGlobal)c.CopyObjTo(ashGlobal, global);
                        // charge or preauthorized
                        cashGenResult = iCredit.EMVAshEnd(new EMVAshEndRequest
                        {
                            createToken = CreateToken,
                            CreditboxToken = new Guid(CreditboxToken),
                            global = ashGlobal,
                            input = ashInput,
                            pinpad = ashPinPad,
                        });
                    }
                    else
                    {
                        // A status set here survives the rule below only if it is positive. Zero
                        // or a negative value is replaced by the final result's status, and that
                        // result is null on this path, which gives -1.
                        ResponseStatus = ashAuthResult;
                        ResponseErrorMessage.Append(ashAuthError);
                    }
                }

                // This is reached on every path that gets past the early returns. The flag is true
                // only when a final result exists with status 0, so a missing result counts as not
                // approved.
                c.PinPadFinishTransaction(input, pinpad, cashGenResult?.status == 0);

                // A positive status from an earlier step wins. Otherwise the final result's status
                // is used, or -1 when there is none: an authorization fallback of 12 stays 12,
                // while -1 stays -1 through the null result.
                if (ResponseStatus <= 0)
                    ResponseStatus = cashGenResult?.status ?? -1;
                // An earlier message, such as the authorization status text, takes priority over
                // the final result's error message.
                if (ResponseErrorMessage.ToString() == string.Empty)
                    ResponseErrorMessage.Append(cashGenResult?.details?.error_message ?? string.Empty);
                // Every buffer was emptied at the start and is appended to once here, so each ends
                // up holding exactly the server's value or an empty string.
                ResponseAddData.Append(cashGenResult?.details?.add_data ?? string.Empty);
                ResponseAuthNum.Append(cashGenResult?.details?.approval_num ?? string.Empty);
                ResponseApprovalReason.Append(cashGenResult?.details?.approval_reason ?? string.Empty);
                ResponseCardName.Append(cashGenResult?.details?.card_name ?? string.Empty);
                ResponseCardNum.Append(cashGenResult?.details?.card_num ?? string.Empty);
                ResponseClubCode.Append(cashGenResult?.details?.club_code ?? string.Empty);
                // The customer transaction id and the token are formatted with ToString. With a
                // null result, the ?. chain yields null for the whole expression, and the empty
                // string is used.
                ResponseCustomerTransactionId.Append(cashGenResult?.CustomerTransactionId.ToString() ?? string.Empty);
                ResponseExpDate_MMYY.Append(cashGenResult?.details?.card_due_date ?? string.Empty);
                ResponseExtraInformation.Append(cashGenResult?.details?.extra_information ?? string.Empty);
                ResponseFileNum.Append(cashGenResult?.details?.file_num ?? string.Empty);
                ResponseTerminalName.Append(cashGenResult?.details?.terminal_name ?? string.Empty);
                ResponseTerminalNum.Append(cashGenResult?.details?.terminal_num ?? string.Empty);
                ResponseToken.Append(cashGenResult?.token.ToString() ?? string.Empty);
                ResponseSolekSapak.Append(cashGenResult?.details?.solek_sapak ?? string.Empty);
                ResponseVersion.Append(cashGenResult?.details?.version ?? string.Empty);
                ResponseUniqueNum.Append(cashGenResult?.details?.uniq_num ?? string.Empty);
                // The "/" in this custom format is replaced by the current culture's date
                // separator, so the text can differ between machines with different locale
                // settings.
                ResponseTransactionDatetime.Append(cashGenResult?.details?.transaction_datetime.ToString("dd/MM/yyyy HH:mm:ss") ?? string.Empty);
                ResponseUID.Append(cashGenResult?.details?.uid ?? string.Empty);
                ResponseRRN.Append(cashGenResult?.details?.rrn ?? string.Empty);
                ResponseATC.Append(cashGenResult?.details?.atc ?? string.Empty);
                ResponseCardSeqNumber.Append(cashGenResult?.details?.card_seq_number ?? string.Empty);
                ResponseAID.Append(cashGenResult?.details?.aid ?? string.Empty);
                ResponseTSI.Append(cashGenResult?.details?.tsi ?? string.Empty);
                ResponseARC.Append(cashGenResult?.details?.arc ?? string.Empty);
                ResponseTVR.Append(cashGenResult?.details?.tvr ?? string.Empty);
                // Numeric fields fall back to 0 when there is no result, so a zero here does not
                // by itself show approval. ResponseStatus is the field that tells the outcome.
                ResponseApprovalBy = cashGenResult?.details?.approval_by ?? 0;
                ResponseCardLabel = cashGenResult?.details?.card_lable ?? 0;
                ResponseCardProducer = cashGenResult?.details?.card_producer ?? 0;
                ResponseCochavAmount = cashGenResult?.details?.stars_amount ?? 0;
                ResponseCode = cashGenResult?.details?.credit_code ?? 0;
                ResponseCreditTerms = cashGenResult?.details?.credit_terms ?? 0;
                // ResponseCurrency echoes the caller's Currency argument rather than a value from
                // the server.
                ResponseCurrency = Currency;
                ResponseDefrayelCompany = cashGenResult?.details?.defrayel_company ?? 0;
                ResponseForeignSign = cashGenResult?.details?.forigen_sign ?? 0;
                ResponseNumOfPayment = cashGenResult?.details?.num_of_payment ?? 0;
                ResponseParamJ = cashGenResult?.details?.param_j ?? 0;
                ResponseRegisterNum = cashGenResult?.details?.register_num ?? 0;
                ResponseSerialNum = cashGenResult?.details?.serial_num ?? 0;
                ResponseTransactionType = cashGenResult?.details?.transaction_type ?? 0;
                ResponseAmount = (double)(cashGenResult?.details?.amount ?? 0);
                ResponseNonFirstAmount = (double)(cashGenResult?.details?.non_first_amount ?? 0);
                ResponseFirstAmount = (double)(cashGenResult?.details?.first_amount ?? 0);
            }
            catch (Exception e)
            {
                // Any exception, including a bad CreditboxToken GUID or a failed server call,
                // stops the pinpad and reports status 999 with the full exception text. The text
                // is appended after whatever message was already written.
                c.ForceStop(input, pinpad, ref global, false);
                ResponseStatus = 999;
                ResponseErrorMessage.Append(e.ToString());
                return -1;
            }

            // 0 means the flow ran to the end, not that the payment was approved. Approval is read
            // from ResponseStatus.
            return 0;
        }

        /// <summary>
        /// Posts the terminal token to the DepositCreditbox endpoint and returns the deposit id and
        /// status from the reply. The token must parse as a GUID; Guid.Parse throws otherwise, and
        /// the catch turns that into -1.
        /// </summary>
        public static int DepositTransactions(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            StringBuilder depositId,
            ref int status)
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Only depositId is cleared. status keeps the caller's value until a reply with
                // status OK overwrites it.
                depositId.Clear();

                // The endpoint name is appended to the configured base URL by plain concatenation,
                // so the setting has to end in a slash for the path to join as a separate segment.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("QuadazaRestAPIService") + @"DepositCreditbox")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                // The body is serialized into memory, then read back as a string from position 0,
                // which is why the Position reset is needed. It is then encoded as UTF-8 to get
                // the exact byte array and count for the request.
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DepositCreditboxRequest));
                ser.WriteObject(mem, new DepositCreditboxRequest { CreditboxToken = Guid.Parse(creditboxToken) });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                // HttpWebRequest needs ContentLength set before GetRequestStream, and the bytes
                // written below must match it exactly.
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DepositCreditboxResponse));
                // GetResponse throws a WebException for error statuses such as 404 or 500, so
                // those reach the catch and give -1. The non-OK branch sees only other statuses
                // that GetResponse returns normally, and it returns 0 with depositId left empty.
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (DepositCreditboxResponse)deSer.ReadObject(resp.GetResponseStream());
                        // The deposit id is appended as its ToString text. DepositDetails later
                        // takes a deposit id string that it parses as a GUID.
                        depositId.Append(output.Id.ToString());
                        status = output.Status;
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// Fetches terminal details for a token and copies each string field of the reply into the
        /// caller's buffers, with Type set from the reply. Unlike the deposit calls, the token is
        /// sent as the raw string without GUID parsing, so a malformed token reaches the server
        /// instead of failing locally.
        /// </summary>
        public static int CheckTerminalStatus(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            StringBuilder terminalName,
            StringBuilder terminalNum,
            StringBuilder terminalStatus,
            StringBuilder terminalEndDate,
            StringBuilder version,
            StringBuilder isracardSapak,
            StringBuilder isracardTel,
            StringBuilder calSapak,
            StringBuilder calTel,
            StringBuilder dinersSapak,
            StringBuilder dinersTel,
            StringBuilder amexSapak,
            StringBuilder amexTel,
            StringBuilder leumiSapak,
            StringBuilder leumiTel,
            StringBuilder creditTerms,
            StringBuilder currencies,
            ref int Type
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // All seventeen string buffers are emptied before the request, so after a failure
                // the caller sees empty text rather than a previous terminal's values. Type is not
                // reset and keeps the caller's value.
                terminalName.Clear();
                terminalNum.Clear();
                terminalStatus.Clear();
                terminalEndDate.Clear();
                version.Clear();
                isracardSapak.Clear();
                isracardTel.Clear();
                calSapak.Clear();
                calTel.Clear();
                dinersSapak.Clear();
                dinersTel.Clear();
                amexSapak.Clear();
                amexTel.Clear();
                leumiSapak.Clear();
                leumiTel.Clear();
                creditTerms.Clear();
                currencies.Clear();

                // Same base-URL setting as DepositTransactions, with the CheckTerminalStatus
                // endpoint name joined to it.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("QuadazaRestAPIService") + @"CheckTerminalStatus")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(CheckTerminalStatusRequest));
                ser.WriteObject(mem, new CheckTerminalStatusRequest
                {
                    creditboxToken = creditboxToken
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TerminalStatusDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    // A non-OK status that GetResponse did not throw for returns 0 with every
                    // buffer empty. A caller can tell this apart from a real reply only by the
                    // empty text.
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (TerminalStatusDTO)deSer.ReadObject(resp.GetResponseStream());
                        // StringBuilder.Append with a null string appends nothing, so a field
                        // missing from the JSON leaves its buffer empty.
                        terminalName.Append(output.TerminalName);
                        terminalNum.Append(output.TerminalNum);
                        terminalStatus.Append(output.TerminalStatus);
                        terminalEndDate.Append(output.TerminalEndDate);
                        version.Append(output.Version);
                        isracardSapak.Append(output.IsracardSapak);
                        isracardTel.Append(output.IsracardTel);
                        calSapak.Append(output.CalSapak);
                        calTel.Append(output.CalTel);
                        dinersSapak.Append(output.DinersSapak);
                        dinersTel.Append(output.DinersTel);
                        amexSapak.Append(output.AmexSapak);
                        amexTel.Append(output.AmexTel);
                        leumiSapak.Append(output.LeumiSapak);
                        leumiTel.Append(output.LeumiTel);
                        creditTerms.Append(output.CreditTerms);
                        currencies.Append(output.Currencies);
                        Type = output.Type;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // The exception is caught and discarded, so only -1 reaches the caller, with
                // whichever buffers were already cleared left empty.
                return -1;
            }
        }

        /// <summary>
        /// Looks up the cardholder name, id, card number and due date stored for a card token under
        /// a terminal token. Both tokens are sent as plain strings without GUID parsing.
        /// </summary>
        public static int GetTokenDetails(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            [MarshalAs(UnmanagedType.LPWStr)] string token,
            StringBuilder CardholderName,
            StringBuilder CardholderId,
            StringBuilder CardNumber,
            StringBuilder CardDueDate)
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // The four output buffers are emptied first, so a failed lookup leaves them empty
                // rather than holding the previous card.
                CardholderName.Clear();
                CardholderId.Clear();
                CardNumber.Clear();
                CardDueDate.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("QuadazaRestAPIService") + @"GetTokenDetails")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TokenRequest));
                // The request body carries both tokens under the names the TokenRequest contract
                // gives them.
                ser.WriteObject(mem, new TokenRequest
                {
                    CreditboxToken = creditboxToken,
                    Token = token
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TokenDetails));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    // Returns 0 with empty buffers on a non-OK status that did not throw, which
                    // matches the return for a card with no stored details only if the server
                    // sends empty fields.
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (TokenDetails)deSer.ReadObject(resp.GetResponseStream());
                        CardholderName.Append(output.CardholderName);
                        CardholderId.Append(output.CardholderId);
                        CardNumber.Append(output.CardNumber);
                        CardDueDate.Append(output.CardDueDate);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Asks the commission endpoint for the fee on an amount spread over numOfPayments, sending
        /// the commission-service username, password and commission-on-business flag in the body.
        /// The amount goes out as decimal, and the commission comes back converted to double.
        /// </summary>
        public static int CalculateCommission(
            double amount,
            int numOfPayments,
            bool commissionOnBusiness,
            [MarshalAs(UnmanagedType.LPWStr)] string upayUsername,
            [MarshalAs(UnmanagedType.LPWStr)] string upayPassword,
            ref double commission,
            ref int status)
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // No output is cleared in this method. commission and status keep their incoming
                // values unless a reply with status OK arrives.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("QuadazaRestAPIService") + @"UPayCalculateCommission")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(UPayCalculateCommissionRequest));
                // The double-to-decimal conversion happens as the request object is built; the
                // conversion keeps about 15 significant digits, which covers any amount in minor
                // units well within range.
                ser.WriteObject(mem, new UPayCalculateCommissionRequest
                {
                    Amount = (decimal)amount,
                    NumOfPayments = numOfPayments,
                    UPayCommissionOnBusiness = commissionOnBusiness,
                    UPayPassword = upayPassword,
                    UPayUsername = upayUsername
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(UPayCalculateCommissionResponse));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (UPayCalculateCommissionResponse)deSer.ReadObject(resp.GetResponseStream());
                        // Both ref outputs are set together, only on an OK reply, so a caller sees
                        // either both new values or both old ones.
                        commission = (double)output.Commission;
                        status = output.Status;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Reads a terminal's settings from the service under the second REST base-URL setting:
        /// tokenization, commission on business, the commission-service flag, and its username and
        /// password. The token is sent as a plain string.
        /// </summary>
        public static int iCreditDetails(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            ref bool tokenization,
            ref bool commissionOnBusiness,
            StringBuilder upayUsername,
            StringBuilder upayPassword,
            ref bool isUpay)
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Only the two string buffers are cleared. The three bool outputs keep the
                // caller's values on any failure or non-OK reply.
                upayUsername.Clear();
                upayPassword.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("RivhitiCreditRestAPIService") + @"TerminalDetails")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TerminalDetailsRequestDTO));
                ser.WriteObject(mem, new TerminalDetailsRequestDTO
                {
                    CreditboxToken = creditboxToken
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TerminalDetailsResponseDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (TerminalDetailsResponseDTO)deSer.ReadObject(resp.GetResponseStream());
                        // The three flags and two strings come from one reply object, so they
                        // always describe the same terminal when set.
                        tokenization = output.HasTokenization;
                        commissionOnBusiness = output.UPayCommissionOnBusiness;
                        isUpay = output.IsUpay;
                        upayUsername.Append(output.UPayUsername);
                        upayPassword.Append(output.UPayPassword);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Sends a username and password and returns the server's Creditboxes value as text in
        /// creditboxList. The layout of that text is whatever the server produces; nothing here
        /// parses it.
        /// </summary>
        public static int AuthenticateUser(
            [MarshalAs(UnmanagedType.LPWStr)] string username,
            [MarshalAs(UnmanagedType.LPWStr)] string password,
            StringBuilder creditboxList
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // The buffer is emptied before the request, so a failed login leaves it empty.
                creditboxList.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("RivhitiCreditRestAPIService") + @"AuthenticateUser")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(AuthenticateUserRequestDTO));
                ser.WriteObject(mem, new AuthenticateUserRequestDTO
                {
                    Password = password,
                    Username = username
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(AuthenticateUserResponseDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (AuthenticateUserResponseDTO)deSer.ReadObject(resp.GetResponseStream());
                        // A single Append writes the whole list; a null value leaves the buffer
                        // empty.
                        creditboxList.Append(output.Creditboxes);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Posts a GUID-parsed terminal token and returns the server's Report text unchanged.
        /// TransactionList below sends the same request and reply types to a different endpoint.
        /// </summary>
        public static int DepositList(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            StringBuilder depositList
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Cleared first, so a failure leaves the caller with empty text rather than a
                // previous report.
                depositList.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("RivhitiCreditRestAPIService") + @"DepositList")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ReportRequestDTO));
                ser.WriteObject(mem, new ReportRequestDTO
                {
                    CreditboxToken = Guid.Parse(creditboxToken)
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ReportResponseDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (ReportResponseDTO)deSer.ReadObject(resp.GetResponseStream());
                        // The report is passed through as the server formatted it, with no parsing
                        // or reformatting here.
                        depositList.Append(output.Report);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the transaction report for a terminal as the server formats it.
        /// </summary>
        public static int TransactionList(
            [MarshalAs(UnmanagedType.LPWStr)] string creditboxToken,
            StringBuilder transactionList
            )
        {
            // Shares its request shape, reply shape and failure handling with DepositList; only
            // the endpoint name after the base URL differs.
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                transactionList.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("RivhitiCreditRestAPIService") + @"TransactionList")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ReportRequestDTO));
                ser.WriteObject(mem, new ReportRequestDTO
                {
                    CreditboxToken = Guid.Parse(creditboxToken)
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ReportResponseDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (ReportResponseDTO)deSer.ReadObject(resp.GetResponseStream());
                        // The whole report arrives in one field and is appended in one step.
                        transactionList.Append(output.Report);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Fetches one deposit's details by its id. depositId must parse as a GUID; otherwise
        /// Guid.Parse throws, and the catch returns -1.
        /// </summary>
        public static int DepositDetails(
            [MarshalAs(UnmanagedType.LPWStr)] string depositId,
            StringBuilder depositDetails
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Emptied before the request, so a failed call leaves no previous deposit's
                // details behind.
                depositDetails.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("RivhitiCreditRestAPIService") + @"DepositDetails")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DepositDetailsRequestDTO));
                ser.WriteObject(mem, new DepositDetailsRequestDTO
                {
                    DepositId = Guid.Parse(depositId)
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DepositDetailsResponseDTO));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (DepositDetailsResponseDTO)deSer.ReadObject(resp.GetResponseStream());
                        // The details are returned as one text value in the server's format.
                        depositDetails.Append(output.Details);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Retrieves a stored transaction by its customer transaction id and fills the same kinds
        /// of outputs as ChargePinPad, plus the transaction amount and currency. There is no
        /// error-message or customer-id output here, and ResponseStatus is the stored status read
        /// back.
        /// </summary>
        public static int TransactionDetails(
            [MarshalAs(UnmanagedType.LPWStr)] string CustomerTransactionId,
                                       StringBuilder ResponseAddData,
                                       ref double ResponseAmount,
                                       ref int ResponseApprovalBy,
                                       StringBuilder ResponseApprovalReason,
                                       StringBuilder ResponseAuthNum,
                                       ref int ResponseCardLabel,
                                       StringBuilder ResponseCardName,
                                       StringBuilder ResponseCardNum,
                                       ref int ResponseCardProducer,
                                       StringBuilder ResponseClubCode,
                                       ref int ResponseCochavAmount,
                                       ref int ResponseCode,
                                       ref int ResponseCreditTerms,
                                       ref int ResponseCurrency,
                                       ref int ResponseDefrayelCompany,
                                       StringBuilder ResponseExpDate_MMYY,
                                       StringBuilder ResponseExtraInformation,
                                       StringBuilder ResponseFileNum,
                                       ref double ResponseFirstAmount,
                                       ref int ResponseForeignSign,
                                       ref double ResponseNonFirstAmount,
                                       ref int ResponseNumOfPayment,
                                       ref int ResponseParamJ,
                                       ref int ResponseRegisterNum,
                                       ref int ResponseSerialNum,
                                       StringBuilder ResponseSolekSapak,
                                       ref int ResponseStatus,
                                       StringBuilder ResponseTerminalName,
                                       StringBuilder ResponseTerminalNum,
                                       StringBuilder ResponseToken,
                                       ref double ResponseTransactionAmount,
                                       StringBuilder ResponseTransactionCurrency,
                                       StringBuilder ResponseTransactionDatetime,
                                       ref int ResponseTransactionType,
                                       StringBuilder ResponseVersion,
                                       StringBuilder ResponseUniqueNum,
                                       StringBuilder ResponseUID,
                                       StringBuilder ResponseRRN,
                                       StringBuilder ResponseATC,
                                       StringBuilder ResponseCardSeqNumber,
                                       StringBuilder ResponseAID,
                                       StringBuilder ResponseTSI,
                                       StringBuilder ResponseARC,
                                       StringBuilder ResponseTVR
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Only the string buffers are cleared. The numeric and ref outputs keep the
                // caller's values unless a reply with status OK arrives, so they must not be read
                // after a failure.
                ResponseAddData.Clear();
                ResponseApprovalReason.Clear();
                ResponseAuthNum.Clear();
                ResponseCardName.Clear();
                ResponseCardNum.Clear();
                ResponseClubCode.Clear();
                ResponseExpDate_MMYY.Clear();
                ResponseExtraInformation.Clear();
                ResponseFileNum.Clear();
                ResponseSolekSapak.Clear();
                ResponseTerminalName.Clear();
                ResponseTerminalNum.Clear();
                ResponseToken.Clear();
                ResponseTransactionCurrency.Clear();
                ResponseTransactionDatetime.Clear();
                ResponseVersion.Clear();
                ResponseUniqueNum.Clear();
                ResponseUID.Clear();
                ResponseRRN.Clear();
                ResponseATC.Clear();
                ResponseCardSeqNumber.Clear();
                ResponseAID.Clear();
                ResponseTSI.Clear();
                ResponseARC.Clear();
                ResponseTVR.Clear();

                // This endpoint sits under a third base-URL setting, with an "/EMV" suffix after
                // the method name.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("PCIRestAPIService") + @"GetTransactionDetails/EMV")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TransactionDetailsRequest));
                // CustomerTransactionId must parse as a GUID. The text that ChargePinPad and
                // ChargeSimple write to their ResponseCustomerTransactionId buffers is what this
                // method expects.
                ser.WriteObject(mem, new TransactionDetailsRequest
                {
                    CustomerTransactionId = Guid.Parse(CustomerTransactionId)
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TransactionFullDetailsEMV));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    // A non-OK reply that did not throw returns 0 with the buffers empty and the
                    // numbers unchanged.
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (TransactionFullDetailsEMV)deSer.ReadObject(resp.GetResponseStream());
                        ResponseApprovalBy = output.ApprovalBy;
                        ResponseCardProducer = output.CardProducer;
                        ResponseCardLabel = output.CardLabel;
                        ResponseCochavAmount = output.CochavAmount;
                        ResponseCode = output.Code;
                        ResponseCreditTerms = output.CreditTerms;
                        ResponseCurrency = output.Currency;
                        ResponseDefrayelCompany = output.DefrayelCompany;
                        ResponseForeignSign = output.ForeignSign;
                        ResponseNumOfPayment = output.NumOfPayment;
                        ResponseParamJ = output.ParamJ;
                        ResponseRegisterNum = output.RegisterNum;
                        ResponseSerialNum = output.SerialNum;
                        // The stored status is copied as is. Unlike ChargeSimple, no status
                        // rewrite is applied on this path.
                        ResponseStatus = output.Status;
                        ResponseTransactionType = output.TransactionType;
                        ResponseAmount = (double)output.Amount;
                        ResponseFirstAmount = (double)output.FirstAmount;
                        ResponseNonFirstAmount = (double)output.NonFirstAmount;
                        // The transaction amount and currency have outputs only in this method;
                        // the charge methods return the amount, first amount and later-payment
                        // amount without them.
                        ResponseTransactionAmount = (double)output.TransactionAmount;
                        ResponseAddData.Append(output.AddData);
                        ResponseApprovalReason.Append(output.ApprovalReason);
                        ResponseAuthNum.Append(output.AuthNum);
                        ResponseCardName.Append(output.CardName);
                        ResponseClubCode.Append(output.ClubCode);
                        ResponseCardNum.Append(output.CardNum);
                        ResponseExpDate_MMYY.Append(output.CardDueDateMMYY);
                        ResponseExtraInformation.Append(output.ExtraInformation);
                        ResponseFileNum.Append(output.FileNum);
                        ResponseSolekSapak.Append(output.SolekSapak);
                        ResponseTerminalName.Append(output.TerminalName);
                        ResponseTerminalNum.Append(output.TerminalNum);
                        ResponseToken.Append(output.Token);
                        ResponseTransactionCurrency.Append(output.TransactionCurrency);
                        // The date and time are appended as the reply's text, unlike ChargePinPad,
                        // which formats a date value itself.
                        ResponseTransactionDatetime.Append(output.TransactionDateTime);
                        ResponseVersion.Append(output.Version);
                        ResponseUniqueNum.Append(output.UniqNum);
                        ResponseUID.Append(output.UID);
                        ResponseRRN.Append(output.RRN);
                        ResponseATC.Append(output.ATC);
                        ResponseCardSeqNumber.Append(output.CardSeqNumber);
                        ResponseAID.Append(output.AID);
                        ResponseTSI.Append(output.TSI);
                        ResponseARC.Append(output.ARC);
                        ResponseTVR.Append(output.TVR);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Charges a card without the pinpad, sending the card number, CVV, expiry, track data or a
        /// saved token to the charge endpoint in one request, then copies the result into the
        /// caller's buffers. The server runs the whole transaction; this method builds the JSON and
        /// maps the reply.
        /// </summary>
        public static int ChargeSimple(
            [MarshalAs(UnmanagedType.LPWStr)] string AuthNum,
            [MarshalAs(UnmanagedType.LPWStr)] string CardNum,
            bool CreateToken,
            int CreditTerms,
            int Currency,
            [MarshalAs(UnmanagedType.LPWStr)] string Cvv2,
            [MarshalAs(UnmanagedType.LPWStr)] string ExpDate_YYMM,
            double FirstAmount,
            [MarshalAs(UnmanagedType.LPWStr)] string Id,
            int NumOfPayment,
            int ParamJ,
            [MarshalAs(UnmanagedType.LPWStr)] string Token,
            [MarshalAs(UnmanagedType.LPWStr)] string Track2,
            int TransactionType,
            [MarshalAs(UnmanagedType.LPWStr)] string CreditboxToken,
            double Amount,
            [MarshalAs(UnmanagedType.LPWStr)] string UniqueNum,

                                       StringBuilder ResponseAddData,
                                       ref double ResponseAmount,
                                       ref int ResponseApprovalBy,
                                       StringBuilder ResponseApprovalReason,
                                       StringBuilder ResponseAuthNum,
                                       ref int ResponseCardLabel,
                                       StringBuilder ResponseCardName,
                                       StringBuilder ResponseCardNum,
                                       ref int ResponseCardProducer,
                                       StringBuilder ResponseClubCode,
                                       ref int ResponseCochavAmount,
                                       ref int ResponseCode,
                                       ref int ResponseCreditTerms,
                                       ref int ResponseCurrency,
                                       StringBuilder ResponseCustomerTransactionId,
                                       ref int ResponseDefrayelCompany,
                                       StringBuilder ResponseErrorMessage,
                                       StringBuilder ResponseExpDate_MMYY,
                                       StringBuilder ResponseExtraInformation,
                                       StringBuilder ResponseFileNum,
                                       ref double ResponseFirstAmount,
                                       ref int ResponseForeignSign,
                                       ref double ResponseNonFirstAmount,
                                       ref int ResponseNumOfPayment,
                                       ref int ResponseParamJ,
                                       ref int ResponseRegisterNum,
                                       ref int ResponseSerialNum,
                                       StringBuilder ResponseSolekSapak,
                                       ref int ResponseStatus,
                                       StringBuilder ResponseTerminalName,
                                       StringBuilder ResponseTerminalNum,
                                       StringBuilder ResponseToken,
                                       ref int ResponseTransactionType,
                                       StringBuilder ResponseVersion,
                                       StringBuilder ResponseUniqueNum,
                                       StringBuilder ResponseTransactionDatetime,
                                       StringBuilder ResponseUID,
                                       StringBuilder ResponseRRN,
                                       StringBuilder ResponseATC,
                                       StringBuilder ResponseCardSeqNumber,
                                       StringBuilder ResponseAID,
                                       StringBuilder ResponseTSI,
                                       StringBuilder ResponseARC,
                                       StringBuilder ResponseTVR
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // Only string buffers are cleared. ResponseStatus and the other numeric outputs
                // keep the caller's values when the request fails or the status is not OK.
                ResponseAddData.Clear();
                ResponseApprovalReason.Clear();
                ResponseAuthNum.Clear();
                ResponseCardName.Clear();
                ResponseCardNum.Clear();
                ResponseClubCode.Clear();
                ResponseCustomerTransactionId.Clear();
                ResponseErrorMessage.Clear();
                ResponseExpDate_MMYY.Clear();
                ResponseExtraInformation.Clear();
                ResponseFileNum.Clear();
                ResponseSolekSapak.Clear();
                ResponseTerminalName.Clear();
                ResponseTerminalNum.Clear();
                ResponseToken.Clear();
                ResponseVersion.Clear();
                ResponseUniqueNum.Clear();
                ResponseTransactionDatetime.Clear();
                ResponseUID.Clear();
                ResponseRRN.Clear();
                ResponseATC.Clear();
                ResponseCardSeqNumber.Clear();
                ResponseAID.Clear();
                ResponseTSI.Clear();
                ResponseARC.Clear();
                ResponseTVR.Clear();

                // Uses the same base-URL setting as TransactionDetails, with the
                // "ChargeSimple/EMV" path.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("PCIRestAPIService") + @"ChargeSimple/EMV")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ChargeSimpleRequest));
                // Token is optional: a null, empty or whitespace string is sent as null, and
                // anything else must parse as a GUID. CreditboxToken is always parsed, so a
                // malformed one throws before any request is sent. Both amounts are converted from
                // double to decimal here.
                ser.WriteObject(mem, new ChargeSimpleRequest
                {
                    AuthNum = AuthNum,
                    CardNum = CardNum,
                    CreateToken = CreateToken,
                    CreditTerms = CreditTerms,
                    Currency = Currency,
                    Cvv2 = Cvv2,
                    ExpDate_YYMM = ExpDate_YYMM,
                    FirstAmount = (decimal)FirstAmount,
                    Id = Id,
                    NumOfPayment = NumOfPayment,
                    ParamJ = ParamJ,
                    Token = string.IsNullOrWhiteSpace(Token) ? (Guid?)null : Guid.Parse(Token),
                    Track2 = Track2,
                    TransactionType = TransactionType,
                    CreditboxToken = Guid.Parse(CreditboxToken),
                    Amount = (decimal)Amount,
                    UniqueNum = UniqueNum
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ChargeResultEMV));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    // A non-OK reply that did not throw returns 0 with empty buffers. The caller
                    // has to treat an empty ResponseCustomerTransactionId as no result.
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (ChargeResultEMV)deSer.ReadObject(resp.GetResponseStream());

                        // Preauthorized approval
                        if (output.ParamJ == 2 && output.Status == 777)
                        {
                            // A reply with ParamJ 2 and status 777 is reported as status 0 with an
                            // empty error message. Every other combination passes through
                            // unchanged, so status 777 with any other ParamJ still reaches the
                            // caller as 777.
                            output.Status = 0;
                            output.ErrorMessage = "";
                        }
                        ResponseApprovalBy = output.ApprovalBy;
                        ResponseCardProducer = output.CardProducer;
                        ResponseCardLabel = output.CardLabel;
                        ResponseCochavAmount = output.CochavAmount;
                        ResponseCode = output.Code;
                        ResponseCreditTerms = output.CreditTerms;
                        ResponseCurrency = output.Currency;
                        ResponseDefrayelCompany = output.DefrayelCompany;
                        ResponseForeignSign = output.ForeignSign;
                        ResponseNumOfPayment = output.NumOfPayment;
                        ResponseParamJ = output.ParamJ;
                        ResponseRegisterNum = output.RegisterNum;
                        ResponseSerialNum = output.SerialNum;
                        // ResponseStatus is the reply's status after that rewrite, so a reply with
                        // ParamJ 2 and status 777 shows 0 here.
                        ResponseStatus = output.Status;
                        ResponseTransactionType = output.TransactionType;
                        ResponseAmount = (double)output.Amount;
                        ResponseFirstAmount = (double)output.FirstAmount;
                        ResponseNonFirstAmount = (double)output.NonFirstAmount;
                        ResponseAddData.Append(output.AddData);
                        ResponseApprovalReason.Append(output.ApprovalReason);
                        ResponseAuthNum.Append(output.AuthNum);
                        ResponseCardName.Append(output.CardName);
                        ResponseClubCode.Append(output.ClubCode);
                        ResponseCardNum.Append(output.CardNum);
                        ResponseExpDate_MMYY.Append(output.ExpDate_MMYY);
                        ResponseExtraInformation.Append(output.ExtraInformation);
                        ResponseFileNum.Append(output.FileNum);
                        ResponseSolekSapak.Append(output.SolekSapak);
                        ResponseTerminalName.Append(output.TerminalName);
                        ResponseTerminalNum.Append(output.TerminalNum);
                        ResponseToken.Append(output.Token);
                        ResponseTransactionDatetime.Append(output.TransactionDatetime);
                        ResponseVersion.Append(output.Version);
                        ResponseUniqueNum.Append(output.UniqueNum);
                        // The customer transaction id returned here is the key that
                        // TransactionDetails accepts for a later lookup.
                        ResponseCustomerTransactionId.Append(output.CustomerTransactionId);
                        // Appended after the rewrite, so a reply whose status was rewritten to 0
                        // always gives an empty message.
                        ResponseErrorMessage.Append(output.ErrorMessage);
                        ResponseUID.Append(output.UID);
                        ResponseRRN.Append(output.RRN);
                        ResponseATC.Append(output.ATC);
                        ResponseCardSeqNumber.Append(output.CardSeqNumber);
                        ResponseAID.Append(output.AID);
                        ResponseTSI.Append(output.TSI);
                        ResponseARC.Append(output.ARC);
                        ResponseTVR.Append(output.TVR);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Same flow as ChargeSimple against the "ChargeSimpleUPay/EMV" endpoint. The body adds the
        /// commission-service username, password and commission flag, and the reply is mapped into
        /// the same outputs.
        /// </summary>
        public static int ChargeSimpleUPay(
                [MarshalAs(UnmanagedType.LPWStr)] string UPayUsername,
                [MarshalAs(UnmanagedType.LPWStr)] string UPayPassword,
                bool UPayCommissionOnBusiness,
                [MarshalAs(UnmanagedType.LPWStr)] string AuthNum,
                [MarshalAs(UnmanagedType.LPWStr)] string CardNum,
                bool CreateToken,
                int CreditTerms,
            int Currency,
            [MarshalAs(UnmanagedType.LPWStr)] string Cvv2,
            [MarshalAs(UnmanagedType.LPWStr)] string ExpDate_YYMM,
            double FirstAmount,
            [MarshalAs(UnmanagedType.LPWStr)] string Id,
            int NumOfPayment,
            int ParamJ,
            [MarshalAs(UnmanagedType.LPWStr)] string Token,
            [MarshalAs(UnmanagedType.LPWStr)] string Track2,
            int TransactionType,
            [MarshalAs(UnmanagedType.LPWStr)] string CreditboxToken,
            double Amount,
            [MarshalAs(UnmanagedType.LPWStr)] string UniqueNum,

                                       StringBuilder ResponseAddData,
                                       ref double ResponseAmount,
                                       ref int ResponseApprovalBy,
                                       StringBuilder ResponseApprovalReason,
                                       StringBuilder ResponseAuthNum,
                                       ref int ResponseCardLabel,
                                       StringBuilder ResponseCardName,
                                       StringBuilder ResponseCardNum,
                                       ref int ResponseCardProducer,
                                       StringBuilder ResponseClubCode,
                                       ref int ResponseCochavAmount,
                                       ref int ResponseCode,
                                       ref int ResponseCreditTerms,
                                       ref int ResponseCurrency,
                                       StringBuilder ResponseCustomerTransactionId,
                                       ref int ResponseDefrayelCompany,
                                       StringBuilder ResponseErrorMessage,
                                       StringBuilder ResponseExpDate_MMYY,
                                       StringBuilder ResponseExtraInformation,
                                       StringBuilder ResponseFileNum,
                                       ref double ResponseFirstAmount,
                                       ref int ResponseForeignSign,
                                       ref double ResponseNonFirstAmount,
                                       ref int ResponseNumOfPayment,
                                       ref int ResponseParamJ,
                                       ref int ResponseRegisterNum,
                                       ref int ResponseSerialNum,
                                       StringBuilder ResponseSolekSapak,
                                       ref int ResponseStatus,
                                       StringBuilder ResponseTerminalName,
                                       StringBuilder ResponseTerminalNum,
                                       StringBuilder ResponseToken,
                                       ref int ResponseTransactionType,
                                       StringBuilder ResponseVersion,
                                       StringBuilder ResponseUniqueNum,
                                       StringBuilder ResponseTransactionDatetime,
                                       StringBuilder ResponseUID,
                                       StringBuilder ResponseRRN,
                                       StringBuilder ResponseATC,
                                       StringBuilder ResponseCardSeqNumber,
                                       StringBuilder ResponseAID,
                                       StringBuilder ResponseTSI,
                                       StringBuilder ResponseARC,
                                       StringBuilder ResponseTVR
            )
        {
            try
            {
                // HTTPS TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                // As in ChargeSimple, only the string buffers are reset; the numeric outputs are
                // written only from an OK reply.
                ResponseAddData.Clear();
                ResponseApprovalReason.Clear();
                ResponseAuthNum.Clear();
                ResponseCardName.Clear();
                ResponseCardNum.Clear();
                ResponseClubCode.Clear();
                ResponseCustomerTransactionId.Clear();
                ResponseErrorMessage.Clear();
                ResponseExpDate_MMYY.Clear();
                ResponseExtraInformation.Clear();
                ResponseFileNum.Clear();
                ResponseSolekSapak.Clear();
                ResponseTerminalName.Clear();
                ResponseTerminalNum.Clear();
                ResponseToken.Clear();
                ResponseVersion.Clear();
                ResponseUniqueNum.Clear();
                ResponseTransactionDatetime.Clear();
                ResponseUID.Clear();
                ResponseRRN.Clear();
                ResponseATC.Clear();
                ResponseCardSeqNumber.Clear();
                ResponseAID.Clear();
                ResponseTSI.Clear();
                ResponseARC.Clear();
                ResponseTVR.Clear();

                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("PCIRestAPIService") + @"ChargeSimpleUPay/EMV")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/Json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ChargeSimpleUPayRequest));
                // Token and CreditboxToken follow the same parsing rules as in ChargeSimple, and
                // the amounts are converted to decimal the same way.
                ser.WriteObject(mem, new ChargeSimpleUPayRequest
                {
                    UPayCommissionOnBusiness = UPayCommissionOnBusiness,
                    UPayPassword = UPayPassword,
                    UPayUsername = UPayUsername,
                    AuthNum = AuthNum,
                    CardNum = CardNum,
                    CreateToken = CreateToken,
                    CreditTerms = CreditTerms,
                    Currency = Currency,
                    Cvv2 = Cvv2,
                    ExpDate_YYMM = ExpDate_YYMM,
                    FirstAmount = (decimal)FirstAmount,
                    Id = Id,
                    NumOfPayment = NumOfPayment,
                    ParamJ = ParamJ,
                    Token = string.IsNullOrWhiteSpace(Token) ? (Guid?)null : Guid.Parse(Token),
                    Track2 = Track2,
                    CreditboxToken = Guid.Parse(CreditboxToken),
                    Amount = (decimal)Amount,
                    UniqueNum = UniqueNum
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ChargeResultEMV));
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    // A non-OK reply that did not throw returns 0 with every buffer empty.
                    if (resp.StatusCode != HttpStatusCode.OK)
                        return 0;
                    else
                    {
                        var output = (ChargeResultEMV)deSer.ReadObject(resp.GetResponseStream());

                        // Preauthorized approval
                        if (output.ParamJ == 2 && output.Status == 777)
                        {
                            // Same rewrite as in ChargeSimple: ParamJ 2 with status 777 becomes
                            // status 0 with an empty message before anything is copied out.
                            output.Status = 0;
                            output.ErrorMessage = "";
                        }
                        ResponseApprovalBy = output.ApprovalBy;
                        ResponseCardProducer = output.CardProducer;
                        ResponseCardLabel = output.CardLabel;
                        ResponseCochavAmount = output.CochavAmount;
                        ResponseCode = output.Code;
                        ResponseCreditTerms = output.CreditTerms;
                        ResponseCurrency = output.Currency;
                        ResponseDefrayelCompany = output.DefrayelCompany;
                        ResponseForeignSign = output.ForeignSign;
                        ResponseNumOfPayment = output.NumOfPayment;
                        ResponseParamJ = output.ParamJ;
                        ResponseRegisterNum = output.RegisterNum;
                        ResponseSerialNum = output.SerialNum;
                        // The status after the rewrite is what the caller reads, as in
                        // ChargeSimple.
                        ResponseStatus = output.Status;
                        ResponseTransactionType = output.TransactionType;
                        ResponseAmount = (double)output.Amount;
                        ResponseFirstAmount = (double)output.FirstAmount;
                        ResponseNonFirstAmount = (double)output.NonFirstAmount;
                        ResponseAddData.Append(output.AddData);
                        ResponseApprovalReason.Append(output.ApprovalReason);
                        ResponseAuthNum.Append(output.AuthNum);
                        ResponseCardName.Append(output.CardName);
                        ResponseClubCode.Append(output.ClubCode);
                        ResponseCardNum.Append(output.CardNum);
                        ResponseExpDate_MMYY.Append(output.ExpDate_MMYY);
                        ResponseExtraInformation.Append(output.ExtraInformation);
                        ResponseFileNum.Append(output.FileNum);
                        ResponseSolekSapak.Append(output.SolekSapak);
                        ResponseTerminalName.Append(output.TerminalName);
                        ResponseTerminalNum.Append(output.TerminalNum);
                        ResponseToken.Append(output.Token);
                        ResponseTransactionDatetime.Append(output.TransactionDatetime);
                        ResponseVersion.Append(output.Version);
                        ResponseUniqueNum.Append(output.UniqueNum);
                        ResponseCustomerTransactionId.Append(output.CustomerTransactionId);
                        ResponseErrorMessage.Append(output.ErrorMessage);
                        ResponseUID.Append(output.UID);
                        ResponseRRN.Append(output.RRN);
                        ResponseATC.Append(output.ATC);
                        ResponseCardSeqNumber.Append(output.CardSeqNumber);
                        ResponseAID.Append(output.AID);
                        ResponseTSI.Append(output.TSI);
                        ResponseARC.Append(output.ARC);
                        ResponseTVR.Append(output.TVR);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }

        }

        /// <summary>
        /// Asks a remote pinpad service to run a charge, naming the session with SessionId instead
        /// of driving a local device. Only a debug message and the customer transaction id come
        /// back; the rest of the result has to be fetched separately. CreditboxToken and SessionId
        /// must both parse as GUIDs, or the catch returns -1 with the exception message.
        /// </summary>
        public static int WebChargePinpad(
            [MarshalAs(UnmanagedType.LPWStr)] string AuthNum,
                                       bool CreateToken,
                                       int CreditTerms,
                                       int Currency,
                                       double FirstAmount,
                                       [MarshalAs(UnmanagedType.LPWStr)] string Id,
                                       int NumOfPayment,
                                       int ParamJ,
                                       int TransactionType,
                                       [MarshalAs(UnmanagedType.LPWStr)] string CreditboxToken,
                                       double Amount,
                                       [MarshalAs(UnmanagedType.LPWStr)] string UniqueNum,
                                       [MarshalAs(UnmanagedType.LPWStr)] string SessionId,
                                       StringBuilder ResponseCustomerTransactionId,
                                       StringBuilder Response
            )
        {
            // This method and GetCreditboxPinPad do not set SecurityProtocol themselves, so they
            // use whatever value an earlier call in the process left. They also do not clear their
            // output buffers, so text is appended after anything the caller left in them.
            try
            {
                // The base URL comes from a fourth setting, and this path has no "/EMV" suffix.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("PinPadRestApiService") + @"ChargePinPad")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(WebChargePinPadRequest));
                // Amounts are sent as doubles here, while ChargeSimple and ChargeSimpleUPay
                // convert theirs to decimal before sending.
                ser.WriteObject(mem, new WebChargePinPadRequest
                {
                    Amount = Amount,
                    AuthNum = AuthNum,
                    CreateToken = CreateToken,
                    CreditboxToken = Guid.Parse(CreditboxToken),
                    CreditTerms = CreditTerms,
                    Currency = Currency,
                    FirstAmount = FirstAmount,
                    Id = Id,
                    NumOfPayment = NumOfPayment,
                    ParamJ = ParamJ,
                    SessionId = Guid.Parse(SessionId),
                    TransactionType = TransactionType,
                    UniqueNum = UniqueNum
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(WebChargePinPadResponse));
                WebChargePinPadResponse output;
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        Response.Append("Faield to call ChargePinPad method");
                        // Unlike the lookup methods, a non-OK reply here returns -1, with a fixed
                        // message in Response. Error statuses that make GetResponse throw end in
                        // the catch with the exception message instead.
                        return -1;
                    }
                    else
                        output = 
                            (WebChargePinPadResponse)deSer.ReadObject(resp.GetResponseStream());
                }
                // An error_code of -1 is the only value treated as failure. Any other code counts
                // as success.
                if (output.error_code == -1)
                {
                    Response.Append(output.debug_message);
                    return -1;
                }
                // On success, Response still receives the debug message, so a non-empty Response
                // does not by itself mean failure; the return value does.
                Response.Append(output.debug_message);
                ResponseCustomerTransactionId.Append(output.CustomerTransactionId);

                return 0;
            }
            catch (Exception e)
            {
                Response.Append(e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Lists the pinpads for a terminal token as one delimited string in Data. Failures return
        /// -1, with the reason appended to Response.
        /// </summary>
        public static int GetCreditboxPinPad(
            [MarshalAs(UnmanagedType.LPWStr)] string CreditboxToken,
            StringBuilder Data,
            StringBuilder Response
            )
        {
            try
            {
                // Same base-URL setting as WebChargePinpad, with the GetCreditboxPinPad endpoint
                // name joined to it.
                HttpWebRequest req = WebRequest.Create(new Uri(Config.GetAppSetting("PinPadRestApiService") + @"GetCreditboxPinPad")) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                var mem = new MemoryStream();
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(GetCreditboxPinPadRequest));
                // The token is parsed as a GUID while the request is built, so a malformed token
                // fails before any network call.
                ser.WriteObject(mem, new GetCreditboxPinPadRequest
                {
                    CreditboxToken = Guid.Parse(CreditboxToken)
                });
                mem.Position = 0;
                var sr = new StreamReader(mem);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sr.ReadToEnd());
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var deSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(GetCreditboxPinPadResponse));
                GetCreditboxPinPadResponse output;
                using (var resp = req.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        // A non-OK status that GetResponse returned normally gives -1 with a fixed
                        // message, as in WebChargePinpad.
                        Response.Append("Faield to call GetCreditboxPinPad method");
                        return -1;
                    }
                    else
                        output =
                            (GetCreditboxPinPadResponse)deSer.ReadObject(resp.GetResponseStream());
                }
                // An error_code of -1 ends with the server's debug message and leaves Data
                // untouched.
                if (output.error_code == -1)
                {
                    Response.Append(output.debug_message);
                    return -1;
                }

                // Each entry becomes Description#PinpadId#SessionId#TerminalId#Status, and entries
                // are joined with ";" after sorting by Description in descending order with the
                // default string comparer. Descriptions "A" and "B" give "B#…;A#…". A null data
                // list makes OrderByDescending throw, which ends in the catch with -1.
                Data.Append(string.Join(";", output.data.OrderByDescending(p => p.Description).Select(p => p.Description + "#" + p.PinpadId + "#" + p.SessionId + "#" + p.TerminalId + "#" + p.Status)));

                return 0;
            }
            catch (Exception e)
            {
                Response.Append(e.Message);
                return -1;
            }
        }
    }
}
