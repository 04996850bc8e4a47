// STAND-IN for the missing RenneVan COM network component (its server and type library are not
// available). This file holds what its classes share: the connection points through which they
// hand results to the event providers in 004_RenneVan/src/RenneVan.cs, the background run that
// stop() ends, and the address helpers. Addresses travel as the component's callers read them:
// IPv4 in network byte order, as IPAddress(long) takes them.

namespace RenneVan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    public abstract class NetComponent : IConnectionPointContainer
    {
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        readonly ConnectionPoint m_ConnectionPoint;
        int m_Run;

        protected NetComponent(Type sourceInterface)
        {
            m_ConnectionPoint = new ConnectionPoint(this, sourceInterface.GUID);
        }

        #region IConnectionPointContainer

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != m_ConnectionPoint.Iid)
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            ppCP = m_ConnectionPoint;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Ends the running test or scan: it sends no more events.
        /// </summary>
        public void stop()
        {
            Interlocked.Increment(ref m_Run);
        }

        /// <summary>
        /// Runs the work on a background thread, after ending the run before it. The work is
        /// handed a test that stays true until stop() or the next start.
        /// </summary>
        protected void Run(Action<Func<bool>> work)
        {
            int run = Interlocked.Increment(ref m_Run);
            Func<bool> running = delegate { return Volatile.Read(ref m_Run) == run; };
            Thread thread = new Thread(delegate () { work(running); });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Calls every advised sink; true when one of them asks to end the run.
        /// </summary>
        protected bool Fire<TSink>(Func<TSink, bool> call)
        {
            bool end = false;
            foreach (object sink in m_ConnectionPoint.Sinks)
                end |= call((TSink)sink);
            return end;
        }

        /// <summary>
        /// The providers release their connection point through Marshal.ReleaseComObject when the
        /// last handler goes. This connection point is a managed object, which that call refuses
        /// with an ArgumentException after the handler is already unadvised and removed.
        /// </summary>
        protected static void Remove(Action remove)
        {
            try
            {
                remove();
            }
            catch (ArgumentException)
            {
            }
        }

        #region Addresses

        protected static IPAddress Resolve(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
                return address;
            return Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        protected static uint ToUInt32(IPAddress address)
        {
            return address == null || address.AddressFamily != AddressFamily.InterNetwork ? 0 : BitConverter.ToUInt32(address.GetAddressBytes(), 0);
        }

        /// <summary>The address in host order, so that addresses count up one by one.</summary>
        protected static uint HostOrder(uint address)
        {
            return (uint)IPAddress.NetworkToHostOrder((int)address);
        }

        /// <summary>The name of the address, or "" where it has none.</summary>
        protected static string HostName(IPAddress address)
        {
            try
            {
                string name = Dns.GetHostEntry(address).HostName;
                return name == address.ToString() ? "" : name;
            }
            catch (SocketException)
            {
                return "";
            }
        }

        /// <summary>A timeout in milliseconds; 0 and INFINITE (0xFFFFFFFF) take the default.</summary>
        protected static int Milliseconds(uint timeout, int byDefault)
        {
            return timeout == 0 || timeout > int.MaxValue ? byDefault : (int)timeout;
        }

        protected static uint ErrorCode(Exception ex)
        {
            SocketException socketException = (ex.InnerException ?? ex) as SocketException;
            return (uint)(socketException != null ? socketException.ErrorCode : ex.HResult);
        }

        #endregion

        sealed class ConnectionPoint : IConnectionPoint
        {
            public readonly Guid Iid;
            readonly IConnectionPointContainer m_Container;
            readonly Dictionary<int, object> m_Sinks = new Dictionary<int, object>();
            int m_LastCookie;

            public ConnectionPoint(IConnectionPointContainer container, Guid iid)
            {
                m_Container = container;
                Iid = iid;
            }

            public object[] Sinks
            {
                get { lock (m_Sinks) return m_Sinks.Values.ToArray(); }
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = Iid;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = m_Container;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                lock (m_Sinks)
                {
                    pdwCookie = ++m_LastCookie;
                    m_Sinks.Add(pdwCookie, pUnkSink);
                }
            }

            public void Unadvise(int dwCookie)
            {
                lock (m_Sinks)
                {
                    if (!m_Sinks.Remove(dwCookie))
                        throw new COMException("No sink with cookie " + dwCookie, CONNECT_E_NOCONNECTION);
                }
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
