/*
 * Handles two tree view events on the main form: a right-click that picks and shows a context menu
 * suited to the clicked node, and the start of a label edit that decides whether that node may be
 * renamed. On right-click the node's Type selects a case that resets one of five menus and turns
 * back on the items that fit that node. In most cases it also records the enclosing group in
 * RootWorkstationGroup, RootEmployeeGroup or RootSnmpDeviceGroup and refills the workstation,
 * employee or device lists from the clicked and selected nodes before Show is called. Every node
 * taken from treeView is cast to TreeNodeEx, so a node of any other class would throw
 * InvalidCastException.
 */
using System;
using System.Drawing;
using System.Management;
using System.DirectoryServices;
using System.Xml.Serialization;
using Microsoft.Win32;

using WorkTracer;
using WorkTracer.Windows.Forms;

using CyraTia.DataBase;
using WorkTracerConsole;

namespace WorkTracerConsole
{
	internal partial class MainForm:System.Windows.Forms.Form
	{
        /// <summary>
        /// Right-button release on the tree: finds the node under the pointer, adjusts the
        /// selection, sets the shared root-group field and lists for that node's kind, then shows
        /// the matching context menu.
        /// </summary>
        private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Left and middle clicks leave menus and lists untouched.
			if(e.Button != System.Windows.Forms.MouseButtons.Right)
				return;

            // GetNodeAt returns null over empty space below the last node; the cast passes null
            // through, so the null test on the next line still works.
            TreeNodeEx node = ( TreeNodeEx )treeView.GetNodeAt(new Point(e.X, e.Y));
			if( node == null ) return;
			// A click that GetNodeAt maps to a node but that lies outside that node's Bounds
			// rectangle is ignored, so no menu opens.
			if( ! node.Bounds.Contains( new Point(e.X, e.Y) ) ) return;

            // Only when the clicked node is not already selected does it become SelectedNode, so
            // right-clicking inside an existing multi-selection keeps SelectedNodes intact for the
            // list-filling loops below.
            if (!treeView.SelectedNodes.Contains(node))
                treeView.SelectedNode = node;

            // Node types with no case here get no menu and leave every shared field as it was.
            switch ((TreeNodeType)node.Type)
            {
                // The workstation root is not a group, so RootWorkstationGroup is cleared and the
                // lists are filled with every workstation rather than from the selection.
                case TreeNodeType.WorkstationRoot:
                    RootWorkstationGroup = null;
                    // Visible persists on menu items between showings, so every item is hidden
                    // first and each case then re-shows only its own set; without this, items from
                    // the last opened node would linger.
                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;

                    menuItem3.Visible = true;
                    menuItem6.Visible = true;
                    menuItem7.Visible = true;
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    menuItem28.Visible = true;
                    menuItem13.Visible = true;

                    // The menu opens just below the node's label: the node's bottom-left corner,
                    // raised 2 pixels, is converted from tree coordinates to screen and then to
                    // form client coordinates, because Show is given the form as its control.
                    FillWorkstationListsWithAll();
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // For a group node the clicked group itself becomes RootWorkstationGroup; the
                // as-cast yields null if Value is not a WorkstationGroup.
                case TreeNodeType.WorkstationGroup:
                    RootWorkstationGroup = node.Value as WorkstationGroup;

                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;

                    menuItem3.Visible = true;
                    menuItem6.Visible = true;
                    menuItem7.Visible = true;
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    menuItem28.Visible = true;
                    menuItem14.Visible = true;
                    menuItem16.Visible = true;

                    // The lists are first reset with a null workstation and then rebuilt from the
                    // whole selection, so a multi-selection is reflected rather than just the
                    // clicked node.
                    SetWorkstationListsFromWorkstation(null);

                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        // Selected workstation nodes add their own Workstation; selected group
                        // nodes add RootWorkstationGroup, the clicked group, rather than their own
                        // Value; other node types are skipped.
                        if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.Workstation)
                        {
                            AddWorkstationToLists(((TreeNodeEx)treeView.SelectedNodes[i]).Value as Workstation);
                        }
                        else if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.WorkstationGroup)
                        {
                            AddWorkstationGroupToLists(RootWorkstationGroup);
                        }
                    }
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // For a single workstation the root group is found by walking up the tree instead
                // of using the node itself.
                case TreeNodeType.Workstation:
                    RootWorkstationGroup = null;
                    // The walk climbs while parents are WorkstationGroup nodes and stops at the
                    // first one that is not, leaving the outermost group in an unbroken chain.
                    // Example: root > G1 > G2 > workstation sets G2, then G1, then stops at the
                    // root, giving G1; a workstation directly under the root leaves null.
                    for (TreeNodeEx pnode = ( TreeNodeEx )node.Parent; pnode != null; pnode = ( TreeNodeEx )pnode.Parent)
                    {
	                    if(pnode.Type!=( int )TreeNodeType.WorkstationGroup)
							break;
						RootWorkstationGroup = pnode.Value as WorkstationGroup;
					}

                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;

                    menuItem3.Visible = true;
                    menuItem6.Visible = true;
                    menuItem7.Visible = true;
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    menuItem28.Visible = true;
                    menuItem14.Visible = true;
                    menuItem16.Visible = true;

                    // As in the group case, the lists are reset and then rebuilt from every
                    // selected workstation, so actions apply to the whole selection.
                    SetWorkstationListsFromWorkstation(null);

                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.Workstation)
                        {
                            AddWorkstationToLists(((TreeNodeEx)treeView.SelectedNodes[i]).Value as Workstation);
                        }
                        else if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.WorkstationGroup)
                        {
                            AddWorkstationGroupToLists(node.Value as WorkstationGroup);
                        }
                    }
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // Employee root mirrors the workstation root: no root group, and the lists are
                // filled with all employees.
                case TreeNodeType.EmployeeRoot:
                    RootEmployeeGroup = null;
                    // Hides every item of contextMenuWorkstationInGroup for the same reason as
                    // above before re-showing the employee items.
                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;

                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem19.Visible = true;

                    FillEmployeeListsWithAll();
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // The clicked employee group becomes RootEmployeeGroup and the lists come straight
                // from that group; the current multi-selection is not consulted here.
                case TreeNodeType.EmployeeGroup:
                    RootEmployeeGroup = node.Value as EmployeeGroup;

                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;

                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem17.Visible = true;

                    SetEmployeeListsFromGroup(RootEmployeeGroup);
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // The employee root group is found by the same upward walk as for workstations,
                // keeping the outermost unbroken EmployeeGroup ancestor.
                case TreeNodeType.Employee:
                    RootEmployeeGroup = null;
                    for (TreeNodeEx pnode = ( TreeNodeEx )node.Parent; pnode != null; pnode = ( TreeNodeEx )pnode.Parent)
                    {
	                    if(pnode.Type!=( int )TreeNodeType.EmployeeGroup)
							break;
						RootEmployeeGroup = pnode.Value as EmployeeGroup;
					}

                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;

                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem17.Visible = true;

                    // Lists are reset with null and then rebuilt from the selection.
                    SetEmployeeListsFromEmployee(null);

                    // Every selected node is passed with no Type check; a node whose Value is not
                    // an Employee reaches AddEmployeeToLists as null through the as-cast.
                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        AddEmployeeToLists(((TreeNodeEx)treeView.SelectedNodes[i]).Value as Employee);
                    }
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // Device nodes use a ToolStrip menu, so items are reached through Items and the
                // separators are switched individually along with the commands.
                case TreeNodeType.SnmpDeviceRoot:
                    for (int i = 0; i < contextMenuStripEmployeeDir.Items.Count; i++)
                        contextMenuStripEmployeeDir.Items[i].Visible = false;

                    toolStripMenuItem1.Visible = true; 
                    toolStripMenuItem2.Visible = true;
                    toolStripMenuItem30.Visible = true;
                    toolStripSeparator1.Visible = true;
                    toolStripSeparator17.Visible = true;
                    toolStripSeparator16.Visible = true;
                    toolStripMenuItem29.Visible = true;
                    toolStripSeparator18.Visible = true;
                    toolStripMenuItem31.Visible = true;

                    // All SNMP devices go into the lists, as with the other two roots.
                    FillSnmpDeviceListsWithAll();
					//define context menu
                    contextMenuStripEmployeeDir.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // The clicked device group becomes RootSnmpDeviceGroup and the lists are rebuilt
                // from the selection before the menu items are reset.
                case TreeNodeType.SnmpDeviceGroup:
                    RootSnmpDeviceGroup = node.Value as SnmpDeviceGroup;

                    SetSnmpDeviceListsFromDevice(null);
                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        // Selected device nodes add themselves; selected group nodes add
                        // RootSnmpDeviceGroup, the clicked group; other types are skipped.
                        if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDevice)
                        {
                            AddSnmpDeviceToLists(((TreeNodeEx)treeView.SelectedNodes[i]).Value as SnmpDevice);
                        }
                        else if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDeviceGroup)
                        {
                            AddSnmpDeviceGroupToLists(RootSnmpDeviceGroup);
                        }
                    }

                    for (int i = 0; i < contextMenuStripEmployeeDir.Items.Count; i++)
                        contextMenuStripEmployeeDir.Items[i].Visible = false;
                    // Group and device menus show the same set, which is the root set plus
                    // toolStripMenuItem5 and toolStripMenuItem4.
                    toolStripMenuItem1.Visible = true;
                    toolStripMenuItem2.Visible = true;
                    toolStripMenuItem5.Visible = true;
                    toolStripMenuItem30.Visible = true;
                    toolStripMenuItem4.Visible = true;
                    toolStripSeparator1.Visible = true;
                    toolStripSeparator17.Visible = true;
                    toolStripSeparator16.Visible = true;
                    toolStripMenuItem29.Visible = true;
                    toolStripSeparator18.Visible = true;
                    toolStripMenuItem31.Visible = true;
					//define context menu
                    contextMenuStripEmployeeDir.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // The device's root group comes from the same upward walk, stopping at the first
                // parent that is not an SnmpDeviceGroup.
                case TreeNodeType.SnmpDevice:
                    RootSnmpDeviceGroup = null;
                    for (TreeNodeEx pnode = (TreeNodeEx)node.Parent; pnode != null; pnode = (TreeNodeEx)pnode.Parent)
                    {
                        if (pnode.Type != (int)TreeNodeType.SnmpDeviceGroup)
                            break;
                        RootSnmpDeviceGroup = pnode.Value as SnmpDeviceGroup;
                    }

                    for (int i = 0; i < contextMenuStripEmployeeDir.Items.Count; i++)
                        contextMenuStripEmployeeDir.Items[i].Visible = false;
                    toolStripMenuItem1.Visible = true;
                    toolStripMenuItem2.Visible = true;
                    toolStripMenuItem5.Visible = true;
                    toolStripMenuItem30.Visible = true;
                    toolStripMenuItem4.Visible = true;
                    toolStripSeparator1.Visible = true;
                    toolStripSeparator17.Visible = true;
                    toolStripSeparator16.Visible = true;
                    toolStripMenuItem29.Visible = true;
                    toolStripSeparator18.Visible = true;
                    toolStripMenuItem31.Visible = true;

                    // Lists are reset and rebuilt from every selected device node.
                    SetSnmpDeviceListsFromDevice(null);

                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDevice)
                        {
                            AddSnmpDeviceToLists(((TreeNodeEx)treeView.SelectedNodes[i]).Value as SnmpDevice);
                        }
                        else if (((TreeNodeEx)treeView.SelectedNodes[i]).Type == (int)TreeNodeType.SnmpDeviceGroup)
                        {
                            AddSnmpDeviceGroupToLists(node.Value as SnmpDeviceGroup);
                        }
                    }
					//define context menu
                    contextMenuStripEmployeeDir.Show(this, this.PointToClient(treeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom - 2))));
                    break;
                // Domain computer nodes have no workstation group, so RootWorkstationGroup is
                // cleared.
                case TreeNodeType.ComputersDomain:
                    RootWorkstationGroup = null;

                    // A domain node with no children gets no menu at all.
                    if (node.Nodes.Count == 0) break;
                    // A lone child whose Text equals the value returned by 儻.凓.曓 for this argument
                    // also leaves the node without a menu.
                    if (node.Nodes.Count == 1 && node.Nodes[0].Text == 儻.凓.曓(""))
                    {
                        break;
                    }


                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;
                    // menuItem6 and menuItem7 appear only when the node's own Text differs from
                    // the value 儻.凓.曓 returns here.
                    if (node.Text != 儻.凓.曓(""))
                    {
                        menuItem6.Visible = true;
                        menuItem7.Visible = true;
                    }
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    // Lists are built from the tree node itself, and this menu and the later
                    // domain menus open at the mouse cursor rather than under the label.
                    SetWorkstationListsFromNode(node);
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // Domain OUs always get a menu, with a fuller set of items than the domain node.
                case TreeNodeType.ComputersDomainOU:
                    RootWorkstationGroup = null;

                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;
                    menuItem3.Visible = true;
                    menuItem6.Visible = true;
                    menuItem7.Visible = true;
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    menuItem28.Visible = true;
                    menuItem14.Visible = true;
                    SetWorkstationListsFromNode(node);
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // A single domain computer shows menuItem20 and menuItem21 in addition to the
                // common items.
                case TreeNodeType.ComputersDomainWorkstation:
                    RootWorkstationGroup = null;

                    for (int i = 0; i < contextMenu2.MenuItems.Count; i++)
                        contextMenu2.MenuItems[i].Visible = false;
                    menuItem8.Visible = true;
                    menuItem9.Visible = true;
                    menuItem40.Visible = true;
                    menuItem12.Visible = true;
                    menuItem27.Visible = true;
                    menuItem20.Visible = true;
                    menuItem21.Visible = true;

                    Workstation workstation1 = node.Value as Workstation;
                    // menuItem21 is enabled only for a Workstation with a negative ID; a null
                    // Value or an ID of 0 or more disables it. Example: ID -3 enables it, ID 5
                    // disables it.
                    if (workstation1 == null || workstation1.ID >= 0)
                    {
                        menuItem21.Enabled = false;
                    }
                    else
                    {
                        menuItem21.Enabled = true;
                    }

                    Workstation workstation = node.Value as Workstation;

                    // menuItem14 is added only when the workstation has a non-null ADName.
                    if (workstation != null && workstation.ADName != null)
                    {
                        menuItem12.Visible = true;
                        menuItem14.Visible = true;
                    }
                    

                    // Lists come from the workstation node through its own setter rather than the
                    // generic node setter.
                    SetWorkstationListsFromWorkstationNode(node);
					//define context menu
                    contextMenu2.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // Domain user nodes follow the domain computer rules: no menu when the node has no
                // children or only the single child matched by 儻.凓.曓.
                case TreeNodeType.UsersDomain:
                    RootEmployeeGroup = null;

                    if (node.Nodes.Count == 0) break;
                    if (node.Nodes.Count == 1 && node.Nodes[0].Text == 儻.凓.曓("")) break;


                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    SetEmployeeListsFromNode(node);
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // Domain user OUs always show their menu and fill lists from the node.
                case TreeNodeType.UsersDomainOU:
                    RootEmployeeGroup = null;

                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    menuItem10.Visible = true;
                    menuItem11.Visible = true;
                    menuItemResolveName.Visible = true;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    SetEmployeeListsFromNode(node);
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // A single domain user shows menuItem1 and menuItem2 along with the camera and
                // other items.
                case TreeNodeType.UsersDomainUser:
                    RootWorkstationGroup = null;

                    for (int i = 0; i < contextMenuWorkstationInGroup.MenuItems.Count; i++)
                        contextMenuWorkstationInGroup.MenuItems[i].Visible = false;
                    menuItemCamStart.Visible = true;
                    menuItemCamStop.Visible = true;
                    menuItem15.Visible = true;
                    menuItem18.Visible = true;
                    menuItem1.Visible = true;
                    menuItem2.Visible = true;

                    Employee employee = node.Value as Employee;
                    // menuItem2 follows the same rule as menuItem21: enabled only for an Employee
                    // with a negative ID, disabled for null or an ID of 0 or more.
                    if (employee == null || employee.ID >= 0)
                    {
                        menuItem2.Enabled = false;
                    }
                    else
                    {
                        menuItem2.Enabled = true;
                    }

                    SetEmployeeListsFromNode(node);
					//define context menu
                    contextMenuWorkstationInGroup.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // Report menus toggle Enabled instead of Visible, so every item stays in view; on
                // the folder node all are greyed except menuItemMSWord and menuItem37.
                case TreeNodeType.Reports:
                    for(int i = 0; i < contextMenuStorage.MenuItems.Count; i++)
                        contextMenuStorage.MenuItems[i].Enabled = false;
                    
                    menuItemMSWord.Enabled = true;
                    menuItem37.Enabled = true;

					//define context menu
                    contextMenuStorage.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // A single report enables every item; Enabled, too, persists between showings, so
                // each case sets all items first.
                case TreeNodeType.Report:
                    for(int i = 0; i < contextMenuStorage.MenuItems.Count; i++)
                        contextMenuStorage.MenuItems[i].Enabled = true;
 
                    contextMenuStorage.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // The find folder greys everything except menuItem22 and menuItem47.
                case TreeNodeType.Finds:
                    for(int i = 0; i < contextMenuSnmpDevice.MenuItems.Count; i++)
                        contextMenuSnmpDevice.MenuItems[i].Enabled = false;
                    
                    menuItem22.Enabled = true;
                    menuItem47.Enabled = true;
					//define context menu
                    contextMenuSnmpDevice.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
                // A single find enables every item of contextMenuSnmpDevice.
                case TreeNodeType.Find:
                    for(int i = 0; i < contextMenuSnmpDevice.MenuItems.Count; i++)
                        contextMenuSnmpDevice.MenuItems[i].Enabled = true;
					//define context menu
                    contextMenuSnmpDevice.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
                    break;
            }
		}

        /// <summary>
        /// Runs before a label edit begins and cancels it for node types that must keep their text.
        /// </summary>
        private void treeView_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
            TreeNodeEx node = ( TreeNodeEx )e.Node;
			// An edit without a node is cancelled outright.
			if( node == null ) 
			{
				e.CancelEdit = true;
				return;
			}

            // Cases that only break let the edit go ahead; setting CancelEdit keeps the label
            // unchanged.
            switch ((TreeNodeType)node.Type)
            {
                // Root nodes of each kind keep their fixed labels.
                case TreeNodeType.WorkstationRoot:
                    e.CancelEdit = true;
                    break;
                // Workstation, employee and SNMP device groups and items may be renamed.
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
                // A domain computer OU whose Text equals the value returned by 儻.凓.曓 is taken out
                // of the tree; this case does not set CancelEdit.
                case TreeNodeType.ComputersDomainOU:
                    if (node.Text == 儻.凓.曓(""))
                        node.Remove();
                    break;
                // Domain user OUs, reports and finds may be renamed.
                case TreeNodeType.UsersDomainOU:
                    break;
                case TreeNodeType.Report:
					break;
                case TreeNodeType.Find:
					break;
				// Any type not listed, such as the domain nodes, domain computers and users, and
				// the Reports and Finds folders, cannot be renamed.
				default:
					e.CancelEdit = true;
					break;
			}
		}
	}
}
