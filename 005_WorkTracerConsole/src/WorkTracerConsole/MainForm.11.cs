/*
 * Handles menu actions for two kinds of named templates, report templates and find templates.
 * These actions export a template's text to a file, import a file as a new template under a free
 * name, and add, delete or rename find templates, in either the tree view or the group list,
 * whichever has focus. The file also switches tree-node icons between online and offline states,
 * marshalling the change to the UI thread when needed. It imports Active Directory workstations
 * and SNMP devices into nested groups built from backslash-separated paths. Public entry points
 * queue job objects on the thread pool, while the synchronous Insert methods do the database work,
 * report progress and signal database updates.
 */
namespace WorkTracerConsole{
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.Threading;
using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.AD;
using WorkTracer.Data;
using WorkTracer.Windows;
using WorkTracer.Reporting;
using Torbetra.Windows.Forms;
using WorkTracer.Network;

using CyraTia.DataBase;

internal partial class MainForm:Form
{
	/// <summary>
	/// Takes the template name from the selected tree node when the tree has focus, otherwise from
	/// the list selection. If the tree is focused but nothing is selected, the name stays null and
	/// the IsEmpty check below ends the method.
	/// </summary>
	void TVReports_Click(object sender, EventArgs e)
	{
		string str_name=null;
		TreeNodeEx node;
		if(treeView.Focused){
			node=(TreeNodeEx)treeView.SelectedNode;
			if(node!=null){
				str_name=node.Text;
			}
		}
		else{
			// Only the selection's current Item is exported, so with several list items selected
			// just one file is written.
			if(listView_WorkstationGroups.Selection.ItemsCount==0) return;
			str_name=listView_WorkstationGroups.Selection.Item.Text;
		}
		
		if(FastString.IsEmpty(str_name)) return;

		SaveFileDialog save_file_dialog=new SaveFileDialog();
		save_file_dialog.Title=凃.掎(儻.凓.曓(""));
		save_file_dialog.Filter=凃.掎(儻.凓.曓(""))+儻.凓.曓("");
		save_file_dialog.FilterIndex=0;
		save_file_dialog.RestoreDirectory=true;
		save_file_dialog.FileName=str_name+儻.凓.曓("");
		
		if(save_file_dialog.ShowDialog() == DialogResult.OK 
			&& save_file_dialog.FileName!=null){
			// The template text is fetched only after the user accepts the dialog; a null result
			// means no template has this name, and no file is created.
			string str_report_setup=ReportTemplate.GetReportTemplate(str_name);
			if(str_report_setup==null) return;
			try{
				// StreamWriter opened on a path creates the file or overwrites an existing one.
				// Any I/O failure is shown by the catch and no success message is logged.
				StreamWriter sw=new StreamWriter(save_file_dialog.FileName);
				sw.Write(str_report_setup);
				sw.Close();
				MessagesStream.Message(凃.掎(儻.凓.曓(""))+儻.凓.曓("ᚗᙾ")+save_file_dialog.FileName);
			}
			catch(Exception ex){
				MessagesStream.ShowMessageError(this,ex.Message,凃.掎(儻.凓.曓("")));
			}
		}
	}

	void TVReportsImport_Click(object sender, EventArgs e)
	{
		OpenFileDialog open_file_dialog=new OpenFileDialog();
		open_file_dialog.Title=凃.掎(儻.凓.曓(""));
		open_file_dialog.Filter=凃.掎(儻.凓.曓(""))+儻.凓.曓("");
		// The dialog accepts a name that does not exist, so a missing file shows up as an
		// exception from StreamReader and is reported by the catch below.
		open_file_dialog.CheckFileExists=false;
		open_file_dialog.CheckPathExists=true;
		open_file_dialog.RestoreDirectory=true;

		if(open_file_dialog.ShowDialog(this)!= DialogResult.OK) return;
	
		string report_data_setup=null;
		try{
			StreamReader sr=new StreamReader(open_file_dialog.FileName);
			report_data_setup=sr.ReadToEnd();
			sr.Close();
			
			string item_name_base=Path.GetFileNameWithoutExtension(open_file_dialog.FileName);

			string item_name=item_name_base;
			int i=1;
			// Adds a numbered suffix, counting up from 1, until the name is unused. For example,
			// if the base name and the base name with counter 1 both exist, the loop ends on
			// counter 2. There is no upper bound here, unlike in TVFindAdd_Click.
			while(ReportTemplate.IsReportTemplateExist(item_name)){
				item_name=item_name_base+儻.凓.曓("ᙽᚆ")+i+儻.凓.曓("ᚆ");
				i++;
			}

			ReportTemplate.SetReportTemplate(item_name,report_data_setup);
		}
		catch(Exception ex){
			MessagesStream.ShowMessageError(this,ex.Message,凃.掎(儻.凓.曓("")));
		}

		// Runs even when the import failed, so the displayed list always reflects the stored
		// templates.
		RefreshReportTemplates();
	}

	void TVReportingShowReport_Click(object sender, EventArgs e)
	{
		// The sender must be a WorkTracer MenuItem whose caption is the report name; any other
		// sender makes this cast throw.
		string name=((WorkTracer.Windows.Forms.MenuItem)sender).Text;

		// Each click creates a new SearchForm and stores it in the searchForm field, replacing the
		// reference to any earlier one.
		searchForm =new Dialogs.SearchForm();
		searchForm.searchPage.冕=name;
		// The page receives a new ArrayList built from 戒's contents, not 戒 itself.
		searchForm.searchPage.冘=new ArrayList(戒.ToArray());
		searchForm.Show();
		// Called after Show so the form is already on screen when 斀 runs, with this form passed as
		// the sender.
		searchForm.searchPage.斀(this,EventArgs.Empty);
	}

	void TVFindAdd_Click(object sender, EventArgs e)
	{
		string def_company=儻.凓.曓("");

		string itemname_base=凃.掎(儻.凓.曓(""));
		string itemname=itemname_base+儻.凓.曓("");
		// Tries counters 1 to 256 and keeps the first name not yet used. For example, if counters
		// 1 and 2 exist, counter 3 is chosen. If all 256 are taken, the method returns without
		// adding anything.
		for(int i=1;;i++)
		{
			if(i>256) return;
			itemname=itemname_base+儻.凓.曓("ᙽᚆ")+i+儻.凓.曓("ᚆ");
			if(!FindTemplate.IsFindTemplateExist(itemname)) break;
		}

		FindTemplate.AddFindTemplate(itemname,def_company);
		
		// The tree path is used only when the tree is focused and the splitter is open wider than
		// 10 pixels; otherwise the new template is located and edited in the list.
		if(treeView.Focused && splitter1.SplitPosition>10){
			TreeNodeEx node1=treeNodeEx9;
			if(node1==null) return;
			TreeNodeEx node=null;
			// The node is added under treeNodeEx9 with type 25 and the SMS icon, then selected and
			// put into label edit so the user can rename it at once.
			node=node1.AddToNodes(itemname);
			node.Type=25;
			node.ImageIndex=imageIndex_Sms;
			node.SelectedImageIndex=imageIndex_Sms;
			treeView.SelectedNode=node;
			node.EnsureVisible();
			node.BeginEdit();
		}
		else{
			listView_WorkstationGroups.Focus();
			// Reloads the list so the new template appears, then finds the item by its text and
			// starts editing its first column.
			ReRefreshTree();
			for(int i=0;i<listView_WorkstationGroups.Items.Count;i++){
				if(listView_WorkstationGroups.Items[i].Text==itemname){
					listView_WorkstationGroups.Selection.ColumnIndex=0;
					listView_WorkstationGroups.Selection.ItemIndex=i;
					listView_WorkstationGroups.BeginItemEdit(listView_WorkstationGroups.Items[i],i,0);
				}
			}
		}

		RefreshFindTemplates();
	}

	void TVFindDelete_Click(object sender, EventArgs e)
	{
		TreeNodeEx node=(TreeNodeEx)treeView.SelectedNode;

		if(treeView.Focused){
			bool cancel=false;
			// With the tree focused, deletion, including any confirmation, is left to
			// OnNodesDelete for all selected nodes.
			treeView.OnNodesDelete(treeView.SelectedNodes,out cancel);
		}
		else{
			if(listView_WorkstationGroups.Selection.ItemsCount==0) return;
			// The list path asks for yes/no confirmation and deletes nothing unless the answer is
			// Yes.
			if(DlgYesNo.ShowModal(this,凃.Translate(儻.凓.曓(""))+儻.凓.曓("᚜"),凃.Translate(儻.凓.曓("")))!=DialogResult.Yes) return;

			// Treats the selection as a contiguous block starting at ItemIndex and walks it from
			// the end. For example, ItemIndex 4 with ItemsCount 3 deletes the templates named by
			// items 6, 5 and 4.
			for(int i=listView_WorkstationGroups.Selection.ItemsCount-1;i>=0;i--){
				FindTemplate.DeleteFindTemplate(listView_WorkstationGroups.Items[listView_WorkstationGroups.Selection.ItemIndex+i].Text);
			}
			// Clears the selection because the items it pointed at no longer match stored
			// templates.
			listView_WorkstationGroups.Selection.ItemIndex=-1;
			listView_WorkstationGroups.Selection.ItemsCount=0;
		}

		ReRefreshTree();
	}

	void TVFindRename_Click(object sender, EventArgs e)
	{
		TreeNodeEx node=(TreeNodeEx)treeView.SelectedNode;
		
		if(treeView.Focused){
			// Tree renames need a selected node with non-empty text; list renames need exactly one
			// selected item.
			if(node==null || node.Text==null || node.Text.Length==0) return;
			node.BeginEdit();
		}
		else{
			if(listView_WorkstationGroups.Selection.ItemsCount!=1) return;
			listView_WorkstationGroups.BeginItemEdit(listView_WorkstationGroups.Selection.ItemIndex,listView_WorkstationGroups.Selection.ColumnIndex);
		}
		
		// Runs right after editing starts, before the user has finished typing the new name.
		RefreshFindTemplates();
	}

	void TVFindExport_Click(object sender, EventArgs e)
	{
		string str_name=null;
		TreeNodeEx node;
		if(treeView.Focused){
			node=(TreeNodeEx)treeView.SelectedNode;
			if(node!=null){
				str_name=node.Text;
			}
		}
		else{
			if(listView_WorkstationGroups.Selection.ItemsCount==0) return;
			str_name=listView_WorkstationGroups.Selection.Item.Text;
		}
		
		// Works like TVReports_Click, but reads from the find-template store.
		if(FastString.IsEmpty(str_name)) return;

		SaveFileDialog save_file_dialog=new SaveFileDialog();
		save_file_dialog.Title=凃.掎(儻.凓.曓(""));
		save_file_dialog.Filter=凃.掎(儻.凓.曓(""))+儻.凓.曓("");
		save_file_dialog.FilterIndex=0;
		save_file_dialog.RestoreDirectory=true;
		save_file_dialog.FileName=str_name+儻.凓.曓("");
		
		if(save_file_dialog.ShowDialog() == DialogResult.OK 
			&& save_file_dialog.FileName!=null){
			string str_report_setup=FindTemplate.GetFindTemplate(str_name);
			if(str_report_setup==null) return;
			try{
				StreamWriter sw=new StreamWriter(save_file_dialog.FileName);
				sw.Write(str_report_setup);
				sw.Close();
				MessagesStream.Message(凃.掎(儻.凓.曓(""))+儻.凓.曓("ᚗᙾ")+save_file_dialog.FileName);
			}
			catch(Exception ex){
				MessagesStream.ShowMessageError(this,ex.Message,凃.掎(儻.凓.曓("")));
			}
		}
	}

	void TVFindImport_Click(object sender, EventArgs e)
	{
		OpenFileDialog open_file_dialog=new OpenFileDialog();
		open_file_dialog.Title=凃.掎(儻.凓.曓(""));
		open_file_dialog.Filter=凃.掎(儻.凓.曓(""))+儻.凓.曓("");
		open_file_dialog.CheckFileExists=false;
		open_file_dialog.CheckPathExists=true;
		open_file_dialog.RestoreDirectory=true;

		if(open_file_dialog.ShowDialog(this)!= DialogResult.OK) return;
	
		string report_data_setup=null;
		try{
			StreamReader sr=new StreamReader(open_file_dialog.FileName);
			report_data_setup=sr.ReadToEnd();
			sr.Close();
			
			string item_name_base=Path.GetFileNameWithoutExtension(open_file_dialog.FileName);

			string item_name=item_name_base;
			int i=1;
			// Same free-name search as the report import, checked against find templates.
			while(FindTemplate.IsFindTemplateExist(item_name)){
				item_name=item_name_base+儻.凓.曓("ᙽᚆ")+i+儻.凓.曓("ᚆ");
				i++;
			}

			FindTemplate.SetFindTemplate(item_name,report_data_setup);
		}
		catch(Exception ex){
			MessagesStream.ShowMessageError(this,ex.Message,凃.掎(儻.凓.曓("")));
		}

		RefreshFindTemplates();
	}

	/// <summary>
	/// Reads and writes the 戙 field directly, with no other effect.
	/// </summary>
	public bool  兯
	{
		get
		{
			return 戙;
		}
		set
		{
			戙=value;
		}
	}
	/// <summary>
	/// The result is true for any workstation; 兯 is read but cannot change it.
	/// </summary>
	public bool  拧(Workstation workstation)
	{
		return 兯 || true;
	}
	public bool  拨(string str_filter)
	{
		return true;
	}

	public string  择()
	{
		return "";
	}

	/// <summary>
	/// Reads and writes the move field directly, with no other effect.
	/// </summary>
	public bool  兰
	{
		get
		{
			return move;
		}
		set
		{
			move=value;
		}
	}
	/// <summary>
	/// The result is true for any employee; 兰 is read but cannot change it.
	/// </summary>
	public bool  括(Employee workstation)
	{
		return 兰 || true;
	}
	public bool  拮(string str_filter)
	{
		return true;
	}

	public string  拯()
	{
		return "";
	}

	private void SetTXOnlineStateImagesAsync(string host_name,TreeNodeEx node)
	{
		// Packs the host name, node and owning form into a HostCheckJob and queues its Run on the
		// thread pool, so the caller returns at once. UnsafeQueueUserWorkItem does not carry the
		// caller's execution context to the worker.
		HostCheckJob atxi=new HostCheckJob();
	
		atxi.host_name=host_name;
		atxi.node=node;
		atxi.Owner=this;

		ThreadPool.UnsafeQueueUserWorkItem( new WaitCallback( atxi.Run ), null );//Asynch
	}

	private bool SetTXOnlineStateImages(string host_name,TreeNodeEx node)
	{
		// Blocks until the host check finishes, so this overload belongs on a worker thread. It
		// returns the check result after updating the icons.
		bool lan_ip_alive=BaseNetwork.IsHostOnline(host_name);
		SetTXOnlineStateImages(node,lan_ip_alive);
		return lan_ip_alive;
	}

	public void SetTXOnlineStateImages(TreeNodeEx node,bool is_online)
	{
		VoidDelegate vd=null;
		NodeStatusJob atxosi=new NodeStatusJob();
		atxosi.node=node;
		atxosi.is_online=is_online;
		atxosi.Owner=this;

		// From a non-UI thread, Invoke blocks until the job's Run has executed on the UI thread,
		// then returns. The icon code below therefore runs only when called on the UI thread.
		if(this.InvokeRequired)
		{
			if(vd==null) vd=new VoidDelegate( atxosi.Run );
			this.Invoke( vd );
			return;
		} 

		// Offline: Device and Delete become Synch, CamIn and Ws become CamOut, and Dsc becomes
		// Hotlink. No target icon is tested again later in the same branch, so at most one change
		// happens, and other icons are left alone.
		if(!atxosi.is_online){
			if(atxosi.node.ImageIndex==imageIndex_Device|| 
				atxosi.node.ImageIndex==imageIndex_Delete){
				atxosi.node.ImageIndex=imageIndex_Synch;
				atxosi.node.SelectedImageIndex=imageIndex_Synch;
			}
			if(atxosi.node.ImageIndex==imageIndex_CamIn||
				atxosi.node.ImageIndex==imageIndex_Ws){
				atxosi.node.ImageIndex=imageIndex_CamOut;
				atxosi.node.SelectedImageIndex=imageIndex_CamOut;
			}
			if(atxosi.node.ImageIndex==imageIndex_Dsc)
			{
				atxosi.node.ImageIndex=imageIndex_Hotlink;
				atxosi.node.SelectedImageIndex=imageIndex_Hotlink;
			}

			return;
		}

		// Online reverses the mapping: Synch goes to Device, CamOut to CamIn and Hotlink to Dsc. A
		// node that showed Ws therefore returns as CamIn after going offline and back online.
		if(atxosi.node.ImageIndex==imageIndex_Synch){
			atxosi.node.ImageIndex=imageIndex_Device;
			atxosi.node.SelectedImageIndex=imageIndex_Device;
		}
		if(atxosi.node.ImageIndex==imageIndex_CamOut){
			atxosi.node.ImageIndex=imageIndex_CamIn;
			atxosi.node.SelectedImageIndex=imageIndex_CamIn;
		}
		if(atxosi.node.ImageIndex==imageIndex_Hotlink)
		{
			atxosi.node.ImageIndex=imageIndex_Dsc;
			atxosi.node.SelectedImageIndex=imageIndex_Dsc;
		}
	}
	
	private bool TVSearchADWorkstations(string group_name)
	{
		ADComputersImport cmpt=new ADComputersImport();
		if(cmpt.ShowDialog()!=DialogResult.OK)
		{
			return false;
		}
		// Repaints the form after the dialog closes. A true result means the import was queued,
		// not that it has finished.
		Refresh();

		ADComputersImport.Workstation[] work_stations=cmpt.GetSelectedWorkstations();

		if(work_stations==null) return false;

		InsertADOrganizationsWrkstations(work_stations,group_name);

		return true;
	}
	private void ImportADWorkstations(ADComputersImport.Workstation[] ws_list,string group_name)
	{
		InsertADOrganizationsWrkstations(ws_list,group_name);
	}
	private void InsertADOrganizationsWrkstations(ADComputersImport.Workstation[] ws_list,string group_name)
	{
		WorkstationImportJob ta=new WorkstationImportJob();
		ta.ws_list=ws_list;
		ta.group_name=group_name;
		ta.Owner=this;
		// Queues a WorkstationImportJob carrying the list, group and owner, then returns before
		// any workstation is stored.
		ThreadPool.UnsafeQueueUserWorkItem( new WaitCallback( ta.Run ), null );
	}
	private void InsertADOrganizationsWrkstationsNoAsynch(ADComputersImport.Workstation[] ws_list,string group_name)
	{
		if(ws_list==null) return;

		bool new_progress=false;
		float progress=0f;
		// If the progress bar is already visible, another operation owns it, so this run neither
		// starts, updates nor resets it.
		if(!progressBar1.Visible){
			new_progress=true;
		}
		if(new_progress){
			_AddProgress(0f);
		}

		MessagesStream.Message(儻.凓.曓(""));
		
		try{
			for(int i=0;i<ws_list.Length;i++){

				// Entries without a DNS name are skipped, since it is one of the duplicate keys
				// checked below.
				if(ws_list[i]==null || ws_list[i].DnsName==null || ws_list[i].DnsName.Length==0) continue;
		
				// Each workstation has its own try, so a failure is logged and the loop moves on
				// to the next entry.
				try{
					Query query=new Query(Workstation.TypeObject);
					// Counts stored workstations on every pass and stops the whole import once the
					// total reaches 凅.冂.
					if(query.QueryRowsCount()>=凅.冂){
						MessagesStream.ShowMessageError(this,凃.掎(儻.凓.曓(""))+儻.凓.曓("ᙽᚋᙿ")+凅.冂,凃.掎(儻.凓.曓("")));
						break;
					}

					string path_name=group_name;
					

					// With no group given, the AD path, after a substring is removed, becomes the
					// group path, or a translated default when it is empty. With a group given,
					// the AD path is nested under it only when more than one workstation is
					// imported.
					if(path_name==null)
					{
						if(ws_list[i].Path!=null) ws_list[i].Path=ws_list[i].Path.Replace(儻.凓.曓("ᙿᚺ"),"");
						if(!FastString.IsEmpty(ws_list[i].Path)){						
							path_name=ws_list[i].Path;
						}
						else
						{
							path_name=凃.Translate(儻.凓.曓(""));
						}
					}
					else
					{						
						if(ws_list[i].Path!=null) ws_list[i].Path=ws_list[i].Path.Replace(儻.凓.曓("ᙿᚺ"),"");
						if(ws_list.Length>1 && !FastString.IsEmpty(ws_list[i].Path)){
							path_name+=儻.凓.曓("ᚹ")+ws_list[i].Path;
						}

					}
					if(string.IsNullOrEmpty(path_name)) path_name=凃.Translate(儻.凓.曓(""));
					
					WorkstationGroup wsg=RootWorkstationGroup;

					// Walks the path one segment at a time from the root group, fetching each name
					// under the current parent or creating it. For example, "A\B" with root ID 7
					// finds or creates A under 7, then B under A's ID, leaving wsg at B. Empty
					// segments from doubled or trailing backslashes are skipped.
					string[] name_list=path_name.Split('\\');
					int parent=0;

					if(RootWorkstationGroup!=null) parent=RootWorkstationGroup.ID;

					// When a root exists and the path is the translated default, the walk is
					// skipped and the workstation goes straight into RootWorkstationGroup.
					if(parent==0 || path_name!=凃.Translate(儻.凓.曓("")))
					foreach(string item in name_list)
					{
						if(string.IsNullOrEmpty(item))
							continue;

						wsg=WorkstationGroup.FetchByName(item,parent);
						if(wsg==null)
						{
							wsg=WorkstationGroup.CreateInstance();
							wsg.Name=item;
							wsg.Parent=parent;
							wsg.Save();
						}
						parent=wsg.ID;
					}

					{
						Query WstQuery=new Query(Workstation.TypeObject);

						// A workstation counts as a duplicate if either its DNS name or its
						// display name is already stored; duplicates are reported and skipped.
						WstQuery.Condition=CriteriaCollection.OR;
						WstQuery.Condition.Add(Criteria.Operator(Workstation.aDnsName, CriterionOperator.Equal,new ParameterValue(ws_list[i].DnsName)));
						WstQuery.Condition.Add(Criteria.Operator(Workstation.aDisplayName, CriterionOperator.Equal,new ParameterValue(ws_list[i].Name)));

						if(WstQuery.QueryRowsCount()>0)				
						{
							MessagesStream.Message(ws_list[i].DnsName+儻.凓.曓("ᙽᚋᙿ")+凃.掎(儻.凓.曓("")),凃.掎(儻.凓.曓("")));

							continue;
						}


						Workstation inst=Workstation.CreateInstance();
						inst.DisplayName=ws_list[i].Name;
						inst.DnsName=ws_list[i].DnsName;
						inst.Description=ws_list[i].Description;
						inst.OS=ws_list[i].OS;
						inst.OS_Version=ws_list[i].OS_Version;
						inst.IP=ws_list[i].IP;
						
						
						// The type defaults to Workstation and changes according to substrings in
						// the lowercased OS text; the DC test runs first, so it wins over Server.
						// With no OS text, the type keeps whatever CreateInstance set.
						if(inst.OS!=null)
						{
							inst.WorkstationType=WorkstationTypeEnum.Workstation;
							if(inst.OS.ToLower().IndexOf(儻.凓.曓(""))>=0) 
								inst.WorkstationType=WorkstationTypeEnum.DC;
							else
							if(inst.OS.ToLower().IndexOf(儻.凓.曓("ᛀᛃ"))>=0)
								inst.WorkstationType=WorkstationTypeEnum.Server;
						}

						inst.Guid=ws_list[i].Guid;
						inst.UsingDynamicIP=true;
						inst.OwnerPrincipalName=ws_list[i].ManagedBy;

		
						// The workstation is saved through its group when one was resolved,
						// otherwise on its own.
						if(wsg!=null){
							wsg.Workstations.Add(inst);
							wsg.Save();
						}
						else{
							inst.Save();
						}

						MessagesStream.Message(inst.DisplayName,凃.掎(儻.凓.曓("")));
						// Progress is the index over the count, taken after the save, so four
						// items report 0, 0.25, 0.5 and 0.75. The finally block then resets the
						// bar with -1.
						progress=(float)(i)/(float)(ws_list.Length);
						if(new_progress){
							_AddProgress(progress);
						}
						// Signals a database update after every stored workstation, and once more
						// in the finally block.
						WorkTracerDataBaseTools.OnDBUpdated();
					}

				}
				catch(Exception ex){
					MessagesStream.MessageError(ex.Message,儻.凓.曓(""));
				}
			}
		}
		catch(Exception ex){
			MessagesStream.MessageError(ex.Message,儻.凓.曓(""));
		}
		finally{
			if(new_progress){
				_AddProgress(-1f);
			}

			// Sleeps the calling thread for 200 ms before the final update notification.
			System.Threading.Thread.Sleep(200);
			WorkTracerDataBaseTools.OnDBUpdated();
		}

	}

	private void ImportSnmpDevices(List<ISnmpDevice> dev_list,string group_name)
	{
		TVSearchSnmpDevices(dev_list,group_name);
	}
	private void TVSearchSnmpDevices(List<ISnmpDevice> dev_list,string group_name)
	{
		DeviceImportJob ta=new DeviceImportJob();
		ta.dev_list=dev_list;
		ta.group_name=group_name;
		ta.Owner=this;
		// Queues a DeviceImportJob the same way the workstation import does.
		ThreadPool.UnsafeQueueUserWorkItem( new WaitCallback( ta.Run ), null );
	}
	private void InsertSnmpDevices(List<ISnmpDevice> dev_list,string group_name)
	{
		if(dev_list==null) return;

		bool new_progress=false;
		float progress=0f;
		if(!progressBar1.Visible){
			new_progress=true;
		}
		if(new_progress){
			_AddProgress(0f);
		}
		
		try{
			for(int i=0;i<dev_list.Count;i++){

				// Devices need both an IP address and a display name; others are skipped.
				if(dev_list[i]==null || string.IsNullOrEmpty(dev_list[i].IP) || string.IsNullOrEmpty(dev_list[i].DisplayName)) continue;
		
				try{
					Query query=new Query(SnmpDevice.TypeObject);
					if(query.QueryRowsCount()>=凅.冂){
						MessagesStream.ShowMessageError(this,凃.掎(儻.凓.曓(""))+儻.凓.曓("ᙽᚋᙿ")+凅.冂,凃.掎(儻.凓.曓("")));
						break;
					}

					// An empty group name falls back to a translated default, and the walk starts
					// at parent 0 because no root device group is used.
					string path_name=group_name;
					if(string.IsNullOrEmpty(path_name))
					{
						path_name=凃.Translate(儻.凓.曓(""));							
					}

					SnmpDeviceGroup wsg=null;

					string[] name_list=path_name.Split('\\');
					int parent=0;

					foreach(string item in name_list)
					{
						if(string.IsNullOrEmpty(item))
							continue;

						wsg=SnmpDeviceGroup.FetchByName(item,parent);
						if(wsg==null)
						{
							wsg=SnmpDeviceGroup.CreateInstance();
							wsg.Name=item;
							wsg.Parent=parent;
							wsg.Save();
						}
						parent=wsg.ID;
					}

					{
						Query WstQuery=new Query(SnmpDevice.TypeObject);

						WstQuery.Condition=CriteriaCollection.OR;
						// Duplicates are detected by IP address alone, though the message reports
						// the DNS name.
						WstQuery.Condition.Add(Criteria.Operator(SnmpDevice.aIP, CriterionOperator.Equal,new ParameterValue(dev_list[i].IP)));

						if(WstQuery.QueryRowsCount()>0)				
						{
							MessagesStream.Message(dev_list[i].DnsName+儻.凓.曓("ᙽᚋᙿ")+凃.掎(儻.凓.曓("")),凃.掎(儻.凓.曓("")));

							continue;
						}


						if(wsg!=null){
							// The incoming object itself is stored, so it must be an SnmpDevice.
							// Any other ISnmpDevice fails this cast, and the per-item catch logs
							// the error.
							wsg.SnmpDevices.Add((SnmpDevice)dev_list[i]);
							wsg.Save();
						}
						else{
							((SnmpDevice)dev_list[i]).Save();
						}

						MessagesStream.Message(dev_list[i].DisplayName,凃.掎(儻.凓.曓("")));
						// Same progress formula as the workstation import. Here the database
						// update is signalled only once, in the finally block.
						progress=(float)(i)/(float)(dev_list.Count);
						if(new_progress){
							_AddProgress(progress);
						}
					}

				}
				catch(Exception ex){
					MessagesStream.MessageError(ex.Message,儻.凓.曓(""));
				}
			}
		}
		catch(Exception ex){
			MessagesStream.MessageError(ex.Message,儻.凓.曓(""));
		}
		finally{
			if(new_progress){
				_AddProgress(-1f);
			}

			System.Threading.Thread.Sleep(200);
			WorkTracerDataBaseTools.OnDBUpdated();
		}

	}
}
}
