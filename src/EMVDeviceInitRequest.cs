/*
 * JSON body posted by iCredit.EMVDeviceInit, holding only the token Guid.
 */
using System;

using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class EMVDeviceInitRequest
    {
        [DataMember]
        public Guid CreditboxToken { get; set; }
    }
}
