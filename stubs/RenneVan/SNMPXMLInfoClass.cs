// STAND-IN for the SNMP information class of the missing RenneVan COM network component. Its
// callers only hold it and wire its SNMPXMLInfoGetResult event; no caller starts a query, so the
// stand-in offers the event and its connection point, and no query.

namespace RenneVan
{
    public class SNMPXMLInfoClass : NetComponent, _ISNMPXMLInfoEvents_Event
    {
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
    }
}
