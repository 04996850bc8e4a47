using System;
using System.Collections.Generic;
using WorkTracer.Windows.Forms.AD;

namespace WorkTracer.Data
{
	/// <summary>
	/// The database state that the console and the plugins share: the workstations, SNMP devices and employees
	/// loaded from the database, the auto-connect switches, and the events by which one part tells the others
	/// that the database opened, closed or changed, that objects are to be imported or shown.
	/// </summary>
	public class WorkTracerDataBaseTools
	{
		public class DataBaseSettings
		{
			/// <summary>Connect to the database and load it when the console starts.</summary>
			public bool EnableAutoConnectAndLoad;

			/// <summary>Load it again when it changes.</summary>
			public bool EnableAutoConnectAndReLoad;
		}

		public static readonly DataBaseSettings Settings = new DataBaseSettings();

		public static readonly List<IWorkstation> Workstations = new List<IWorkstation>();
		public static readonly List<ISnmpDevice> SnmpDevices = new List<ISnmpDevice>();
		public static readonly List<IEmployee> Employees = new List<IEmployee>();

		public delegate void DataBaseHandler(string database);
		public delegate void WorkstationsImportHandler(ADComputersImport.Workstation[] workstations, string group_name);
		public delegate void SnmpDevicesImportHandler(List<ISnmpDevice> devices, string group_name);
		public delegate void ShowObjectHandler(string name, string second_name, int id);

		public static event DataBaseHandler DBOpening;
		public static event DataBaseHandler DBOpened;
		public static event DataBaseHandler DBOpenError;
		public static event EventHandler DBClosed;
		public static event EventHandler DBUpdated;
		public static event WorkstationsImportHandler WorkstationsImport;
		public static event SnmpDevicesImportHandler SnmpDevicesImport;
		public static event ShowObjectHandler ShowWorkstation;
		public static event ShowObjectHandler ShowEmployee;

		public static void OnDBOpening(string database)
		{
			if (DBOpening != null)
				DBOpening(database);
		}

		public static void OnDBOpened(string database)
		{
			if (DBOpened != null)
				DBOpened(database);
		}

		public static void OnDBOpenError(string message)
		{
			MessagesStream.MessageError(message);
			if (DBOpenError != null)
				DBOpenError(message);
		}

		public static void OnDBClosed()
		{
			if (DBClosed != null)
				DBClosed(null, EventArgs.Empty);
		}

		public static void OnDBUpdated()
		{
			if (DBUpdated != null)
				DBUpdated(null, EventArgs.Empty);
		}

		/// <summary>Hands the workstations found by a scan to the part that stores them in a group.</summary>
		public static void OnWorkstationsImport(ADComputersImport.Workstation[] workstations, string group_name)
		{
			if (WorkstationsImport != null)
				WorkstationsImport(workstations, group_name);
		}

		/// <summary>Hands the SNMP devices found by a scan to the part that stores them in a group.</summary>
		public static void OnSnmpDevicesImport(List<ISnmpDevice> devices, string group_name)
		{
			if (SnmpDevicesImport != null)
				SnmpDevicesImport(devices, group_name);
		}

		/// <summary>Asks the main window to show a workstation, by name, DNS name or id.</summary>
		public static void OnShowWorkstation(string name, string dns_name, int id)
		{
			if (ShowWorkstation != null)
				ShowWorkstation(name, dns_name, id);
		}

		/// <summary>Asks the main window to show an employee, by name or id.</summary>
		public static void OnShowEmployee(string name, string account, int id)
		{
			if (ShowEmployee != null)
				ShowEmployee(name, account, id);
		}
	}
}
