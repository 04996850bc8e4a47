// STAND-IN for the port scan class of the missing RenneVan COM network component. It tries a TCP
// connect to every port of a range, a batch at a time, and hands each port that accepts to the
// PortScanInfoEnumFunc event:
//   code 0  an open port: address, port
//   code 1  the scan is complete

namespace RenneVan
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    public class PortScanClass : NetComponent, _IPortScanEvents_Event
    {
        const int Batch = 64;

        readonly _IPortScanEvents_Event m_Events;

        public PortScanClass() : base(typeof(_IPortScanEvents))
        {
            m_Events = new _IPortScanEvents_EventProvider(this);
        }

        public event _IPortScanEvents_PortScanInfoEnumFuncEventHandler PortScanInfoEnumFunc
        {
            add { m_Events.PortScanInfoEnumFunc += value; }
            remove { Remove(delegate { m_Events.PortScanInfoEnumFunc -= value; }); }
        }

        /// <summary>
        /// Starts the scan of the host's ports from firstPort to lastPort and returns at once; a
        /// host that does not resolve throws here. timeout is the wait for each connect in ms.
        /// </summary>
        public void Start(string host, uint firstPort, uint lastPort, uint timeout)
        {
            IPAddress address = Resolve(host);
            int wait = Milliseconds(timeout, 1000);
            Run(delegate (Func<bool> running)
            {
                for (long next = firstPort; next <= Math.Min(lastPort, 65535) && running(); next += Batch)
                {
                    int[] ports = Enumerable.Range((int)next, (int)Math.Min(Batch, Math.Min(lastPort, 65535) - next + 1)).ToArray();
                    TcpClient[] clients = ports.Select(p => new TcpClient(address.AddressFamily)).ToArray();
                    Task[] connects = ports.Select((p, i) => clients[i].ConnectAsync(address, p)).ToArray();
                    Task.WaitAll(connects.Select(c => c.ContinueWith(t => { })).ToArray(), wait);
                    for (int i = 0; i < ports.Length; i++)
                    {
                        bool open = connects[i].Status == TaskStatus.RanToCompletion;
                        clients[i].Close();
                        if (open && running() && Report(0, ToUInt32(address), (uint)ports[i]))
                            return;
                    }
                }
                if (running())
                    Report(1, ToUInt32(address), 0);
            });
        }

        bool Report(uint code, uint address, uint port)
        {
            return Fire(delegate (_IPortScanEvents sink)
            {
                bool stopScan;
                sink.PortScanInfoEnumFunc(code, address, port, out stopScan);
                return stopScan;
            });
        }
    }
}
