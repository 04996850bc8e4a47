/*
 * Connects COM connection-point events to .NET delegates through four provider classes, one each
 * for the ping, SNMP XML info, port scan and network scan event interfaces, all built the same
 * way. Each provider is created from the COM object's IConnectionPointContainer and finds its
 * connection point only when the first handler is added. Each added handler gets its own sink
 * helper, which is advised to the connection point and kept in a list along with its cookie and
 * delegate. Removing the last handler unadvises it, releases the connection point and drops the
 * list, so a later add starts over through Init. Every add and remove locks the provider instance,
 * so these shared fields change under one lock.
 */
#pragma warning disable 1591

namespace RenneVan
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    // Connection Point classes

    internal sealed partial class _IPingEvents_EventProvider : _IPingEvents_Event, IDisposable
    {
        #region IPingEvents_Event Members

        /// <summary>
        /// Subscribes one handler: it makes sure the connection point exists, advises a new sink
        /// helper, then records that helper's cookie and delegate so remove can find and unadvise
        /// it later.
        /// </summary>
        public void add_PingInfoEnumFunc(_IPingEvents_PingInfoEnumFuncEventHandler handler)
        {
            // Locking the provider keeps a concurrent add from running Init twice, and keeps a
            // concurrent remove from nulling the connection point while it is in use.
            Monitor.Enter(this);
            try
            {
                // The connection point is null before the first add and again after the last
                // handler is removed, so this check also rebuilds the connection point and list
                // for a new round of subscriptions.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each call creates its own sink, so adding the same handler twice gives two
                // advises and two list entries, and it must be removed twice.
                _IPingEvents_SinkHelper _IPingEvents_SinkHelper = new _IPingEvents_SinkHelper();
                int cookie;
                // The cookie exists only after Advise returns; if Advise throws, the helper never
                // reaches the list and remove cannot see it.
                m_ConnectionPoint.Advise(_IPingEvents_SinkHelper, out cookie);
                _IPingEvents_SinkHelper.m_dwCookie = cookie;
                _IPingEvents_SinkHelper.m_PingInfoEnumFuncDelegate = handler;
                m_aEventSinkHelpers.Add(_IPingEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes only the first sink helper whose delegate equals the handler; a handler
        /// that was never added, or a list that is already null, leaves everything unchanged.
        /// </summary>
        public void remove_PingInfoEnumFunc(_IPingEvents_PingInfoEnumFuncEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    // Count is taken before RemoveAt, so count == 1 means this helper was the only
                    // one. With two helpers, removing one only unadvises it; with one helper, the
                    // connection point is also released.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IPingEvents_SinkHelper _IPingEvents_SinkHelper = (_IPingEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate.Equals compares target and method, so a new delegate instance
                        // wrapping the same method still matches.
                        if (((_IPingEvents_SinkHelper.m_PingInfoEnumFuncDelegate != null) && (_IPingEvents_SinkHelper.m_PingInfoEnumFuncDelegate.Equals(handler) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(_IPingEvents_SinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                // Releasing the runtime wrapper and clearing both fields puts the
                                // provider back in its state before the first add.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // RemoveAt shifts later entries and the cached count is now stale, so
                            // the loop must stop after one match.
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }


        #endregion

        #region Private Members

        /// <summary>
        /// Asks the container for the connection point of the event interface whose id is built
        /// from the byte array, then starts an empty sink list. Callers must hold the provider
        /// lock.
        /// </summary>
        void Init()
        {
            IConnectionPoint tmp = null;
            Guid tmp_guid = new Guid(new byte[] { 119, 87, 234, 183, 11, 200, 248, 67, 148, 85, 90, 120, 103, 241, 38, 91 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Set once by the constructor and kept for the provider's lifetime, so Init can be called
        /// again after every teardown.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds the live sink helpers in subscription order; it is null exactly when the
        /// connection point is null.
        /// </summary>
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Release();
            // Release already ran the cleanup, so suppressing finalization keeps the collector
            // from running it a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Only casts the wrapper object, which throws InvalidCastException if it does not
        /// implement IConnectionPointContainer; no COM connection is made until the first add.
        /// </summary>
        public _IPingEvents_EventProvider(Object RCWHelper)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWHelper;
        }
    }

    internal sealed partial class _ISNMPXMLInfoEvents_EventProvider : _ISNMPXMLInfoEvents_Event, IDisposable
    {
        #region ISNMPXMLInfoEvents_Event Members

        /// <summary>
        /// Follows the same advise-and-record steps as the ping provider, here for the SNMP XML
        /// get-result event and its own sink helper type.
        /// </summary>
        public void add_SNMPXMLInfoGetResult(_ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISNMPXMLInfoEvents_SinkHelper _ISNMPXMLInfoEvents_SinkHelper = new _ISNMPXMLInfoEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(_ISNMPXMLInfoEvents_SinkHelper, out cookie);
                _ISNMPXMLInfoEvents_SinkHelper.m_dwCookie = cookie;
                _ISNMPXMLInfoEvents_SinkHelper.m_SNMPXMLInfoGetResultDelegate = handler;
                m_aEventSinkHelpers.Add(_ISNMPXMLInfoEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same first-match removal as the ping provider; the connection point is released when the
        /// only remaining helper is removed.
        /// </summary>
        public void remove_SNMPXMLInfoGetResult(_ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ISNMPXMLInfoEvents_SinkHelper _ISNMPXMLInfoEvents_SinkHelper = (_ISNMPXMLInfoEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (((_ISNMPXMLInfoEvents_SinkHelper.m_SNMPXMLInfoGetResultDelegate != null) && (_ISNMPXMLInfoEvents_SinkHelper.m_SNMPXMLInfoGetResultDelegate.Equals(handler) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(_ISNMPXMLInfoEvents_SinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // Nulling the list lets the null check at the top of remove skip
                                // all work until a new add runs Init again.
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }


        #endregion

        #region Private Members

        /// <summary>
        /// Uses its own interface id, so this provider's connection point is separate from the
        /// other three, even on the same container.
        /// </summary>
        void Init()
        {
            IConnectionPoint tmp = null;
            Guid tmp_guid = new Guid(new byte[] { 93, 153, 193, 105, 89, 192, 24, 66, 165, 238, 9, 144, 210, 204, 43, 0 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Keeps the container for later Init calls; several providers can share the same COM
        /// object.
        /// </summary>
        public _ISNMPXMLInfoEvents_EventProvider(Object RCWHelper)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWHelper;
        }
    }

    internal sealed partial class _IPortScanEvents_EventProvider : _IPortScanEvents_Event, IDisposable
    {
        #region IPortScanEvents_Event Members

        /// <summary>
        /// Subscribes a port-scan handler using the same lazy Init, per-handler sink and cookie
        /// recording as the other providers.
        /// </summary>
        public void add_PortScanInfoEnumFunc(_IPortScanEvents_PortScanInfoEnumFuncEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IPortScanEvents_SinkHelper _IPortScanEvents_SinkHelper = new _IPortScanEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(_IPortScanEvents_SinkHelper, out cookie);
                _IPortScanEvents_SinkHelper.m_dwCookie = cookie;
                _IPortScanEvents_SinkHelper.m_PortScanInfoEnumFuncDelegate = handler;
                m_aEventSinkHelpers.Add(_IPortScanEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one matching port-scan subscription; calling it again for the same handler
        /// removes the next duplicate, if any.
        /// </summary>
        public void remove_PortScanInfoEnumFunc(_IPortScanEvents_PortScanInfoEnumFuncEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IPortScanEvents_SinkHelper _IPortScanEvents_SinkHelper = (_IPortScanEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (((_IPortScanEvents_SinkHelper.m_PortScanInfoEnumFuncDelegate != null) && (_IPortScanEvents_SinkHelper.m_PortScanInfoEnumFuncDelegate.Equals(handler) == true)))
                        {
                            // The helper leaves the list before Unadvise; if Unadvise throws, the
                            // entry is already gone while the connection point stays held.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(_IPortScanEvents_SinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }


        #endregion

        #region Private Members

        /// <summary>
        /// The returned connection point is cast to IConnectionPoint; the sink list is made in the
        /// same step so both fields become non-null together.
        /// </summary>
        void Init()
        {
            IConnectionPoint tmp = null;
            Guid tmp_guid = new Guid(new byte[] { 193, 57, 222, 131, 155, 201, 100, 69, 185, 18, 195, 29, 146, 126, 94, 180 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Builds the port-scan provider around the container of the given COM object.
        /// </summary>
        public _IPortScanEvents_EventProvider(Object RCWHelper)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWHelper;
        }
    }

    internal sealed partial class _INetScanEvents_EventProvider : _INetScanEvents_Event, IDisposable
    {
        #region INetScanEvents_Event Members

        /// <summary>
        /// Subscribes a host-info handler for network scan events in the same way as the other
        /// three providers.
        /// </summary>
        public void add_HostInfoEnumFunc(_INetScanEvents_HostInfoEnumFuncEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _INetScanEvents_SinkHelper _INetScanEvents_SinkHelper = new _INetScanEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(_INetScanEvents_SinkHelper, out cookie);
                _INetScanEvents_SinkHelper.m_dwCookie = cookie;
                _INetScanEvents_SinkHelper.m_HostInfoEnumFuncDelegate = handler;
                m_aEventSinkHelpers.Add(_INetScanEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same removal rule: the first equal delegate is unadvised by its stored cookie.
        /// </summary>
        public void remove_HostInfoEnumFunc(_INetScanEvents_HostInfoEnumFuncEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _INetScanEvents_SinkHelper _INetScanEvents_SinkHelper = (_INetScanEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (((_INetScanEvents_SinkHelper.m_HostInfoEnumFuncDelegate != null) && (_INetScanEvents_SinkHelper.m_HostInfoEnumFuncDelegate.Equals(handler) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(_INetScanEvents_SinkHelper.m_dwCookie);
                            // A count of 1 here means the list was just emptied, so the connection
                            // point is no longer needed.
                            if ((count == 1))
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }


        #endregion

        #region Private Members

        void Init()
        {
            IConnectionPoint tmp = null;
            // Interface id for the network scan event interface, passed by reference as
            // FindConnectionPoint requires.
            Guid tmp_guid = new Guid(new byte[] { 241, 40, 87, 16, 140, 70, 228, 76, 182, 95, 69, 132, 119, 165, 233, 79 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Stores the container; all network scan subscriptions go through it.
        /// </summary>
        public _INetScanEvents_EventProvider(Object RCWHelper)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWHelper;
        }
    }
}
