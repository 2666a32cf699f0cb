/*
 * JSON reply read by iCredit.EMVDeviceInit, with config, bintable and cakey strings, an error text
 * and an integer res.
 */
using System.Runtime.Serialization;

namespace EMVClient
{
    [DataContract]
    class EMVDeviceInitResponse
    {
        [DataMember]
        public string config { get; set; }

        [DataMember]
        public string bintable { get; set; }

        [DataMember]
        public string cakey { get; set; }

        [DataMember]
        public string error { get; set; }

        [DataMember]
        public int res { get; set; }
    }
}
