using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using RenneVan;
using Xunit;

namespace WorkTracer.Tests
{
	public class RenneVanTests
	{
		const uint PING_OPTION_ECHO = 8;
		static readonly uint Loopback = (uint)IPAddress.Loopback.Address;

		[Fact]
		public void PingOfLoopbackReportsAReplyThroughTheEvent()
		{
			List<uint[]> records = new List<uint[]>();
			ManualResetEvent done = new ManualResetEvent(false);
			PingClass ping = new PingClass();
			ping.PingInfoEnumFunc += delegate (uint code, uint address, uint status, uint final, string host, uint time, uint number, out bool terminate)
			{
				terminate = false;
				lock (records) records.Add(new uint[] { code, address, status, number });
				if (code != 0) done.Set();
			};
			ping.AsyncPing("127.0.0.1", PING_OPTION_ECHO, 2, 2000, 10, 32, 32, 5);

			Assert.True(done.WaitOne(10000));
			Assert.Equal(new uint[] { 0, Loopback, 0, 5 }, records[0]);
			Assert.Equal(new uint[] { 0, Loopback, 0, 6 }, records[1]);
			Assert.Equal(3u, records[2][0]);
		}

		[Fact]
		public void OnlyTheHandlersStillAddedHearThePingAndAHandlerCanAskToEnd()
		{
			int removedCalls = 0, keptCalls = 0;
			ManualResetEvent heard = new ManualResetEvent(false);
			PingClass ping = new PingClass();
			_IPingEvents_PingInfoEnumFuncEventHandler removed = delegate (uint c, uint a, uint s, uint f, string h, uint t, uint n, out bool terminate)
			{
				terminate = false;
				Interlocked.Increment(ref removedCalls);
			};
			_IPingEvents_PingInfoEnumFuncEventHandler kept = delegate (uint c, uint a, uint s, uint f, string h, uint t, uint n, out bool terminate)
			{
				terminate = true;
				Interlocked.Increment(ref keptCalls);
				heard.Set();
			};
			ping.PingInfoEnumFunc += removed;
			ping.PingInfoEnumFunc += kept;
			ping.PingInfoEnumFunc -= removed;
			ping.AsyncPing("127.0.0.1", PING_OPTION_ECHO, 3, 2000, 200, 32, 32, 0);

			Assert.True(heard.WaitOne(10000));
			Thread.Sleep(1000);
			Assert.Equal(0, removedCalls);
			Assert.Equal(1, keptCalls);
			ping.PingInfoEnumFunc -= kept;
		}

		[Fact]
		public void PortScanOfLoopbackFindsTheListeningPortAndNotTheClosedOne()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int open = ((IPEndPoint)listener.LocalEndpoint).Port;
			TcpListener released = new TcpListener(IPAddress.Loopback, open + 1);
			released.Start();
			released.Stop();
			try
			{
				List<uint> ports = new List<uint>();
				ManualResetEvent done = new ManualResetEvent(false);
				PortScanClass scan = new PortScanClass();
				scan.PortScanInfoEnumFunc += delegate (uint code, uint address, uint port, out bool stopScan)
				{
					stopScan = false;
					if (code == 0) lock (ports) ports.Add(port);
					else done.Set();
				};
				scan.Start("127.0.0.1", (uint)open, (uint)open + 1, 2000);

				Assert.True(done.WaitOne(10000));
				Assert.Equal(new uint[] { (uint)open }, ports);
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void NetScanOfTheLoopbackAddressFindsIt()
		{
			List<uint> hosts = new List<uint>();
			ManualResetEvent done = new ManualResetEvent(false);
			NetScanClass scan = new NetScanClass();
			scan.HostInfoEnumFunc += delegate (uint code, uint address, uint mask, string name, string comment, out bool stopScan)
			{
				stopScan = false;
				if (code == 0) lock (hosts) hosts.Add(address);
				else done.Set();
			};
			scan.Start(Loopback, Loopback, 8, 0xFFFFFFFF);

			Assert.True(done.WaitOne(10000));
			Assert.Equal(new uint[] { Loopback }, hosts);
		}

		[Fact]
		public void TraceRouteToLoopbackEndsAtTheHostInOneHop()
		{
			List<uint[]> records = new List<uint[]>();
			ManualResetEvent done = new ManualResetEvent(false);
			TraceRouteClass trace = new TraceRouteClass();
			trace.PingInfoEnumFunc += delegate (uint code, uint address, uint status, uint final, string host, uint time, uint number, out bool terminate)
			{
				terminate = false;
				lock (records) records.Add(new uint[] { code, address, status, final, number });
				if (code != 0) done.Set();
			};
			trace.Start("127.0.0.1", 2000, 0, 0);

			Assert.True(done.WaitOne(10000));
			Assert.Equal(new uint[] { 0, Loopback, 0, 0, 1 }, records[0]);
			Assert.Equal(new uint[] { 0, Loopback, 4, 1, 0 }, records[1]);
			Assert.Equal(3u, records[2][0]);
		}

		[Fact]
		public void AdaptersXmlNamesTheLoopbackAddressAndMask()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(new NetInfoClass().GetAdaptersXmlInfo());

			Assert.Equal("interfaces", doc.FirstChild.Name);
			Assert.NotNull(doc.SelectSingleNode("/interfaces/adapter/ip[@address='127.0.0.1' and @mask='255.0.0.0']"));
		}
	}
}
