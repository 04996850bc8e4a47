using System;
using System.Drawing;
using System.Management;
using System.DirectoryServices;
using System.Xml.Serialization;
using Microsoft.Win32;

using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracerPlugin;

using CyraTia.TCPIP;
using CyraTia.DataBase;
using CyraTia.SnmpService;
using Torbetra.Win.SnmpService;
using WorkTracerConsole;

namespace WorkTracerConsole
{
	internal partial class MainForm:System.Windows.Forms.Form
	{
        private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != System.Windows.Forms.MouseButtons.Right)
				return;

            TreeNodeEx node = ( TreeNodeEx )慃.GetNodeAt(new Point(e.X, e.Y));
			if( node == null ) return;
			if( ! node.Bounds.Contains( new Point(e.X, e.Y) ) ) return;

            if (!慃.SelectedNodes.Contains(node))
                慃.SelectedNode = node;

            switch ((TreeNodeType)node.Type)
            {
                case TreeNodeType.WorkstationRoot:
                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;

                    慓.Visible = true;
                    慔.Visible = true;
                    慕.Visible = true;
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    慺.Visible = true;
                    慛.Visible = true;

                    扛();
					//define context menu
                    慒.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.WorkstationGroup:
                    應 = node.Value as WorkstationGroup;

                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;

                    慓.Visible = true;
                    慔.Visible = true;
                    慕.Visible = true;
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    慺.Visible = true;
                    慙.Visible = true;
                    慚.Visible = true;

                    扞(null);

                    for (int i = 0; i < 慃.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.Workstation)
                        {
                            扟(((TreeNodeEx)慃.SelectedNodes[i]).Value as Workstation);
                        }
                        else if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.WorkstationGroup)
                        {
                            扝(應);
                        }
                    }
					//define context menu
                    慒.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.Workstation:
                    應 = null;
                    for (TreeNodeEx pnode = ( TreeNodeEx )node.Parent; pnode != null; pnode = ( TreeNodeEx )pnode.Parent)
                    {
	                    if(pnode.Type!=( int )TreeNodeType.WorkstationGroup)
							break;
						應 = pnode.Value as WorkstationGroup;
					}

                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;

                    慓.Visible = true;
                    慔.Visible = true;
                    慕.Visible = true;
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    慺.Visible = true;
                    慙.Visible = true;
                    慚.Visible = true;

                    扞(null);

                    for (int i = 0; i < 慃.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.Workstation)
                        {
                            扟(((TreeNodeEx)慃.SelectedNodes[i]).Value as Workstation);
                        }
                        else if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.WorkstationGroup)
                        {
                            扝(node.Value as WorkstationGroup);
                        }
                    }
					//define context menu
                    慒.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.EmployeeRoot:
                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;

                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慥.Visible = true;

                    扮();
					//define context menu
                    慜.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.EmployeeGroup:
                    懊 = node.Value as EmployeeGroup;

                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;

                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慣.Visible = true;

                    扯(懊);
					//define context menu
                    慜.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.Employee:
                    懊 = null;
                    for (TreeNodeEx pnode = ( TreeNodeEx )node.Parent; pnode != null; pnode = ( TreeNodeEx )pnode.Parent)
                    {
	                    if(pnode.Type!=( int )TreeNodeType.EmployeeGroup)
							break;
						懊 = pnode.Value as EmployeeGroup;
					}

                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;

                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慣.Visible = true;

                    扱(null);

                    for (int i = 0; i < 慃.SelectedNodes.Count; i++)
                    {
                        扲(((TreeNodeEx)慃.SelectedNodes[i]).Value as Employee);
                    }
					//define context menu
                    慜.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.SnmpDeviceRoot:
                    for (int i = 0; i < 憇.Items.Count; i++)
                        憇.Items[i].Visible = false;

                    憈.Visible = true; 
                    憉.Visible = true;
                    憾.Visible = true;
                    憊.Visible = true;
                    憿.Visible = true;
                    憼.Visible = true;
                    憽.Visible = true;
                    懀.Visible = true;
                    懁.Visible = true;

                    扡();
					//define context menu
                    憇.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.SnmpDeviceGroup:
                    懋 = node.Value as SnmpDeviceGroup;

                    扥(null);
                    for (int i = 0; i < 慃.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDevice)
                        {
                            扦(((TreeNodeEx)慃.SelectedNodes[i]).Value as SnmpDevice);
                        }
                        else if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDeviceGroup)
                        {
                            扤(懋);
                        }
                    }

                    for (int i = 0; i < 憇.Items.Count; i++)
                        憇.Items[i].Visible = false;
                    憈.Visible = true;
                    憉.Visible = true;
                    憌.Visible = true;
                    憾.Visible = true;
                    憋.Visible = true;
                    憊.Visible = true;
                    憿.Visible = true;
                    憼.Visible = true;
                    憽.Visible = true;
                    懀.Visible = true;
                    懁.Visible = true;
					//define context menu
                    憇.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.SnmpDevice:
                    懋 = null;
                    for (TreeNodeEx pnode = (TreeNodeEx)node.Parent; pnode != null; pnode = (TreeNodeEx)pnode.Parent)
                    {
                        if (pnode.Type != (int)TreeNodeType.SnmpDeviceGroup)
                            break;
                        懋 = pnode.Value as SnmpDeviceGroup;
                    }

                    for (int i = 0; i < 憇.Items.Count; i++)
                        憇.Items[i].Visible = false;
                    憈.Visible = true;
                    憉.Visible = true;
                    憌.Visible = true;
                    憾.Visible = true;
                    憋.Visible = true;
                    憊.Visible = true;
                    憿.Visible = true;
                    憼.Visible = true;
                    憽.Visible = true;
                    懀.Visible = true;
                    懁.Visible = true;

                    扥(null);

                    for (int i = 0; i < 慃.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDevice)
                        {
                            扦(((TreeNodeEx)慃.SelectedNodes[i]).Value as SnmpDevice);
                        }
                        else if (((TreeNodeEx)慃.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDeviceGroup)
                        {
                            扤(node.Value as SnmpDeviceGroup);
                        }
                    }
					//define context menu
                    憇.Show(this, this.PointToClient(慃.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                case TreeNodeType.ComputersDomain:
                    應 = null;

                    if (node.Nodes.Count == 0) break;
                    if (node.Nodes.Count == 1 && node.Nodes[0].Text == 儻.凓.曓(""))
                    {
                        break;
                    }


                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;
                    if (node.Text != 儻.凓.曓(""))
                    {
                        慔.Visible = true;
                        慕.Visible = true;
                    }
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    执(node);
					//define context menu
                    慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.ComputersDomainOU:
                    應 = null;

                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;
                    慓.Visible = true;
                    慔.Visible = true;
                    慕.Visible = true;
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    慺.Visible = true;
                    慙.Visible = true;
                    执(node);
					//define context menu
                    慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.ComputersDomainWorkstation:
                    應 = null;

                    for (int i = 0; i < 慒.MenuItems.Count; i++)
                        慒.MenuItems[i].Visible = false;
                    慖.Visible = true;
                    慗.Visible = true;
                    懍.Visible = true;
                    慘.Visible = true;
                    慹.Visible = true;
                    慧.Visible = true;
                    慨.Visible = true;

                    Workstation workstation1 = node.Value as Workstation;
                    if (workstation1 == null || workstation1.ID >= 0)
                    {
                        慨.Enabled = false;
                    }
                    else
                    {
                        慨.Enabled = true;
                    }

                    Workstation workstation = node.Value as Workstation;

                    if (workstation != null && workstation.ADName != null)
                    {
                        慘.Visible = true;
                        慙.Visible = true;
                    }
                    

                    扫(node);
					//define context menu
                    慒.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.UsersDomain:
                    懊 = null;

                    if (node.Nodes.Count == 0) break;
                    if (node.Nodes.Count == 1 && node.Nodes[0].Text == 儻.凓.曓("")) break;


                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    扳(node);
					//define context menu
                    慜.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.UsersDomainOU:
                    懊 = null;

                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;
                    慝.Visible = true;
                    慞.Visible = true;
                    慟.Visible = true;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    扳(node);
					//define context menu
                    慜.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.UsersDomainUser:
                    應 = null;

                    for (int i = 0; i < 慜.MenuItems.Count; i++)
                        慜.MenuItems[i].Visible = false;
                    慠.Visible = true;
                    慡.Visible = true;
                    慢.Visible = true;
                    慤.Visible = true;
                    慐.Visible = true;
                    慑.Visible = true;

                    Employee employee = node.Value as Employee;
                    if (employee == null || employee.ID >= 0)
                    {
                        慑.Enabled = false;
                    }
                    else
                    {
                        慑.Enabled = true;
                    }

                    扳(node);
					//define context menu
                    慜.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.Reports:
                    for(int i = 0; i < 慯.MenuItems.Count; i++)
                        慯.MenuItems[i].Enabled = false;
                    
                    慰.Enabled = true;
                    憃.Enabled = true;

					//define context menu
                    慯.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.Report:
                    for(int i = 0; i < 慯.MenuItems.Count; i++)
                        慯.MenuItems[i].Enabled = true;
 
                    慯.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.Finds:
                    for(int i = 0; i < 慴.MenuItems.Count; i++)
                        慴.MenuItems[i].Enabled = false;
                    
                    慵.Enabled = true;
                    憆.Enabled = true;
					//define context menu
                    慴.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                case TreeNodeType.Find:
                    for(int i = 0; i < 慴.MenuItems.Count; i++)
                        慴.MenuItems[i].Enabled = true;
					//define context menu
                    慴.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
            }
		}

        private void treeView_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
            TreeNodeEx node = ( TreeNodeEx )e.Node;
			if( node == null ) 
			{
				e.CancelEdit = true;
				return;
			}

            switch ((TreeNodeType)node.Type)
            {
                case TreeNodeType.WorkstationRoot:
                    e.CancelEdit = true;
                    break;
                case TreeNodeType.WorkstationGroup:
                    break;
                case TreeNodeType.Workstation:
                    break;
                case TreeNodeType.EmployeeRoot:
                    e.CancelEdit = true;
                    break;
                case TreeNodeType.EmployeeGroup:
                    break;
                case TreeNodeType.Employee:
                    break;
                case TreeNodeType.SnmpDeviceRoot:
                    e.CancelEdit = true;
                    break;
                case TreeNodeType.SnmpDevice:
                    break;
                case TreeNodeType.SnmpDeviceGroup:
                    break;
                case TreeNodeType.ComputersDomainOU:
                    if (node.Text == 儻.凓.曓(""))
                        node.Remove();
                    break;
                case TreeNodeType.UsersDomainOU:
                    break;
                case TreeNodeType.Report:
					break;
                case TreeNodeType.Find:
					break;
				default:
					e.CancelEdit = true;
					break;
			}
		}
	}
}
