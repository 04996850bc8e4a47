#pragma warning disable 1591

namespace RenneVan
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    // The component's event interfaces, the delegates of their events and the sinks that the
    // connection point providers in RenneVan.cs advise. Each source interface carries the id that
    // its provider's Init looks up.

    #region Ping (PingClass, TraceRouteClass)

    public delegate void _IPingEvents_PingInfoEnumFuncEventHandler(uint code, uint address, uint status, uint final, string hostName, uint time, uint number, out bool terminate);

    [Guid("b7ea5777-c80b-43f8-9455-5a7867f1265b")]
    public interface _IPingEvents
    {
        void PingInfoEnumFunc(uint code, uint address, uint status, uint final, string hostName, uint time, uint number, out bool terminate);
    }

    public interface _IPingEvents_Event
    {
        event _IPingEvents_PingInfoEnumFuncEventHandler PingInfoEnumFunc;
    }

    internal sealed class _IPingEvents_SinkHelper : _IPingEvents
    {
        public int m_dwCookie;
        public _IPingEvents_PingInfoEnumFuncEventHandler m_PingInfoEnumFuncDelegate;

        public void PingInfoEnumFunc(uint code, uint address, uint status, uint final, string hostName, uint time, uint number, out bool terminate)
        {
            terminate = false;
            if (m_PingInfoEnumFuncDelegate != null)
                m_PingInfoEnumFuncDelegate(code, address, status, final, hostName, time, number, out terminate);
        }
    }

    internal sealed partial class _IPingEvents_EventProvider
    {
        event _IPingEvents_PingInfoEnumFuncEventHandler _IPingEvents_Event.PingInfoEnumFunc
        {
            add { add_PingInfoEnumFunc(value); }
            remove { remove_PingInfoEnumFunc(value); }
        }

        ~_IPingEvents_EventProvider()
        {
            Release();
        }

        void Release()
        {
            EventSinks.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, delegate (object sink) { return ((_IPingEvents_SinkHelper)sink).m_dwCookie; });
        }
    }

    #endregion

    #region SNMP information (SNMPXMLInfoClass)

    public delegate void _ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler(uint code, string xml, int address, uint flags);

    [Guid("69c1995d-c059-4218-a5ee-0990d2cc2b00")]
    public interface _ISNMPXMLInfoEvents
    {
        void SNMPXMLInfoGetResult(uint code, string xml, int address, uint flags);
    }

    public interface _ISNMPXMLInfoEvents_Event
    {
        event _ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler SNMPXMLInfoGetResult;
    }

    internal sealed class _ISNMPXMLInfoEvents_SinkHelper : _ISNMPXMLInfoEvents
    {
        public int m_dwCookie;
        public _ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler m_SNMPXMLInfoGetResultDelegate;

        public void SNMPXMLInfoGetResult(uint code, string xml, int address, uint flags)
        {
            if (m_SNMPXMLInfoGetResultDelegate != null)
                m_SNMPXMLInfoGetResultDelegate(code, xml, address, flags);
        }
    }

    internal sealed partial class _ISNMPXMLInfoEvents_EventProvider
    {
        event _ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler _ISNMPXMLInfoEvents_Event.SNMPXMLInfoGetResult
        {
            add { add_SNMPXMLInfoGetResult(value); }
            remove { remove_SNMPXMLInfoGetResult(value); }
        }

        ~_ISNMPXMLInfoEvents_EventProvider()
        {
            Release();
        }

        void Release()
        {
            EventSinks.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, delegate (object sink) { return ((_ISNMPXMLInfoEvents_SinkHelper)sink).m_dwCookie; });
        }
    }

    #endregion

    #region Port scan (PortScanClass)

    public delegate void _IPortScanEvents_PortScanInfoEnumFuncEventHandler(uint code, uint address, uint port, out bool stopScan);

    [Guid("83de39c1-c99b-4564-b912-c31d927e5eb4")]
    public interface _IPortScanEvents
    {
        void PortScanInfoEnumFunc(uint code, uint address, uint port, out bool stopScan);
    }

    public interface _IPortScanEvents_Event
    {
        event _IPortScanEvents_PortScanInfoEnumFuncEventHandler PortScanInfoEnumFunc;
    }

    internal sealed class _IPortScanEvents_SinkHelper : _IPortScanEvents
    {
        public int m_dwCookie;
        public _IPortScanEvents_PortScanInfoEnumFuncEventHandler m_PortScanInfoEnumFuncDelegate;

        public void PortScanInfoEnumFunc(uint code, uint address, uint port, out bool stopScan)
        {
            stopScan = false;
            if (m_PortScanInfoEnumFuncDelegate != null)
                m_PortScanInfoEnumFuncDelegate(code, address, port, out stopScan);
        }
    }

    internal sealed partial class _IPortScanEvents_EventProvider
    {
        event _IPortScanEvents_PortScanInfoEnumFuncEventHandler _IPortScanEvents_Event.PortScanInfoEnumFunc
        {
            add { add_PortScanInfoEnumFunc(value); }
            remove { remove_PortScanInfoEnumFunc(value); }
        }

        ~_IPortScanEvents_EventProvider()
        {
            Release();
        }

        void Release()
        {
            EventSinks.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, delegate (object sink) { return ((_IPortScanEvents_SinkHelper)sink).m_dwCookie; });
        }
    }

    #endregion

    #region Net scan (NetScanClass)

    public delegate void _INetScanEvents_HostInfoEnumFuncEventHandler(uint code, uint address, uint mask, string hostName, string comment, out bool stopScan);

    [Guid("105728f1-468c-4ce4-b65f-458477a5e94f")]
    public interface _INetScanEvents
    {
        void HostInfoEnumFunc(uint code, uint address, uint mask, string hostName, string comment, out bool stopScan);
    }

    public interface _INetScanEvents_Event
    {
        event _INetScanEvents_HostInfoEnumFuncEventHandler HostInfoEnumFunc;
    }

    internal sealed class _INetScanEvents_SinkHelper : _INetScanEvents
    {
        public int m_dwCookie;
        public _INetScanEvents_HostInfoEnumFuncEventHandler m_HostInfoEnumFuncDelegate;

        public void HostInfoEnumFunc(uint code, uint address, uint mask, string hostName, string comment, out bool stopScan)
        {
            stopScan = false;
            if (m_HostInfoEnumFuncDelegate != null)
                m_HostInfoEnumFuncDelegate(code, address, mask, hostName, comment, out stopScan);
        }
    }

    internal sealed partial class _INetScanEvents_EventProvider
    {
        event _INetScanEvents_HostInfoEnumFuncEventHandler _INetScanEvents_Event.HostInfoEnumFunc
        {
            add { add_HostInfoEnumFunc(value); }
            remove { remove_HostInfoEnumFunc(value); }
        }

        ~_INetScanEvents_EventProvider()
        {
            Release();
        }

        void Release()
        {
            EventSinks.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, delegate (object sink) { return ((_INetScanEvents_SinkHelper)sink).m_dwCookie; });
        }
    }

    #endregion

    internal static class EventSinks
    {
        /// <summary>
        /// The providers' cleanup, run by Dispose or by the collector: every sink still advised is
        /// unadvised and the connection point is released. Errors are swallowed, as the collector's
        /// thread has no caller to report them to.
        /// </summary>
        public static void Release(object provider, ref IConnectionPoint connectionPoint, ref ArrayList sinks, Func<object, int> cookie)
        {
            lock (provider)
            {
                try
                {
                    if (connectionPoint != null)
                    {
                        foreach (object sink in sinks)
                            connectionPoint.Unadvise(cookie(sink));
                        Marshal.ReleaseComObject(connectionPoint);
                    }
                }
                catch (Exception)
                {
                }
                connectionPoint = null;
                sinks = null;
            }
        }
    }
}
