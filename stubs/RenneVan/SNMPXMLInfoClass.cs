// STAND-IN for the SNMP information class of the missing RenneVan COM network component. GetInfo
// sends one SNMPv1 GET for the host's system name (sysName, .1.3.6.1.2.1.1.5.0, the value the
// device refresh SnmpDevice.UpdateInfo2 reads) with the community "public" to its UDP port 161 and
// hands the answer to the SNMPXMLInfoGetResult event:
//   code 0, <dev chack="system name"/>, address, 0
// where chack is "0" when no agent answers within the timeout or the agent answers with an error.

namespace RenneVan
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Xml;

    public class SNMPXMLInfoClass : NetComponent, _ISNMPXMLInfoEvents_Event
    {
        const string Community = "public";
        const int Timeout = 2000;
        // .1.3.6.1.2.1.1.5.0 as BER writes an OID (1.3 is one byte, 43)
        static readonly byte[] SysName = { 43, 6, 1, 2, 1, 1, 5, 0 };

        readonly _ISNMPXMLInfoEvents_Event m_Events;

        public SNMPXMLInfoClass() : base(typeof(_ISNMPXMLInfoEvents))
        {
            m_Events = new _ISNMPXMLInfoEvents_EventProvider(this);
        }

        public event _ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler SNMPXMLInfoGetResult
        {
            add { m_Events.SNMPXMLInfoGetResult += value; }
            remove { Remove(delegate { m_Events.SNMPXMLInfoGetResult -= value; }); }
        }

        /// <summary>
        /// Asks the host's SNMP agent for its system name and returns at once; the answer comes
        /// through SNMPXMLInfoGetResult. A host that does not resolve throws here.
        /// </summary>
        public void GetInfo(string host)
        {
            IPAddress address = Resolve(host);
            Run(delegate (Func<bool> running)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement dev = (XmlElement)doc.AppendChild(doc.CreateElement("dev"));
                dev.SetAttribute("chack", SystemName(address) ?? "0");
                if (running())
                    Fire(delegate (_ISNMPXMLInfoEvents sink)
                    {
                        sink.SNMPXMLInfoGetResult(0, doc.OuterXml, (int)ToUInt32(address), 0);
                        return false;
                    });
            });
        }

        /// <summary>The agent's sysName, or null where no agent answers or it answers with an error.</summary>
        static string SystemName(IPAddress address)
        {
            // Message { version 1 (0), community, GetRequest { request id 1, error 0, index 0, { { sysName, NULL } } } }
            byte[] request = Tlv(0x30, Tlv(0x02, new byte[] { 0 }), Tlv(0x04, Encoding.ASCII.GetBytes(Community)),
                Tlv(0xA0, Tlv(0x02, new byte[] { 1 }), Tlv(0x02, new byte[] { 0 }), Tlv(0x02, new byte[] { 0 }),
                    Tlv(0x30, Tlv(0x30, Tlv(0x06, SysName), Tlv(0x05)))));
            try
            {
                using (UdpClient udp = new UdpClient(address.AddressFamily))
                {
                    udp.Client.ReceiveTimeout = Timeout;
                    udp.Connect(address, 161);
                    udp.Send(request, request.Length);
                    IPEndPoint from = null;
                    byte[] data = udp.Receive(ref from);

                    // Message { version, community, GetResponse { request id, error, index, { { name, value } } } }
                    int pos = 0;
                    byte tag;
                    Next(data, ref pos, out tag);
                    Skip(data, ref pos);
                    Skip(data, ref pos);
                    Next(data, ref pos, out tag);
                    if (tag != 0xA2)
                        return null;
                    Skip(data, ref pos);
                    int length = Next(data, ref pos, out tag);
                    if (data[pos] != 0)
                        return null;
                    pos += length;
                    Skip(data, ref pos);
                    Next(data, ref pos, out tag);
                    Next(data, ref pos, out tag);
                    Skip(data, ref pos);
                    length = Next(data, ref pos, out tag);
                    return tag == 0x04 ? Encoding.UTF8.GetString(data, pos, length) : null;
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                return null;
            }
        }

        /// <summary>A BER element of the tag holding the contents (under 128 bytes in all, as this request's parts are).</summary>
        static byte[] Tlv(byte tag, params byte[][] contents)
        {
            byte[] content = contents.SelectMany(c => c).ToArray();
            return new byte[] { tag, (byte)content.Length }.Concat(content).ToArray();
        }

        /// <summary>Reads the tag and length of the BER element at pos, leaving pos at its contents; returns the length.</summary>
        static int Next(byte[] data, ref int pos, out byte tag)
        {
            tag = data[pos++];
            int length = data[pos++];
            if (length > 0x7F)
            {
                int bytes = length & 0x7F;
                for (length = 0; bytes > 0; bytes--)
                    length = length << 8 | data[pos++];
            }
            return length;
        }

        /// <summary>Passes over the BER element at pos.</summary>
        static void Skip(byte[] data, ref int pos)
        {
            byte tag;
            int length = Next(data, ref pos, out tag);
            pos += length;
        }
    }
}
