/*
 * Shows a modal dialog where the user picks computers from a domain or from the local network,
 * collecting them as text in the bottom text box. On construction the domain list is fetched on a
 * thread-pool thread through a delegate BeginInvoke, and the result is posted back to the UI
 * thread to fill the combo box. Choosing a domain either lists the workstations reported for the
 * local machine or walks the LDAP directory recursively, building the tree and caching one
 * Workstation record per computer, keyed by its DNS name. Double-clicks, the Explore button and
 * the context menu append entries to the text, and OK saves that text for GetSelectedWorkstations
 * to split and match against the cache.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using WorkTracer.Network;

namespace WorkTracer.Windows.Forms.AD
{
	/// <summary>
	/// Callers construct the form, show it as a dialog, and after OK read the chosen computers
	/// through GetSelectedWorkstations; Cancel sets the saved text to null, so that call then
	/// returns null.
	/// </summary>
	public class ADComputersImport : System.Windows.Forms.Form
	{
		#region GetDomainList
		
		/// <summary>
		/// When true, the next background load asks for a fresh domain list instead of the cached
		/// one. The refresh button sets it and each load resets it, so a click bypasses the cache
		/// for one load only.
		/// </summary>
		private bool UpdateDomainsCache = false;

		/// <summary>
		/// Both delegates take no arguments. The first runs the domain load asynchronously, and the
		/// second is queued to the UI thread with Control.BeginInvoke.
		/// </summary>
		private delegate void DelegateUpdateDomainsList();
		private delegate void DelegateAppliSynchro();

		/// <summary>
		/// Maps a computer's dNSHostName, or its entry name when that attribute is empty, to the
		/// Workstation built from its directory attributes. AddDirectoryEntries fills it and
		/// GetSelectedWorkstations reads it.
		/// </summary>
		private Hashtable workstationsHash = new Hashtable();
		/// <summary>
		/// Maps computer tree nodes to their dNSHostName so AddWorkstationNode can append the full
		/// host name instead of building one from the node text.
		/// </summary>
		private Hashtable dnsNamesHash = new Hashtable();

		/// <summary>
		/// Written on the worker thread and read on the UI thread in WorkerInvokeFinished; the read
		/// happens only after the BeginInvoke that follows the write.
		/// </summary>
		private string[] DomainNames;

		/// <summary>
		/// Both delegates are created on first use and reused by every later load.
		/// </summary>
		private DelegateUpdateDomainsList updateDomainsListDelegate;
		private DelegateAppliSynchro workerInvokeFinishedDelegate;

        /// <summary>
        /// Returns at once and runs AsynchUpdateDomainsList on a thread-pool thread. There is no
        /// callback or EndInvoke, so the result reaches the form only through NotifyUpdateFinished.
        /// </summary>
        private void StartUpdateDomainsList()
        {
			if(updateDomainsListDelegate==null)
			{
				updateDomainsListDelegate	= new DelegateUpdateDomainsList(AsynchUpdateDomainsList);
			}

			updateDomainsListDelegate.BeginInvoke(null,null);
		}

        /// <summary>
        /// Runs off the UI thread, so it fills only DomainNames and leaves all control updates to
        /// WorkerInvokeFinished.
        /// </summary>
        private void AsynchUpdateDomainsList()
        {
			string err;
			if(UpdateDomainsCache)
			{
				BaseNetwork.GetDomainList(out DomainNames, out err);
			}else{
				BaseNetwork.GetDomainListCached(out DomainNames, out err);
			}
			
			// Cleared after the load, so later loads return to the cached list until the refresh
			// button is pressed again.
			UpdateDomainsCache = false;

			NotifyUpdateFinished();
        }

        /// <summary>
        /// Called on the worker thread. The constructor starts the load before the form has a
        /// window, and BeginInvoke needs a created handle, so this first waits for the window to
        /// exist.
        /// </summary>
        private void NotifyUpdateFinished()
        {
			// Checks every 100 ms until the window has been created.
			while(!this.Created)
			{
				System.Threading.Thread.Sleep(100);
			}

			if(workerInvokeFinishedDelegate==null)
			{
				workerInvokeFinishedDelegate	= new DelegateAppliSynchro(WorkerInvokeFinished);
			}

			// Any failure while posting, such as the form closing between the checks, is swallowed
			// so the worker thread simply ends.
			try
			{
				// Queues WorkerInvokeFinished on the UI thread without waiting for it to run.
				if(this.Created && Win32.IsWindow(this.Handle)) this.BeginInvoke(workerInvokeFinishedDelegate);
			}catch
			{
			}
        }

        /// <summary>
        /// Runs on the UI thread. It replaces the placeholder item with the loaded names and adds
        /// the local-machine entry at the end when no name matches it after upper-casing. With a
        /// null list, only that entry is shown; for {"CORP", "Sales"}, the items are CORP, Sales
        /// and then the local-machine entry.
        /// </summary>
        private void WorkerInvokeFinished()
        {
			this.comboBoxDomains.Enabled = true;
			this.comboBoxDomains.Items.Clear();

			bool found = false;

			if(DomainNames!=null)
			{
				foreach(string s in DomainNames)
				{
					if(s.ToUpper() == RenneVan.NetSupportMethods.LocalMachine) found = true;
					this.comboBoxDomains.Items.Add(s);
				}
			}

			if(!found) this.comboBoxDomains.Items.Add(RenneVan.NetSupportMethods.LocalMachine);
        }

		#endregion

		#region GetWorkstationList

		/// <summary>
		/// Holds the directory attributes of one computer. A field stays null when the attribute is
		/// missing or its first value is empty.
		/// </summary>
		public class Workstation
		{
			/// <summary>
			/// Joins the non-null fields as Label=value pairs, each followed by the marker. For
			/// example, Name "pc1" and OS "Windows" give
			/// "Name=pc1&lt;!!!&gt;OS=Windows&lt;!!!&gt;".
			/// </summary>
			public override string ToString()
			{
				string result = "";
				if(Name!=null) result += "Name="+Name+"<!!!>";
				if(DnsName!=null) result += "DNS Name="+DnsName+"<!!!>";
				if(Description!=null) result += "Description="+Description+"<!!!>";
				if(OS!=null) result += "OS="+OS+"<!!!>";
				if(OS_Version!=null) result += "OS Version=" + OS_Version+"<!!!>";
				if(Guid!=null) result += "Guid="+Guid+"<!!!>";
				if(Path!=null) result += "Path="+Path+"<!!!>";
				if(ManagedBy!=null) result += "Managed By="+ManagedBy+"<!!!>";
				return result;
			}

			public string Name;
			public string DnsName;
			public string Description;
			public string OS;
			public string OS_Version;
			public string Guid;
			public string Path;
			public string ManagedBy;
			public string IP;
		}
		
		/// <summary>
		/// Turns the text saved by OK into Workstation objects. Every recognised separator becomes
		/// a semicolon, runs of semicolons collapse and one trailing semicolon is dropped. Each
		/// piece is then looked up in workstationsHash, and an unknown piece gets a new Workstation
		/// whose Name and DnsName are the piece. For example,
		/// "pc1.corp.local&lt;!!!&gt;PC2&lt;&gt;" becomes "pc1.corp.local;PC2;", then the two rows
		/// "pc1.corp.local" and "PC2".
		/// </summary>
		public Workstation[] GetSelectedWorkstations()
		{
			Workstation[] result = null;

			// Null means Cancel was pressed or OK was never pressed; an empty string means OK
			// saved no text.
			if(AutoCheckWorkstations==null || AutoCheckWorkstations.Length==0) return null;

			// The order matters: removing "!!!" first turns the directory terminator "<!!!>" into
			// "<>", which the last replacement turns into a separator, so both entry forms end the
			// same way.
			string result2 = AutoCheckWorkstations.Replace("!!!",  "");
			result2 = result2.Replace("&kB", ";");
			result2 = result2.Replace("&n",  ";");
			result2 = result2.Replace("&a",  ";");
			result2 = result2.Replace(",",  ";");
			result2 = result2.Replace("<>",  ";");

			// Collapses runs such as ";;;" into one separator.
			while(result2.IndexOf(";;")>=0)
			{
				result2 = result2.Replace(";;", ";");
			}

			// After collapsing, at most one trailing separator remains, so a single Substring
			// removes it.
			if(result2.LastIndexOf(";")==result2.Length-1) result2 = result2.Substring(0,result2.Length-1);

			string[] rows = result2.Split(new char[]{';'});
			
			if(rows==null || rows.Length==0) return null;

			result = new Workstation[rows.Length];
			
            for(int wi=0; wi<rows.Length; wi++)
			{
				if(workstationsHash.Contains(rows[wi]))
				{
					// The cached object itself is returned, so the Name rewrite below also changes
					// the entry kept in workstationsHash.
					result[wi] = workstationsHash[rows[wi]] as Workstation;
				}else{
					result[wi] = new Workstation();
					result[wi].Name = rows[wi];
					result[wi].DnsName = rows[wi];
				}
				
				// A slash in the name swaps the two parts around "@"; for example, "Sales/PC7"
				// becomes "PC7@Sales", with the text after the first slash placed first.
				int pos = result[wi].Name.IndexOf("/");
				
				if(pos>=0)
				{
					result[wi].Name = result[wi].Name.Substring(pos+1)+"@"+result[wi].Name.Substring(0, pos);
				}
			}

			return result;

		}

		/// <summary>
		/// Adds candidate to the tree under parent and returns the number of computer objects found
		/// beneath it. A computer becomes a leaf node with image 2, or image 3 when its OS mentions
		/// a server, and gets a cached Workstation. Any other object becomes a container node with
		/// image 1, except at depth 0, where its children attach directly to parent. Containers
		/// with no computers below them are removed again, so only branches that lead to computers
		/// remain.
		/// </summary>
		private int AddDirectoryEntries(int dl, System.DirectoryServices.DirectoryEntry candidate, TreeNode parent)
		{
			Workstation ws;
			if(candidate.SchemaClassName.ToLower() == "computer")// Заполняем имя компьютера
			{
				TreeNode child = parent.Nodes.Add(Shorted_L2(candidate.Name));
				if(child!=null)
				{
					child.ImageIndex = 2;
					child.SelectedImageIndex = 2;
					// Starts as the entry name and is replaced by the first non-empty dNSHostName;
					// the final value is the cache key and the DnsName.
					string computerFQDN = candidate.Name;
					if(candidate.Properties["dNSHostName"]!=null)
					{
						// Each attribute loop in this method reads only the first value and then
						// breaks; an empty first value leaves the default in place.
						foreach(object o in candidate.Properties["dNSHostName"])
						{
							// Removing before Add stops Hashtable.Add from throwing when the same
							// node is seen again.
							if(dnsNamesHash.Contains(child)) dnsNamesHash.Remove(child);
							if(o.ToString().Length==0) break;
							dnsNamesHash.Add(child, o.ToString());
							computerFQDN = o.ToString();
							break;
						}
					}

					// A second computer with the same key replaces the earlier record instead of
					// throwing on the duplicate key.
					if(workstationsHash.Contains(computerFQDN)) workstationsHash.Remove(computerFQDN);
					ws = new Workstation();
					workstationsHash.Add(computerFQDN, ws);

					ws.DnsName = computerFQDN;
					ws.Name = Shorted_L2(candidate.Name);

					// Builds a slash path from the distinguished name with the outermost container
					// first. Each OU= part is prepended, CN= parts count only after the first
					// component, and DC= parts are skipped. For example,
					// "CN=PC1,OU=Desk,OU=Sales,DC=corp,DC=local" gives the path "Sales/Desk".
					if(candidate.Properties["distinguishedName"]!=null)
					{
						foreach(object o in candidate.Properties["distinguishedName"])
						{
							if(o.ToString().Length==0) break;
							string tmp = null;
							string[] trees = o.ToString().Split(',');
							int i = 0;
							foreach(string s in trees)
							{
								if(s!=null && s.Length>0)
								{
									if(s.Substring(0,3).ToUpper()=="OU=" || s.Substring(0,3).ToUpper()=="CN=" && i>0)
									{
										if(tmp!=null)
										{
											tmp = s.Substring(3)+"/"+tmp;
										}else{
											tmp =s.Substring(3);
										}
									}
								}
								i++;
							}
							ws.Path = tmp;
							break;
						}
					}

					if(candidate.Properties["description"]!=null)
					{
						foreach(object o in candidate.Properties["description"])
						{
							if(o.ToString().Length==0) break;
							ws.Description = o.ToString();
							break;
						}
					}
					
					// An operating system string containing "server", in any case, switches the
					// node to image 3; any other value keeps image 2.
					if(candidate.Properties["operatingSystem"]!=null)
					{
						foreach(object o in candidate.Properties["operatingSystem"])
						{
							if(o.ToString().Length==0) break;
							ws.OS = o.ToString();
							if(ws.OS.ToLower().IndexOf("server")<0) break;
							child.ImageIndex=3;
							child.SelectedImageIndex=3;
							break;
						}
					}
					
					if(candidate.Properties["operatingSystemVersion"]!=null)
					{
						foreach(object o in candidate.Properties["operatingSystemVersion"])
						{
							if(o.ToString().Length==0) break;
							ws.OS_Version = o.ToString();
							break;
						}
					}
					
					// The attribute is read as a byte array and passed to System.Guid; ToString
					// gives the hyphenated form.
					if(candidate.Properties["objectGUID"]!=null)
					{
						foreach(object o in candidate.Properties["objectGUID"])
						{
							byte[] buf = (byte[])o;
							if(buf==null) break;
							System.Guid guid = new System.Guid(buf);
							ws.Guid = guid.ToString();
							break;
						}
					}
					
					// Reduces the manager's distinguished name to a dotted, lower-case form. For
					// example, "CN=ADMIN1,OU=STAFF,DC=CORP,DC=LOCAL" first loses the CN value and
					// its comma, giving "CN=OU=STAFF,DC=CORP,DC=LOCAL". Removing the OU=, CN= and
					// DC= prefixes and turning commas into dots then gives "staff.corp.local".
					if(candidate.Properties["managedBy"]!=null)
					{
						foreach(object o in candidate.Properties["managedBy"])
						{
							if(o.ToString().Length==0) break;
							ws.ManagedBy = o.ToString().ToUpper();
							int pos = ws.ManagedBy.IndexOf("CN=");
							while(pos>=0)
							{
								int pos1 = ws.ManagedBy.IndexOf(",", pos);
								if(pos1>pos)
								{
									ws.ManagedBy = ws.ManagedBy.Remove(pos+3,pos1-pos-3+1);
								}else{
									ws.ManagedBy = ws.ManagedBy.Substring(0,pos);
								}
								pos = ws.ManagedBy.IndexOf("Cn=");
							}

							ws.ManagedBy = ws.ManagedBy.Replace("OU=", "");
							ws.ManagedBy = ws.ManagedBy.Replace("CN=", "");
							ws.ManagedBy = ws.ManagedBy.Replace("DC=", "");
							ws.ManagedBy = ws.ManagedBy.Replace(",", ".");
							ws.ManagedBy = ws.ManagedBy.Replace("..", ".");
							ws.ManagedBy = ws.ManagedBy.ToLower();

							break;
						}
					}
					
					// Counts as one computer in the caller's tally, which keeps the enclosing
					// container node.
					return 1;
				}
				return 0;
			}

			{
				// At depth 0 the entry is the root the caller already added, so its children
				// attach directly to parent.
				TreeNode child = parent;
				if(dl>0)
				{
					child = parent.Nodes.Add(Shorted_L2(candidate.Name));
					child.ImageIndex = 1; 
					child.SelectedImageIndex = 1;
				}

				int l = 0;
				foreach(System.DirectoryServices.DirectoryEntry subDir in candidate.Children)
				{
					l+=AddDirectoryEntries(dl+1, subDir, child);
				}

				// Removes containers with no computers below them; the depth-0 root is never
				// removed, even when it is empty.
				if(dl>0 && l==0)
				{
					child.Nodes.Clear();
					parent.Nodes.Remove(child);
				}
				return l;
			}
		}
		
		/// <summary>
		/// Returns src unchanged when "CN=" is absent or starts the string, as in entry names such
		/// as "CN=PC1".
		/// </summary>
		private string Shorted_L2(string src)
		{
			if(src.IndexOf("CN=")>0) src = src.Substring(src.IndexOf("CN=")+1);
			return src;
		}

		#endregion

		#region private bool AddComputersToRoot(string rootName, string UserName, string UserPassword)
		
		private bool AddComputersToRoot(string rootName, string UserName, string UserPassword)
		{
			string[] workstations = null;
			string myDomain = null;

			if(rootName.ToUpper() == RenneVan.NetSupportMethods.LocalMachine)
			{
				try
				{
					// The temporary "Loading..." node is drawn without images, and the image list
					// is restored before the real nodes are added.
					listView1.Nodes.Clear();
					System.Windows.Forms.ImageList tmp = listView1.ImageList;
					listView1.ImageList = null;
					listView1.Nodes.Add(Tools.LoadString("Loading..."));
					// Refresh paints at once because the work below runs on the UI thread and
					// blocks message processing until it ends.
					listView1.Refresh();

					listView1.Enabled = false;

					comboBoxDomains.Enabled = false;
					textBoxBottomRight.Enabled = false;

					Cursor.Current = Cursors.WaitCursor;

					this.Refresh();

					listView1.ImageList = tmp;

					try
					{
						BaseNetwork.GetWorkstationList(out workstations, out myDomain);
						listView1.BeginUpdate();
						listView1.Nodes.Clear();

						// Image 1 marks this root as a plain container; AddWorkstationNode tells
						// this tree from a directory tree by the first root's image.
						TreeNode mainItem = listView1.Nodes.Add(rootName);
						mainItem.ImageIndex = 1;
						mainItem.SelectedImageIndex = 1;

						// This host's name is added when the list lacks it, compared
						// case-insensitively, so the local machine can always be picked.
						string computerName = System.Net.Dns.GetHostName().ToLower();
						bool found = false;

						if(workstations!=null)
						{
							foreach(string s in workstations)
							{
								if(s.ToLower() == computerName) found = true;

								TreeNode item = mainItem.Nodes.Add(s);
								item.ImageIndex = 2;
								item.SelectedImageIndex = 2;
							}
						}

						if(!found)
						{
							TreeNode item = mainItem.Nodes.Add(computerName);
							item.ImageIndex = 2;
							item.SelectedImageIndex = 2;
						}
						mainItem.Expand();

						listView1.Enabled = true;
						return true;
					}
					catch(Exception err)
					{
						listView1.Nodes.Clear();
						throw err;
					}
				}
				finally
				{
					listView1.EndUpdate();

					comboBoxDomains.Enabled = true;
					textBoxBottomRight.Enabled = true;

					Cursor.Current = Cursors.Arrow;
				}
				
			}

			try
			{
				listView1.Nodes.Clear();
				System.Windows.Forms.ImageList tmp = listView1.ImageList;
				listView1.ImageList = null;
				listView1.Nodes.Add(Tools.LoadString("Loading..."));
				listView1.Refresh();
				listView1.Enabled = false;

				comboBoxDomains.Enabled = false;
				textBoxBottomRight.Enabled = false;

				Cursor.Current = Cursors.WaitCursor;

				this.Refresh();
				listView1.ImageList = tmp;

				try
				{
					// DirectoryEntry binds lazily, so reading Name on the next line performs the
					// bind, and bad credentials or an unreachable domain throw there.
					System.DirectoryServices.DirectoryEntry domain = new System.DirectoryServices.DirectoryEntry("LDAP://"+rootName,UserName,UserPassword);
					
					string name = domain.Name;
					
					listView1.BeginUpdate();
					listView1.Nodes.Clear();

					// When the domain has a description, its first value replaces the entry name
					// as the root label, with DC= removed and commas turned into dots.
					string ouName = null;
					foreach(object opts in domain.Properties["description"])
					{
						ouName = ouName + opts;

						break;
					}
					if(ouName!=null && ouName.Length>0)
					{
						name = ouName;
						name = name.Replace("DC=","");
						name = name.Replace(",",".");
					}

					// Image 0 marks a directory root; AddWorkstationNode relies on it to build
					// full DNS names.
					TreeNode item = listView1.Nodes.Add(Shorted_L2(name));
					item.ImageIndex = 0;
					item.SelectedImageIndex = 0;

					// Depth 0 makes the domain's children hang directly under this root node.
					AddDirectoryEntries(0, domain, item);

					item.Expand();
					domain.Dispose();

					return true;
				}
				catch(Exception err)
				{
					listView1.Nodes.Clear();
					throw err;
				}
			}
			finally
			{
				listView1.EndUpdate();

				listView1.Enabled = true;
				comboBoxDomains.Enabled = true;
				textBoxBottomRight.Enabled = true;

				Cursor.Current = Cursors.Arrow;
			}
		}
		#endregion

		#region object MouseSupport

			/// <summary>
			/// Only computer nodes are added; AddWorkstationNode ignores container and root nodes.
			/// </summary>
			private void listViewWorkstations_doubleClick(object sender, System.EventArgs e)
			{
				AddWorkstationNode(listView1.SelectedNode);
			}


			/// <summary>
			/// Appends one computer to the selection text unless it is already there. Under a
			/// directory tree it uses the cached dNSHostName, or the lower-cased node text plus "."
			/// plus the root label, ending with "&lt;!!!&gt;". Under the local list it uses the
			/// upper-cased node text ending with "&lt;&gt;". For example, node "PC7" under root
			/// "corp.local" with no cached name gives "pc7.corp.local&lt;!!!&gt;", and "pc7" in the
			/// local list gives "PC7&lt;&gt;".
			/// </summary>
			private void AddWorkstationNode(TreeNode MP_Node)
			{
				if(MP_Node==null) return;

				if(MP_Node.ImageIndex==2 || MP_Node.ImageIndex==3)
				{
					string AccessItem;
					if(listView1.Nodes[0].ImageIndex==0)
					{
						if(dnsNamesHash[MP_Node]!=null)
						{
							AccessItem = dnsNamesHash[MP_Node].ToString();
						}else{
							AccessItem = MP_Node.Text.ToLower()+"."+listView1.Nodes[0].Text;
						}
						// Marker text is stripped from the name before the terminator is added, so
						// the marker appears only as a separator.
						AccessItem = AccessItem.Replace("!!!", "");
						AccessItem += "<!!!>";
					}else{
						AccessItem = MP_Node.Text.ToUpper()+"<!!!>";
						AccessItem = AccessItem.Replace("!!!", "");
					}

					// A case-insensitive search over the whole text skips entries that are already
					// present.
					if(textBoxBottomRight.Text.ToLower().IndexOf(AccessItem.ToLower())<0)
					{
						textBoxBottomRight.Text = textBoxBottomRight.Text + AccessItem;
					}
				}
			}

			/// <summary>
			/// A computer node is added itself; for any other node, its computer children are
			/// added. With recursive set, it also descends into every sub-container; without it,
			/// only direct children are taken. Nodes are only appended to the text, never removed.
			/// </summary>
			private void InvertTree(TreeNode MP_Node, bool recursive)
			{
				if(MP_Node==null) return;

				if(MP_Node.ImageIndex==2 || MP_Node.ImageIndex==3)
				{
					AddWorkstationNode(MP_Node);
					return;
				}

				for(int i=0; i<MP_Node.Nodes.Count; i++)
				{
					if(MP_Node.Nodes[i].ImageIndex==2 || MP_Node.Nodes[i].ImageIndex==3)
					{
						AddWorkstationNode(MP_Node.Nodes[i]);
					}
					else if(recursive)
					{
						InvertTree(MP_Node.Nodes[i], recursive);
					}
				}
			}

			/// <summary>
			/// OK is enabled only while the selection text is non-empty.
			/// </summary>
			private void txtDomainPath_TextChanged(object sender, System.EventArgs e)
			{
				if(textBoxBottomRight.Text!=null && textBoxBottomRight.Text.Length>0)
				{
					big_buttonOk.Enabled = true;
				}else{
					big_buttonOk.Enabled = false;
				}
			}


			/// <summary>
			/// Explore is enabled whenever a node is selected; the Click and MouseUp handlers below
			/// apply the same rule.
			/// </summary>
			private void listAD_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
			{
				if(listView1.SelectedNode!=null)
				{
					buttonExplore.Enabled = true;
				}
				else
					buttonExplore.Enabled = false;
			}

			private void listViewWorkstations_click(object sender, System.EventArgs e)
			{
				if(listView1.SelectedNode!=null)
				{
					buttonExplore.Enabled = true;
				}
				else
					buttonExplore.Enabled = false;
			}

			private void buttonExplore_Click(object sender, System.EventArgs e)
			{
				InvertTree(listView1.SelectedNode, true);
			}

			private void listView1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
			{

				if(listView1.SelectedNode!=null)
				{
					buttonExplore.Enabled = true;
				}
				else
					buttonExplore.Enabled = false;
			}


		#endregion

		#region Components

			/// <summary>
			/// Loads the committed domain. The local-machine entry loads without credentials. Other
			/// domains first try the credentials returned by Kernel.GetUserPassword; if that throws
			/// with a message about access or authentication, a credentials dialog is shown.
			/// Credentials that then load the domain are stored with Kernel.SetUserPassword. Any
			/// other error is shown and ends the attempt, and the outer catch discards whatever
			/// else is thrown, including errors from the local-machine load.
			/// </summary>
			private void comboBoxDomains_SelectionChangeCommitted(object sender, System.EventArgs e)
			{
				try
				{
					string DomainCritentialLogin = null;
					string DomainCritentialPassword = null;

					string domainName = comboBoxDomains.Items[comboBoxDomains.SelectedIndex].ToString();
					// The placeholder item shown during loading has no domain to load.
					if(domainName=="<Refresh list>") return;

					if(domainName.ToUpper() == RenneVan.NetSupportMethods.LocalMachine)
					{
						AddComputersToRoot(domainName,DomainCritentialLogin,DomainCritentialPassword);
						return;
					}else{
						Kernel.GetUserPassword(domainName,out DomainCritentialLogin, out DomainCritentialPassword);
						try
						{
							if(AddComputersToRoot(domainName,DomainCritentialLogin,DomainCritentialPassword)) return;
						}
						catch(Exception ex)
						{
							// The error is classified by substring matches on its message,
							// including a localized text, to tell credential failures from other
							// errors.
							if(ex.Message.ToLower().IndexOf("access")<0
								&& ex.Message.ToLower().IndexOf("auth")<0
								&& ex.Message.ToLower().IndexOf(Tools.LoadString("Authentication error").ToLower())<0)
							{
								MessagesStream.ShowMessageError(this, ex.Message, Tools.LoadString("Error"));
								return;
							}
						}
						DlgUserPassword dlgUserPassword = new DlgUserPassword();
						dlgUserPassword.StartPosition = FormStartPosition.CenterParent;

						if(dlgUserPassword.ShowDialog()!=DialogResult.OK) 
						{
							// Cancelling the dialog clears the selection, so the same domain can
							// be committed again.
							comboBoxDomains.SelectedIndex = -1;
							return;
						}
						
						try
						{
							if(AddComputersToRoot(domainName, dlgUserPassword.UserName, dlgUserPassword.Password))
							{
								DomainCritentialLogin = dlgUserPassword.UserName;
								DomainCritentialPassword = dlgUserPassword.Password;
								Kernel.SetUserPassword(domainName,DomainCritentialLogin, DomainCritentialPassword);
							}
						}
						catch(System.Exception ex)
						{
							MessagesStream.ShowMessageError(this, ex.Message, Tools.LoadString("Error"));
						}
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// Resets the dialog to its loading state and clears the selection text, then reloads
			/// the domain list bypassing the cache. The combo box stays disabled until
			/// WorkerInvokeFinished enables it.
			/// </summary>
			private void buttonUpdate_Click(object sender, System.EventArgs e){
				UpdateDomainsCache = true;
				listView1.Nodes.Clear();
				listView1.Enabled = false;
				textBoxBottomRight.Text = "";
				comboBoxDomains.Items.Clear();
				comboBoxDomains.Items.Add(Tools.LoadString("<Refresh list>"));
				comboBoxDomains.SelectedIndex = 0;
				comboBoxDomains.Enabled = false;

				StartUpdateDomainsList();
			}

		#endregion
		
		#region Set/GetResult

		/// <summary>
		/// Holds the selection text captured by OK and is set to null by Cancel;
		/// GetSelectedWorkstations parses it.
		/// </summary>
		private string AutoCheckWorkstations;

        #endregion

        #region Destructor

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}

				// Releases the cached Workstation records and the node-to-name entries along with
				// the form.
				dnsNamesHash.Clear();

				workstationsHash.Clear();
			}
			base.Dispose(disposing);
		}
        #endregion

        #region Main method (constructor)

        /// <summary>
        /// Builds the controls, loads the icons and starts the background domain load. OK stays
        /// disabled because the selection text starts empty.
        /// </summary>
        public ADComputersImport()
		{
			CreateMyComponent();
		
			InitStructOfDlgADTree();

			big_buttonOk.Enabled = false;
		}

		#endregion

		#region Form component

		private void big_ADComputersSelectForm_Load(object sender, System.EventArgs e)
		{
		}

		private System.Windows.Forms.ImageList treeLists;
		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox big_groupBoxDomainList;
		private System.Windows.Forms.GroupBox big_groupBoxWorkstationsList;
			
		private Button big_buttonOpenFile;
		private Button big_buttonCancel;
		private Button big_buttonOk;

		private ComboBox comboBoxDomains;
		private TreeView listView1;

		private System.Windows.Forms.TextBox textBoxBottomRight;

		private System.Windows.Forms.OpenFileDialog big_openFileDialog;
			
		//TREEVIEW PopupMenu
		private ContextMenu contextMenuTree;
		private MenuItem tolStripMenuItem_Explore;
		private MenuItem tolStripMenuItem_Normal;
		private MenuItem toolStripMenuItem_Inv;

		private Button buttonExplore;
		private System.Windows.Forms.ToolTip big_tip;

		private Button buttonUpdate;

		/// <summary>
		/// Creates and lays out the controls and wires their events. Captions and tooltips are left
		/// empty or hold resource keys here, and InitStructOfDlgADTree localizes them afterwards.
		/// </summary>
		private void CreateMyComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ADComputersImport));
			
			this.comboBoxDomains = new ComboBox();
			this.listView1 = new TreeView();
			this.contextMenuTree = new ContextMenu();
			this.tolStripMenuItem_Explore = new MenuItem();
			this.tolStripMenuItem_Normal = new MenuItem();
			this.toolStripMenuItem_Inv = new MenuItem();
			this.textBoxBottomRight = new System.Windows.Forms.TextBox();
			this.big_buttonOpenFile = new Button();
			this.big_buttonCancel = new Button();
			this.big_buttonOk = new Button();
			this.big_groupBoxDomainList = new System.Windows.Forms.GroupBox();
			this.buttonUpdate = new Button();
			this.big_groupBoxWorkstationsList = new System.Windows.Forms.GroupBox();
			this.big_openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.buttonExplore = new Button();
			this.big_tip = new System.Windows.Forms.ToolTip(this.components);
			this.big_groupBoxDomainList.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxDomains
			// 
			this.comboBoxDomains.Anchor = ((((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.comboBoxDomains.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBoxDomains.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDomains.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.comboBoxDomains.Image = ((System.Drawing.Image)(null));
			this.comboBoxDomains.Location = new System.Drawing.Point(16, 24);
			this.comboBoxDomains.Name = "comboBoxDomains";
			this.comboBoxDomains.SecondColor = System.Drawing.Color.DarkGray;
			this.comboBoxDomains.Size = new System.Drawing.Size(348, 21);
			this.comboBoxDomains.TabIndex = 0;
			this.comboBoxDomains.Theme = ControlThemes.XP;
			this.big_tip.SetToolTip(this.comboBoxDomains, "");
			this.comboBoxDomains.SelectionChangeCommitted += new System.EventHandler(this.comboBoxDomains_SelectionChangeCommitted);
			// 
			// listView1
			// 
			this.listView1.Anchor = (((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.listView1.BackGroundClear = TreeView.BackGroundClearMode.BackColor;
			this.listView1.ContextMenu = this.contextMenuTree;
			this.listView1.EnableNodeMoving = false;
			this.listView1.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.listView1.ImageIndex = -1;
			this.listView1.Indent = 19;
			this.listView1.ItemHeight = 18;
			this.listView1.Location = new System.Drawing.Point(16, 52);
			this.listView1.Name = "listView1";
			// Design-time sample nodes; InitStructOfDlgADTree clears them before the domain list
			// loads.
			this.listView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				  new System.Windows.Forms.TreeNode("", 0, 0, new System.Windows.Forms.TreeNode[] {
																																											 new System.Windows.Forms.TreeNode("", 1, 1, new System.Windows.Forms.TreeNode[] {
																																																																		new System.Windows.Forms.TreeNode("", 2, 2)})})});
			this.listView1.Quality = ControlQuality.Standart;
			this.listView1.SecondColor = System.Drawing.Color.DarkGray;
			this.listView1.SelectedImageIndex = -1;
			this.listView1.Size = new System.Drawing.Size(378, 204);
			this.listView1.TabIndex = 2;
			this.listView1.Theme = ControlThemes.XP;
			this.listView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.listAD_AfterSelect);
			this.listView1.Click += new System.EventHandler(this.listViewWorkstations_click);
			this.listView1.DoubleClick += new System.EventHandler(this.listViewWorkstations_doubleClick);
			this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
			// 
			// contextMenuTree
			// 
			this.contextMenuTree.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.contextMenuTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.tolStripMenuItem_Explore,
																							this.tolStripMenuItem_Normal,
																							this.toolStripMenuItem_Inv});
			this.contextMenuTree.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenuTree.Theme = ControlThemes.XP;
			this.contextMenuTree.Popup += new System.EventHandler(this.contextMenuTree_Popup);
			// 
			// tolStripMenuItem_Explore
			// 
			this.tolStripMenuItem_Explore.ID = 0;
			this.tolStripMenuItem_Explore.Image = ((System.Drawing.Image)(null));
			this.tolStripMenuItem_Explore.Index = 0;
			this.tolStripMenuItem_Explore.OwnerDraw = true;
			this.tolStripMenuItem_Explore.Text = "";
			this.tolStripMenuItem_Explore.Value = null;
			this.tolStripMenuItem_Explore.Click += new System.EventHandler(this.viewExtendTreeToolStripButton_Click);
			// 
			// tolStripMenuItem_Normal
			// 
			this.tolStripMenuItem_Normal.ID = 0;
			this.tolStripMenuItem_Normal.Image = ((System.Drawing.Image)(null));
			this.tolStripMenuItem_Normal.Index = 1;
			this.tolStripMenuItem_Normal.OwnerDraw = true;
			this.tolStripMenuItem_Normal.Text = "";
			this.tolStripMenuItem_Normal.Value = null;
			this.tolStripMenuItem_Normal.Click += new System.EventHandler(this.tolStripMenuItem_Normal_Click);
			// 
			// toolStripMenuItem_Inv
			// 
			this.toolStripMenuItem_Inv.ID = 0;
			this.toolStripMenuItem_Inv.Image = ((System.Drawing.Image)(null));
			this.toolStripMenuItem_Inv.Index = 2;
			this.toolStripMenuItem_Inv.OwnerDraw = true;
			this.toolStripMenuItem_Inv.Text = "";
			this.toolStripMenuItem_Inv.Value = null;
			this.toolStripMenuItem_Inv.Click += new System.EventHandler(this.toolStripMenuItem_Inv_Click);
			// 
			// textBoxBottomRight
			// 
			this.textBoxBottomRight.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right));
			this.textBoxBottomRight.Location = new System.Drawing.Point(16, 284);
			this.textBoxBottomRight.Multiline = true;
			this.textBoxBottomRight.Name = "textBoxBottomRight";
			this.textBoxBottomRight.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxBottomRight.Size = new System.Drawing.Size(378, 68);
			this.textBoxBottomRight.TabIndex = 3;
			this.textBoxBottomRight.Text = "";
			this.big_tip.SetToolTip(this.textBoxBottomRight, "");
			this.textBoxBottomRight.TextChanged += new System.EventHandler(this.txtDomainPath_TextChanged);
			// 
			// big_buttonOpenFile
			// 
			this.big_buttonOpenFile.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
			this.big_buttonOpenFile.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.big_buttonOpenFile.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.big_buttonOpenFile.Location = new System.Drawing.Point(8, 366);
			this.big_buttonOpenFile.Name = "big_buttonCancel";
			this.big_buttonOpenFile.SecondColor = System.Drawing.Color.DarkGray;
			this.big_buttonOpenFile.Size = new System.Drawing.Size(75, 20);
			this.big_buttonOpenFile.TabIndex = 4;
			this.big_buttonOpenFile.Text = "";
			this.big_tip.SetToolTip(this.big_buttonOpenFile, "");
			this.big_buttonOpenFile.Click += new System.EventHandler(this.big_buttonOpenFile_Click);
			// 
			// big_buttonCancel
			// 
			this.big_buttonCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			// With DialogResult set, a click closes the dialog as Cancel even apart from the
			// handler.
			this.big_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.big_buttonCancel.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.big_buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.big_buttonCancel.Location = new System.Drawing.Point(328, 366);
			this.big_buttonCancel.Name = "big_buttonOk";
			this.big_buttonCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.big_buttonCancel.Size = new System.Drawing.Size(75, 20);
			this.big_buttonCancel.TabIndex = 4;
			this.big_buttonCancel.Text = "";
			this.big_buttonCancel.Click += new System.EventHandler(this.big_buttonCancel_Click);
			// 
			// big_buttonOk
			// 
			this.big_buttonOk.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.big_buttonOk.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.big_buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.big_buttonOk.Location = new System.Drawing.Point(252, 366);
			this.big_buttonOk.Name = "big_ADComputersSelectForm";
			this.big_buttonOk.SecondColor = System.Drawing.Color.DarkGray;
			this.big_buttonOk.Size = new System.Drawing.Size(75, 20);
			this.big_buttonOk.TabIndex = 4;
			this.big_buttonOk.Text = "Åáîåíåì";
			this.big_tip.SetToolTip(this.big_buttonOk, "");
			this.big_buttonOk.Click += new System.EventHandler(this.big_buttonOk_Click);
			// 
			// big_groupBoxDomainList
			// 
			this.big_groupBoxDomainList.Anchor = (((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.big_groupBoxDomainList.Controls.Add(this.buttonUpdate);
			this.big_groupBoxDomainList.Location = new System.Drawing.Point(8, 8);
			this.big_groupBoxDomainList.Name = "big_groupBoxDomainList";
			this.big_groupBoxDomainList.Size = new System.Drawing.Size(394, 256);
			this.big_groupBoxDomainList.TabIndex = 5;
			this.big_groupBoxDomainList.TabStop = false;
			this.big_groupBoxDomainList.Text = "";
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.buttonUpdate.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonUpdate.Image = ((System.Drawing.Image)(resources.GetObject("")));
			this.buttonUpdate.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.buttonUpdate.Location = new System.Drawing.Point(359, 15);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonUpdate.Size = new System.Drawing.Size(28, 22);
			this.buttonUpdate.TabIndex = 0;
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// big_groupBoxWorkstationsList
			// 
			this.big_groupBoxWorkstationsList.Anchor = ((((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.big_groupBoxWorkstationsList.Location = new System.Drawing.Point(8, 268);
			this.big_groupBoxWorkstationsList.Name = "big_groupBoxWorkstationsList";
			this.big_groupBoxWorkstationsList.Size = new System.Drawing.Size(394, 92);
			this.big_groupBoxWorkstationsList.TabIndex = 6;
			this.big_groupBoxWorkstationsList.TabStop = false;
			this.big_groupBoxWorkstationsList.Text = "";
			// 
			// big_openFileDialog
			// 
			this.big_openFileDialog.Filter = "òåêñòîâûå äîêóìåíòû (*.txt)|*.txt|âñå äîêóìåíòû(*.*)|*.*";
			this.big_openFileDialog.ShowReadOnly = true;
			this.big_openFileDialog.Title = "";
			// 
			// buttonExplore
			// 
			this.buttonExplore.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
			this.buttonExplore.Enabled = false;
			this.buttonExplore.FirstColor = System.Drawing.Color.FromArgb(((int)(144)), ((int)(160)), ((int)(192)));
			this.buttonExplore.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonExplore.Location = new System.Drawing.Point(88, 366);
			this.buttonExplore.Name = "buttonExplore";
			this.buttonExplore.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonExplore.Size = new System.Drawing.Size(76, 20);
			this.buttonExplore.TabIndex = 4;
			this.buttonExplore.Text = "";
			this.big_tip.SetToolTip(this.buttonExplore, "");
			this.buttonExplore.Click += new System.EventHandler(this.buttonExplore_Click);
			// 
			// ADComputersImport
			// 
			this.AcceptButton = this.big_buttonOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.big_buttonCancel;
			this.ClientSize = new System.Drawing.Size(412, 397);
			this.Controls.Add(this.comboBoxDomains);
			this.Controls.Add(this.big_buttonOpenFile);
			this.Controls.Add(this.textBoxBottomRight);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.big_buttonCancel);
			this.Controls.Add(this.big_buttonOk);
			this.Controls.Add(this.big_groupBoxDomainList);
			this.Controls.Add(this.big_groupBoxWorkstationsList);
			this.Controls.Add(this.buttonExplore);
			this.Icon =  ((System.Drawing.Icon)(resources.GetObject("")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formADComputers";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.Load += new System.EventHandler(this.big_ADComputersSelectForm_Load);
			this.big_groupBoxDomainList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Open method
		
		/// <summary>
		/// Installs a 16-pixel image list and adds four icons to the tree, file number i+1 at index
		/// i. Their order gives the image indexes the rest of the form tests: 0 for a directory
		/// root, 1 for a container, 2 for a computer and 3 for a server. The form is then put in
		/// its loading state, the background domain load is started, and captions and tooltips are
		/// replaced with text from Tools.LoadString.
		/// </summary>
		private void InitStructOfDlgADTree()
		{
			this.treeLists = new System.Windows.Forms.ImageList();
			treeLists.ImageSize = new System.Drawing.Size(16, 16);
			this.listView1.ImageList = treeLists;

			//预先加载图片集合
			for (int i = 0; i < 4; i++)
			{
				listView1.Images.Add(Tools.LoadIcon("listad_" + (i+1) + ".ico"));
			}

			listView1.Nodes.Clear();
			listView1.Enabled = false;
			textBoxBottomRight.Text = "";
			comboBoxDomains.Items.Clear();
			comboBoxDomains.Items.Add(Tools.LoadString("<Refresh list>"));
			comboBoxDomains.SelectedIndex = 0;
			comboBoxDomains.Enabled = false;

			// Started before the window exists; NotifyUpdateFinished waits for the window before
			// posting the result.
			StartUpdateDomainsList();

			big_tip.SetToolTip(comboBoxDomains, Tools.LoadString(""));
			tolStripMenuItem_Explore.Text = Tools.LoadString(tolStripMenuItem_Explore.Text);
			tolStripMenuItem_Normal.Text = Tools.LoadString(tolStripMenuItem_Normal.Text);
			toolStripMenuItem_Inv.Text = Tools.LoadString(toolStripMenuItem_Inv.Text);
			big_tip.SetToolTip(textBoxBottomRight, Tools.LoadString(""));
			big_tip.SetToolTip(big_buttonOpenFile, Tools.LoadString(""));
			big_buttonCancel.Text = Tools.LoadString(big_buttonCancel.Text);
			big_buttonOk.Text = Tools.LoadString(big_buttonOk.Text);
			big_buttonOpenFile.Text = Tools.LoadString(big_buttonOpenFile.Text);
			buttonExplore.Text = Tools.LoadString(buttonExplore.Text);
			big_tip.SetToolTip(big_buttonOk, Tools.LoadString(""));
			big_groupBoxDomainList.Text = Tools.LoadString(big_groupBoxDomainList.Text);
			big_groupBoxWorkstationsList.Text = Tools.LoadString(big_groupBoxWorkstationsList.Text);
			big_openFileDialog.Title = Tools.LoadString(big_openFileDialog.Title);
			big_tip.SetToolTip(buttonExplore, Tools.LoadString(""));
			this.Text = Tools.LoadString(this.Text);
		}

		/// <summary>
		/// Saves the text as shown, including anything loaded from a file; setting DialogResult
		/// closes the modal dialog.
		/// </summary>
		private void big_buttonOk_Click(object sender, System.EventArgs e)
		{
			AutoCheckWorkstations = textBoxBottomRight.Text;
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

        /// <summary>
        /// Clearing both the box and the saved text makes GetSelectedWorkstations return null after
        /// Cancel.
        /// </summary>
        private void big_buttonCancel_Click(object sender, System.EventArgs e)
		{
			textBoxBottomRight.Text = "";
            AutoCheckWorkstations = null;
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Appends the whole file to the selection text unchanged, so its entries must use
		/// separators that GetSelectedWorkstations recognises, such as commas, semicolons or
		/// "&lt;&gt;".
		/// </summary>
		private void big_buttonOpenFile_Click(object sender, System.EventArgs e)
		{
			if(big_openFileDialog.ShowDialog()!=DialogResult.OK || big_openFileDialog.FileName==null) return;
			
			string fileName = big_openFileDialog.FileName;			
			  
			// Any read error is ignored and leaves the text as it was.
			try
			{
				System.IO.StreamReader sr = new StreamReader(fileName);
				textBoxBottomRight.Text+=sr.ReadToEnd();
                sr.Close();	
			}catch 
			{
			}
		}
		#endregion

		#region object support popup menu for treeview

		/// <summary>
		/// Selects the node under the mouse so the menu items act on it. A computer with image 2
		/// shows only the single-add item, and any other node, servers included, shows the two
		/// container items. With no node under the cursor, the visibility from the previous popup
		/// stays.
		/// </summary>
		private void contextMenuTree_Popup(object sender, System.EventArgs e)
		{
			listView1.SelectedNode = listView1.GetNodeAt(listView1.PointToClient(Cursor.Position));
			if(listView1.SelectedNode!=null)
			{
				if(listView1.SelectedNode.ImageIndex == 2)
				{
					tolStripMenuItem_Explore.Visible = true;
					tolStripMenuItem_Normal.Visible = false;
					toolStripMenuItem_Inv.Visible = false;
				}
				else
				{
					tolStripMenuItem_Explore.Visible = false;
					tolStripMenuItem_Normal.Visible = true;
					toolStripMenuItem_Inv.Visible = true;
				}
			}

		}

		/// <summary>
		/// Adds the selected node only when it is a computer.
		/// </summary>
		private void viewExtendTreeToolStripButton_Click(object sender, System.EventArgs e)
		{
			AddWorkstationNode(listView1.SelectedNode);
		}

		/// <summary>
		/// Adds only the direct computer children of the selected container.
		/// </summary>
		private void tolStripMenuItem_Normal_Click(object sender, System.EventArgs e)
		{
			InvertTree(listView1.SelectedNode, false);
		}

		/// <summary>
		/// Adds every computer anywhere below the selected container.
		/// </summary>
		private void toolStripMenuItem_Inv_Click(object sender, System.EventArgs e)
		{
			InvertTree(listView1.SelectedNode, true);
		}
		#endregion
	}
}
