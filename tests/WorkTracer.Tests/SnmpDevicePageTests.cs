using System.Reflection;
using CyraTia.DataBase;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;
using ListView = WorkTracer.Windows.Forms.ListView;

namespace WorkTracer.Tests
{
	public class SnmpDevicePageTests
	{
		[Fact]
		public void ThePageShowsTheDevicesStoredValuesInterfacesAndLinks()
		{
			SnmpDevice device = new SnmpDevice();
			device.DisplayName = "core switch";
			device.IP = "127.0.0.1";
			device.XmlContent = "<SNMPInfo sysName=\"sw1\" sysLocation=\"hall\">"
				+ "<Interfaces><If Index=\"1\" Description=\"lo\" IP=\"127.0.0.1\"/><If Index=\"2\" Description=\"eth0\" IP=\"127.0.0.2\"/></Interfaces>"
				+ "<Links><Link PhysAddress=\"00-11-22-33-44-55\" Type=\"dynamic\" IP=\"127.0.0.3\"/></Links></SNMPInfo>";

			using (var page = new WorkTracerConsole.SNMP.SnmpDevicePage())
			{
				page.SnmpDeviceInfo = device;

				Assert.Equal("core switch", Field<System.Windows.Forms.TextBox>(page, "mTbx_DisplayName").Text);
				ListView info = Field<ListView>(page, "mInfoList");
				Assert.Equal(2, info.Items.Count);
				Assert.Equal("sw1", info.Items[0, 1].Text);
				Assert.Equal("hall", info.Items[1, 1].Text);

				// the loopback interface is marked as a bad connection, the other one as good
				ListView interfaces = Field<ListView>(page, "mInterfaceList");
				Assert.Equal(2, interfaces.Items.Count);
				Assert.Equal("eth0", interfaces.Items[1, 1].Text);
				Assert.Equal(Field<int>(page, "mImageIndex_ConnectionBad"), interfaces.Items[0].ImageIndex);
				Assert.Equal(Field<int>(page, "mImageIndex_ConnectionGood"), interfaces.Items[1].ImageIndex);

				ListView links = Field<ListView>(page, "mLinkList");
				Assert.Equal("127.0.0.3", links.Items[0, 2].Text);
			}
		}

		[Fact]
		public void TheUpdateAndOkButtonsLieWithinTheirTabPages()
		{
			using (var host = new System.Windows.Forms.Form { ClientSize = new System.Drawing.Size(1017, 875) })
			{
				host.Controls.Add(new WorkTracerConsole.SNMP.SnmpDevicePage());
				host.Show();
				foreach (string name in new[] { "mBtn_AddToCalc", "mBtn_Refresh", "mBtn_OK", "mGbx_Parameters" })
				{
					var control = Field<System.Windows.Forms.Control>(host.Controls[0], name);
					Assert.True(control.Parent.DisplayRectangle.Contains(control.Bounds), name + " " + control.Bounds);
				}
			}
		}
	}
}
