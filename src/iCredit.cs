/*
 * Calls the payment service over HTTP. Each method joins the ICREDIT_SERVICE base address from
 * Config with an operation name, POSTs the request object as JSON written by
 * DataContractJsonSerializer, and reads the JSON reply into the matching response type. The
 * methods share no state, each builds a fresh request, and nothing in this class enforces an order
 * between the operations. Every failure comes back as null, whether a bad address, a network
 * error, an HTTP error status or an unreadable reply. Callers therefore can't tell failures apart
 * and must null-check each result.
 */
using System;

using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace EMVClient
{
    static class iCredit
    {
        /// <summary>
        /// Shows the pattern repeated by EMVAshGen, EMVAshStart, EMVAshAuth and EMVAshEnd, which
        /// differ only in operation name and types.
        /// </summary>
        public static EMVDeviceInitResponse EMVDeviceInit(EMVDeviceInitRequest request)
        {
            try
            {
                // The base address is concatenated as text, so without a trailing slash the
                // operation name would be glued onto the last path segment. The as cast yields
                // null for a non-HTTP scheme, and the next line's NullReferenceException is then
                // caught below.
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "EMVDeviceInit")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/Json";

                using (MemoryStream m = new MemoryStream())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMVDeviceInitRequest));
                    serializer.WriteObject(m, request);
                    // Rewinds the buffer after writing; without this, ReadToEnd would start at the
                    // end and send an empty body.
                    m.Position = 0;
                    StreamReader sr = new StreamReader(m);
                    // The JSON is decoded to a string and re-encoded as UTF-8, and the byte count
                    // rather than the character count becomes ContentLength; for example, a value
                    // containing "é" counts 2 bytes for that one character.
                    var data = Encoding.UTF8.GetBytes(sr.ReadToEnd());
                    // ContentLength must be set before GetRequestStream is opened and must match
                    // the bytes written.
                    webRequest.ContentLength = data.Length;

                    // Disposing the request stream completes the body, and GetResponse below is
                    // only called after that.
                    using (var streamWriter = webRequest.GetRequestStream())
                    {
                        streamWriter.Write(data, 0, data.Length);
                    }

                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(EMVDeviceInitResponse));
                    // GetResponse throws WebException for 4xx and 5xx statuses, so those end in
                    // the catch, not the else branch.
                    using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                    {
                        // Only status 200 is read; any other success or redirect status that
                        // reaches here returns null without reading the body.
                        if (webResponse.StatusCode == HttpStatusCode.OK)
                        {
                            // The response stream is closed when webResponse is disposed at the
                            // end of the using block.
                            EMVDeviceInitResponse response = (EMVDeviceInitResponse)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                            return response;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Catches everything, including serializer errors on a reply that doesn't match
                // the response contract.
                return null;
            }
        }

        /// <summary>
        /// Returns a deserialized ChargeResult whose constructor defaults don't apply, so status
        /// and details reflect only what the reply holds.
        /// </summary>
        public static ChargeResult EMVAshGen(EMVAshGenRequest request)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "EMVAshGen")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/Json";

                using (MemoryStream m = new MemoryStream())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMVAshGenRequest));
                    serializer.WriteObject(m, request);
                    m.Position = 0;
                    StreamReader sr = new StreamReader(m);
                    var data = Encoding.UTF8.GetBytes(sr.ReadToEnd());
                    webRequest.ContentLength = data.Length;

                    using (var streamWriter = webRequest.GetRequestStream())
                    {
                        streamWriter.Write(data, 0, data.Length);
                    }

                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(ChargeResult));
                    using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                    {
                        if (webResponse.StatusCode == HttpStatusCode.OK)
                        {
                            ChargeResult response = (ChargeResult)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                            return response;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as EMVDeviceInit, against the EMVAshStart operation.
        /// </summary>
        public static EMVAshStartResponse EMVAshStart(EMVAshStartRequest request)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "EMVAshStart")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/Json";

                using (MemoryStream m = new MemoryStream())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMVAshStartRequest));
                    serializer.WriteObject(m, request);
                    m.Position = 0;
                    StreamReader sr = new StreamReader(m);
                    var data = Encoding.UTF8.GetBytes(sr.ReadToEnd());
                    webRequest.ContentLength = data.Length;

                    using (var streamWriter = webRequest.GetRequestStream())
                    {
                        streamWriter.Write(data, 0, data.Length);
                    }

                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(EMVAshStartResponse));
                    using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                    {
                        if (webResponse.StatusCode == HttpStatusCode.OK)
                        {
                            EMVAshStartResponse response = (EMVAshStartResponse)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                            return response;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as EMVDeviceInit, against the EMVAshAuth operation.
        /// </summary>
        public static EMVAshAuthResponse EMVAshAuth(EMVAshAuthRequest request)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "EMVAshAuth")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/Json";

                using (MemoryStream m = new MemoryStream())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMVAshAuthRequest));
                    serializer.WriteObject(m, request);
                    m.Position = 0;
                    StreamReader sr = new StreamReader(m);
                    var data = Encoding.UTF8.GetBytes(sr.ReadToEnd());
                    webRequest.ContentLength = data.Length;

                    using (var streamWriter = webRequest.GetRequestStream())
                    {
                        streamWriter.Write(data, 0, data.Length);
                    }

                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(EMVAshAuthResponse));
                    using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                    {
                        if (webResponse.StatusCode == HttpStatusCode.OK)
                        {
                            EMVAshAuthResponse response = (EMVAshAuthResponse)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                            return response;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as EMVAshGen, also returning a ChargeResult, against the EMVAshEnd operation.
        /// </summary>
        public static ChargeResult EMVAshEnd(EMVAshEndRequest request)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "EMVAshEnd")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/Json";

                using (MemoryStream m = new MemoryStream())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMVAshEndRequest));
                    serializer.WriteObject(m, request);
                    m.Position = 0;
                    StreamReader sr = new StreamReader(m);
                    var data = Encoding.UTF8.GetBytes(sr.ReadToEnd());
                    webRequest.ContentLength = data.Length;

                    using (var streamWriter = webRequest.GetRequestStream())
                    {
                        streamWriter.Write(data, 0, data.Length);
                    }

                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(ChargeResult));
                    using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                    {
                        if (webResponse.StatusCode == HttpStatusCode.OK)
                        {
                            ChargeResult response = (ChargeResult)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                            return response;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the currency list with a bodiless POST and returns it as a dictionary keyed by
        /// int, or null on any failure.
        /// </summary>
        public static Dictionary<int, string> CurrencyList()
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(new Uri(Config.GetAppSetting("ICREDIT_SERVICE") + "CurrencyList")) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.Accept = "application/Json";
                // A POST with no request stream needs ContentLength 0 set explicitly, and no
                // ContentType is sent because there is no body.
                webRequest.ContentLength = 0;

                using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                {
                    // By default this serializer expects a dictionary as a JSON array of objects
                    // with Key and Value members, not as a plain JSON object, for example
                    // [{"Key":1,"Value":"x"}].
                    var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(Dictionary<int, string>));
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        Dictionary<int, string> response = (Dictionary<int, string>)dataContractJsonSerializer.ReadObject(webResponse.GetResponseStream());
                        return response;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
