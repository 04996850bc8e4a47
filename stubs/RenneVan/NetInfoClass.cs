// STAND-IN for the net information class and the constants module (NetSupportMethods) of the
// missing RenneVan COM network component: host checks through System.Net.NetworkInformation.Ping
// and the local adapters from System.Net.NetworkInformation.NetworkInterface.

namespace RenneVan
{
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Xml;

    public static class NetSupportMethods
    {
        /// <summary>The entry that stands for this machine in a list of domains (upper case).</summary>
        public const string LocalMachine = "LOCAL MACHINE";
    }

    public class NetInfoClass
    {
        /// <summary>True when the host answers an echo request within timeout ms.</summary>
        public bool IsWindowsHostOnline(string hostname, uint timeout)
        {
            IPAddress address;
            if (!IPAddress.TryParse(hostname, out address))
                address = Dns.GetHostAddresses(hostname)[0];
            using (Ping ping = new Ping())
                return ping.Send(address, timeout == 0 || timeout > int.MaxValue ? 1000 : (int)timeout).Status == IPStatus.Success;
        }

        /// <summary>
        /// The IPv4 addresses of the local adapters:
        /// &lt;interfaces&gt;&lt;adapter name=".."&gt;&lt;ip address=".." mask=".."/&gt;..&lt;/adapter&gt;..&lt;/interfaces&gt;
        /// </summary>
        public string GetAdaptersXmlInfo()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement interfaces = (XmlElement)doc.AppendChild(doc.CreateElement("interfaces"));
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                XmlElement element = (XmlElement)interfaces.AppendChild(doc.CreateElement("adapter"));
                element.SetAttribute("name", adapter.Name);
                foreach (UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue;
                    XmlElement ipElement = (XmlElement)element.AppendChild(doc.CreateElement("ip"));
                    ipElement.SetAttribute("address", ip.Address.ToString());
                    ipElement.SetAttribute("mask", ip.IPv4Mask.ToString());
                }
            }
            return doc.OuterXml;
        }
    }
}
