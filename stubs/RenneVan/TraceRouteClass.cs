// STAND-IN for the trace route class of the missing RenneVan COM network component. It sends
// echo requests with a growing TTL through System.Net.NetworkInformation.Ping and hands each hop
// to the PingInfoEnumFunc event:
//   code 0  a hop: address, IP status, 0, host name, round trip in ms, hop number;
//           then a last record with 1 in the third place: status 4 when the host answered
//           (the dialog reads 4 so), else the status of the last hop
//   code 3  the test is complete
//   code 4  the trace failed here: the error code in the status place

namespace RenneVan
{
    using System;
    using System.Net;
    using System.Net.NetworkInformation;

    public class TraceRouteClass : NetComponent, _IPingEvents_Event
    {
        const int MaxHops = 30;
        const uint RESOLVE_HOST = 2;
        const uint REACHED = 4;

        readonly _IPingEvents_Event m_Events;

        public TraceRouteClass() : base(typeof(_IPingEvents))
        {
            m_Events = new _IPingEvents_EventProvider(this);
        }

        public event _IPingEvents_PingInfoEnumFuncEventHandler PingInfoEnumFunc
        {
            add { m_Events.PingInfoEnumFunc += value; }
            remove { Remove(delegate { m_Events.PingInfoEnumFunc -= value; }); }
        }

        /// <summary>
        /// Starts the trace to the host and returns at once; a host that does not resolve throws
        /// here. interval is the pause in ms between hops.
        /// </summary>
        public void Start(string host, uint timeout, uint interval, uint flags)
        {
            IPAddress address = Resolve(host);
            Run(delegate (Func<bool> running)
            {
                using (Ping ping = new Ping())
                {
                    uint status = 0;
                    for (int hop = 1; hop <= MaxHops && running(); hop++)
                    {
                        if (hop > 1)
                            System.Threading.Thread.Sleep((int)interval);
                        PingReply reply;
                        try
                        {
                            reply = ping.Send(address, Milliseconds(timeout, 4000), new byte[32], new PingOptions(hop, true));
                        }
                        catch (Exception ex)
                        {
                            if (running())
                                Report(4, ToUInt32(address), ErrorCode(ex), 0, "", 0, (uint)hop);
                            return;
                        }
                        string name = (flags & RESOLVE_HOST) != 0 && reply.Address != null ? HostName(reply.Address) : "";
                        status = reply.Status == IPStatus.Success ? REACHED : (uint)reply.Status;
                        if (!running() || Report(0, ToUInt32(reply.Address), (uint)reply.Status, 0, name, (uint)reply.RoundtripTime, (uint)hop))
                            return;
                        if (status == REACHED)
                            break;
                    }
                    if (running() && !Report(0, ToUInt32(address), status, 1, "", 0, 0))
                        Report(3, ToUInt32(address), 0, 0, "", 0, 0);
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
