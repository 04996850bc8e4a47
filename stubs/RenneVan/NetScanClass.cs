// STAND-IN for the net scan class of the missing RenneVan COM network component. It pings every
// address of a range through System.Net.NetworkInformation.Ping, a batch at a time, and hands each
// host that answers to the HostInfoEnumFunc event:
//   code 0  a host: address, 0 (no mask), host name or "", "" (no comment)
//   code 1  the scan is complete
// The flags are not used by this stand-in.

namespace RenneVan
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;

    public class NetScanClass : NetComponent, _INetScanEvents_Event
    {
        const int Batch = 64;

        readonly _INetScanEvents_Event m_Events;

        public NetScanClass() : base(typeof(_INetScanEvents))
        {
            m_Events = new _INetScanEvents_EventProvider(this);
        }

        public event _INetScanEvents_HostInfoEnumFuncEventHandler HostInfoEnumFunc
        {
            add { m_Events.HostInfoEnumFunc += value; }
            remove { Remove(delegate { m_Events.HostInfoEnumFunc -= value; }); }
        }

        /// <summary>
        /// Starts the scan of the addresses from start to end (both in network byte order) and
        /// returns at once.
        /// </summary>
        public void Start(uint start, uint end, uint flags, uint timeout)
        {
            long first = HostOrder(start);
            long last = HostOrder(end);
            int wait = Milliseconds(timeout, 1000);
            Run(delegate (Func<bool> running)
            {
                for (long next = first; next <= last && running(); next += Batch)
                {
                    IPAddress[] addresses = Enumerable.Range(0, (int)Math.Min(Batch, last - next + 1))
                        .Select(i => new IPAddress(HostOrder((uint)(next + i)))).ToArray();
                    Ping[] pings = addresses.Select(a => new Ping()).ToArray();
                    Task<PingReply>[] replies = addresses.Select((a, i) => pings[i].SendPingAsync(a, wait)).ToArray();
                    for (int i = 0; i < addresses.Length; i++)
                    {
                        bool answered;
                        try
                        {
                            answered = replies[i].Result.Status == IPStatus.Success;
                        }
                        catch (AggregateException)
                        {
                            answered = false;
                        }
                        pings[i].Dispose();
                        if (answered && running() && Report(0, ToUInt32(addresses[i]), HostName(addresses[i])))
                            return;
                    }
                }
                if (running())
                    Report(1, 0, "");
            });
        }

        bool Report(uint code, uint address, string name)
        {
            return Fire(delegate (_INetScanEvents sink)
            {
                bool stopScan;
                sink.HostInfoEnumFunc(code, address, 0, name, "", out stopScan);
                return stopScan;
            });
        }
    }
}
