// STAND-IN for the ping class of the missing RenneVan COM network component. It pings through
// System.Net.NetworkInformation.Ping and hands each reply to the PingInfoEnumFunc event:
//   code 0  a reply: address, IP status (as IP_STATUS), 0, host name (PING_OPTION_RESOLVE_ADDRESS),
//           round trip in ms, sequence number
//   code 3  the test is complete
//   code 4  the ping failed here: the error code in the status place

namespace RenneVan
{
    using System;
    using System.Net;
    using System.Net.NetworkInformation;

    public class PingClass : NetComponent, _IPingEvents_Event
    {
        const uint PING_OPTION_DONT_FRAGMENT = 2;
        const uint PING_OPTION_RESOLVE_ADDRESS = 32;

        readonly _IPingEvents_Event m_Events;

        public PingClass() : base(typeof(_IPingEvents))
        {
            m_Events = new _IPingEvents_EventProvider(this);
        }

        public event _IPingEvents_PingInfoEnumFuncEventHandler PingInfoEnumFunc
        {
            add { m_Events.PingInfoEnumFunc += value; }
            remove { Remove(delegate { m_Events.PingInfoEnumFunc -= value; }); }
        }

        /// <summary>
        /// Sends count echo requests to the host, repeatTime ms apart, and returns at once; the
        /// replies come through PingInfoEnumFunc. A host that does not resolve throws here.
        /// </summary>
        public void AsyncPing(string host, uint options, uint count, uint timeout, uint repeatTime, uint bufferSize, uint ttl, uint startingSequence)
        {
            IPAddress address = Resolve(host);
            PingOptions pingOptions = new PingOptions(ttl == 0 ? 128 : (int)ttl, (options & PING_OPTION_DONT_FRAGMENT) != 0);
            byte[] buffer = new byte[bufferSize];
            Run(delegate (Func<bool> running)
            {
                using (Ping ping = new Ping())
                {
                    for (uint i = 0; i < count && running(); i++)
                    {
                        if (i > 0)
                            System.Threading.Thread.Sleep((int)repeatTime);
                        PingReply reply;
                        try
                        {
                            reply = ping.Send(address, Milliseconds(timeout, 4000), buffer, pingOptions);
                        }
                        catch (Exception ex)
                        {
                            if (running())
                                Report(4, ToUInt32(address), ErrorCode(ex), 0, "", 0, startingSequence + i);
                            return;
                        }
                        IPAddress from = reply.Address ?? address;
                        string name = (options & PING_OPTION_RESOLVE_ADDRESS) != 0 ? HostName(from) : "";
                        if (!running() || Report(0, ToUInt32(from), (uint)reply.Status, 0, name, (uint)reply.RoundtripTime, startingSequence + i))
                            return;
                    }
                    if (running())
                        Report(3, ToUInt32(address), 0, 0, "", 0, count);
                }
            });
        }

        bool Report(uint code, uint address, uint status, uint final, string name, uint time, uint number)
        {
            return Fire(delegate (_IPingEvents sink)
            {
                bool terminate;
                sink.PingInfoEnumFunc(code, address, status, final, name, time, number, out terminate);
                return terminate;
            });
        }
    }
}
