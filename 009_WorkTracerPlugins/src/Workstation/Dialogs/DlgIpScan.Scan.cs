namespace WorkTracerPlugins.Workstation.Dialogs
{
	public partial class DlgIpScan
	{
		private delegate void VoidDelegate();

		/// <summary>The net scanner of the network component, its found hosts handed to NetScanEventHandler.</summary>
		private void InitNetScanClass()
		{
			NetScan = new RenneVan.NetScanClass();
			NetScanEvent = new RenneVan._INetScanEvents_HostInfoEnumFuncEventHandler(NetScanEventHandler);
			NetScan.HostInfoEnumFunc += NetScanEvent;
		}

		private sealed partial class SnmpThread
		{
			/// <summary>
			/// Asks an SNMP information object of the network component for the host's information and keeps it
			/// until its answer, handed to UpdateInfoFinished, drops it again.
			/// </summary>
			public void InfoThread(object state)
			{
				RenneVan.SNMPXMLInfoClass info = new RenneVan.SNMPXMLInfoClass();
				info.SNMPXMLInfoGetResult += new RenneVan._ISNMPXMLInfoEvents_SNMPXMLInfoGetResultEventHandler(dlg.UpdateInfoFinished);
				dlg.SnmpInfos[IP.ToLower()] = info;
				info.GetInfo(IP);
			}
		}
	}
}
