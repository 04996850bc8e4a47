/*
 * Fills the console's domain tree with workstation and directory-group nodes. init_tree starts
 * async_update_ad_domains on a pool thread. That method fetches the domain list into
 * WaitCallWorkstationIPs, then marshals RefreshActiveDirectoryes onto the UI thread to add one
 * node per domain. add_domain then loads a domain in the background through async_add_domain and
 * load_ad_domain into a detached node, which RefreshExpandDomainTree receives in a finally block.
 * load_domain either lists network workstations or walks a directory with insert_entry, which
 * attaches a Workstation or WorkstationGroup to each node's Value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.DirectoryServices;

using CyraTia.DataBase;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Network;

namespace WorkTracerConsole
{
	internal partial class MainForm
        : Form
	{
		/// <summary>
		/// Returns true after filling domainNode. In the workstation-list branch any exception
		/// clears the children and returns false; in the directory branch the children are cleared
		/// and the exception is rethrown.
		/// </summary>
		private bool load_domain(TreeNodeEx domainNode, string domain, string user, string password)
		{
			// Only the domain is upper-cased, so the match ignores the case of the caller's text
			// alone.
			if (domain.ToUpper() == 儻.凓.曓("涳簯箷桩"))
			{
				domainNode.Nodes.Clear();
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					string[] names;
					string ids;
					BaseNetwork.GetWorkstationList(out names, out ids);

					var node = domainNode;
					// Lower-casing both sides makes the host comparison on the following lines
					// case-insensitive.
					string myhost = System.Net.Dns.GetHostName().ToLower();
					bool host_found = false;

					if (names != null)
					foreach (string name in names)
					{
						if (name.ToLower() == myhost) host_found = true;
						var child = node.AddToNodes(get_name_string(name));
						// Type 12 is the same value insert_entry gives computer entries. The image
						// starts as Delete and becomes Device only when a stored Workstation is
						// found.
						child.Type = 12;
						child.ImageIndex = imageIndex_Delete;
						child.SelectedImageIndex = imageIndex_Delete;
						// When no stored record matches the DNS name, an IsEmpty placeholder is
						// built so every node still carries a Workstation in Value.
						Workstation w = Workstation.FetchByDnsName(name);
						if (w == null)
						{
							w = Workstation.CreateInstance();
							w.IsEmpty = true;
							w.WorkstationType = WorkstationTypeEnum.Computer;
							w.DisplayName = get_name_string(name);
							w.DnsName = name;
						}
						else
						{
							child.ImageIndex = imageIndex_Device;
							child.SelectedImageIndex = imageIndex_Device;
						}
						w.SetTempSettings(儻.凓.曓("涳簯箷桩"), 儻.凓.曓("涳簯箷桩"));

						child.Value = w;
					}

					// Adds the local machine when the list lacks it, including when names was
					// null; this node gets no SetTempSettings call.
					if (host_found == false)
					{
						var child = node.AddToNodes(myhost);
						child.Type = 12;
						child.ImageIndex = imageIndex_Delete;
						child.SelectedImageIndex = imageIndex_Delete;
						Workstation w = Workstation.FetchByDnsName(myhost);
						if (w == null)
						{
							w = Workstation.CreateInstance();
							w.IsEmpty = true;
							w.WorkstationType = WorkstationTypeEnum.Computer;
							w.DisplayName = get_name_string(myhost);
							w.DnsName = myhost;
						}
						else
						{
							child.ImageIndex = imageIndex_Device;
							child.SelectedImageIndex = imageIndex_Device;
						}
						child.Value = w;
					}

					((TreeNode)node).Expand();

					return true;
				}
				catch
				{
					domainNode.Nodes.Clear();
					return false;
				}
			}
			else
			{
				domainNode.Nodes.Clear();
				try
				{
					DirectoryEntry root = new DirectoryEntry(儻.凓.曓("铬厾呗䒢䴒祄稜揘ᒜᓞ") + domain, user, password);
					String str = root.Name;
					domainNode.Nodes.Clear();

					String str1 = null;

					// Only the first value of the property is used; starting from null, += yields
					// just that value's text.
					foreach (object item in root.Properties[儻.凓.曓("䭆㍈")])
					{
						str1 += item;

						break;
					}

					// Falls back to root.Name when the property is missing or empty.
					if ((str1 != null) && (str1.Length > 0))
					{
						str = str1;
						str = str.Replace(儻.凓.曓("ᚡᚡ᚜"), "");
						str = str.Replace(儻.凓.曓("ᚉ"), 儻.凓.曓("ᚋ"));
					}

					// Depth 0 makes insert_entry add no node for the root itself, so its children
					// hang directly under domainNode.
					this.insert_entry(0, root, domainNode, str, null);

					root.Dispose();

					return true;
				}
				catch (Exception ex)
				{
					domainNode.Nodes.Clear();
					throw ex;
				}
			}
		}
		/// <summary>
		/// Recursively mirrors a directory subtree under node and returns how many computer entries
		/// it added; a group's return value is the sum of its children's.
		/// </summary>
		private int insert_entry(int depth, DirectoryEntry dentry,
			TreeNodeEx node, string domain, string ou_path)
		{
			// Entries of this schema class add nothing and count 0.
			if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName,
				儻.凓.曓("ᵶᵹᵵᵺᵻᵼᵽᵾᵿᶀ")) == true) return 0;

			if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName,
				儻.凓.曓("ʮʭʰʯʬʱʦʲʳʥ")) == true)
			{
				TreeNodeEx wsnode = node.AddToNodes(get_name_string(dentry.Name));
				if (wsnode == null) return 0;
				wsnode.Type = 12;
				wsnode.ImageIndex = imageIndex_Delete;
				wsnode.SelectedImageIndex = imageIndex_Delete;

				// The name after '=' is the default DNS name; the first non-empty value of the
				// property below replaces it.
				String dnsname = get_name_string(dentry.Name);

				if (dentry.Properties[儻.凓.曓("鎎鎛钆鎃钅鎏鎓钇针鎗")] != null)
				{
					foreach (object item in dentry.Properties[儻.凓.曓("鎎鎛钆鎃钅鎏鎓钇针鎗")])
					{
						String tn = item.ToString();
						if (tn.Length <= 0)
							break;
						dnsname = tn;
						break;
					}
				}

				Workstation w = Workstation.FetchByDnsName(dnsname);
				if (w == null)
				{
					w = Workstation.CreateInstance();
					w.IsEmpty = true;
					w.WorkstationType = WorkstationTypeEnum.Computer;
					w.DisplayName = get_name_string(dentry.Name);
					w.DnsName = dnsname;
				}
				else
				{
					wsnode.ImageIndex = imageIndex_Device;
					wsnode.SelectedImageIndex = imageIndex_Device;
				}
				wsnode.Value = w;

				// Directory identity is written to both stored and placeholder workstations.
				w.ADName = domain;
				w.ADDentryName = dentry.Name;

				if (dentry.Properties[儻.凓.曓("૘૙૛ૡ૗ૠૐ૑૒ࣨ")] != null)
				{
					foreach (object item in dentry.Properties[儻.凓.曓("૘૙૛ૡ૗ૠૐ૑૒ࣨ")])
					{
						if (item.ToString().Length <= 0) break;

						String tn = item.ToString();
						if (tn.Length > 0) w.OS = tn;

						// When the OS text contains the marker, the entry becomes a Server with
						// the CamIn image; otherwise it stays a Computer.
						if (FastString.IndexOfCaseUnsensitive(w.OS,
							儻.凓.曓("ᙁᙆᙈᙀᙄᙊᙉᙋ")) < 0)
						{

							break;
						}

						w.WorkstationType = WorkstationTypeEnum.Server;
						wsnode.ImageIndex = imageIndex_CamIn;
						wsnode.SelectedImageIndex = imageIndex_CamIn;
						break;
					}
				}

				if (dentry.Properties[儻.凓.曓("㑵畟瘕爧愹瑚琳硗玡夯批⡜")] != null)
				{
					foreach (object item in dentry.Properties[儻.凓.曓("㑵畟瘕爧愹瑚琳硗玡夯批⡜")])
					{
						String tn = item.ToString();
						if (tn.Length <= 0)
							break;
						w.OS_Version = tn;
						break;
					}
				}

				if (dentry.Properties[儻.凓.曓("㍕")] != null)
				{
					foreach (object item in dentry.Properties[儻.凓.曓("㍕")])
					{

						// A description already present on a stored workstation is kept.
						if ((w.Description != null)
							&& (w.Description.Length != 0))
							break;

						String tn = item.ToString();
						if (tn.Length <= 0) break;

						w.Description = tn;
						break;
					}
				}

				if (dentry.Properties[儻.凓.曓("㍗")] != null)
				{
					foreach (object item in dentry.Properties[儻.凓.曓("㍗")])
					{

						// The cast needs a byte array, and the Guid constructor needs exactly 16
						// bytes. This block has no try, so either failure leaves insert_entry.
						byte[] guid_bytes = (byte[])item;
						if (guid_bytes == null) break;

						Guid guid=new Guid(guid_bytes);

						w.Guid = guid.ToString();
						break;
					}
				}

				// Runs only when no owner is set yet; the empty catch keeps whatever partial value
				// was written before an error.
				try
				{
					if ((w.OwnerPrincipalName == null) || (w.OwnerPrincipalName.Length==0))
					{
						if (dentry.Properties[儻.凓.曓("૘૙૛ૡ૗ૠૐ૑૒ࣨ")] != null)
						{
							foreach (object item in dentry.Properties[儻.凓.曓("ᙓᙔᙖᙒᙗᙠᙟ")])
							{
								if (item.ToString().Length <= 0) break;

								w.OwnerPrincipalName = item.ToString().ToUpper();

								{
									// For each marker, the text from just after its three
									// characters through the next separator is cut. For example,
									// pos 5 and pos2 12 give Remove(8, 5), dropping characters 8
									// to 12. With no later separator, the string is cut at the
									// marker. pos is then recomputed from another marker, and the
									// loop ends when that marker is absent.
									int pos = w.OwnerPrincipalName.IndexOf(儻.凓.曓("ᚬᚳ᚜"));
									while (pos >= 0)
									{
										int pos2 = w.OwnerPrincipalName.IndexOf(儻.凓.曓("ᚉ"), pos);

										if (pos2 > pos) w.OwnerPrincipalName = w.OwnerPrincipalName.Remove(pos + 3, pos2 - pos - 3 + 1);
										else w.OwnerPrincipalName = w.OwnerPrincipalName.Substring(0, pos);

										pos = w.OwnerPrincipalName.IndexOf(儻.凓.曓("ᚲᚭ᚜"));
									}
								}

								// The remaining markers are stripped, separators replaced, doubled
								// replacements collapsed and the result lower-cased.
								w.OwnerPrincipalName = w.OwnerPrincipalName.Replace(儻.凓.曓("ᚠᚬ᚜"), "");
								w.OwnerPrincipalName = w.OwnerPrincipalName.Replace(儻.凓.曓("ᚬᚳ᚜"), "");
								w.OwnerPrincipalName = w.OwnerPrincipalName.Replace(儻.凓.曓("ᚡᚡ᚜"), "");
								w.OwnerPrincipalName = w.OwnerPrincipalName.Replace(儻.凓.曓("ᚉ"), 儻.凓.曓("ᚋ"));
								w.OwnerPrincipalName = w.OwnerPrincipalName.Replace(儻.凓.曓("ᚋᚌ"), 儻.凓.曓("ᚋ"));
								w.OwnerPrincipalName = w.OwnerPrincipalName.ToLower();

								break;
							}
						}
					}
				}
				catch { }

				try
				{
					if (dentry.Properties[儻.凓.曓("૘૙૛ૡ૗ૠૐ૑૒ࣨ")] != null)
					{
						foreach (object item in dentry.Properties[儻.凓.曓("䢱ⴷⴷⴺⴺ螱茦")])
						{
							if (item.ToString().Length <= 0) break;

							String IP = item.ToString();
							// Replaces Hardwares with a single element built from the first value;
							// the surrounding try ignores any failure.
							w.Hardwares = new string[] { 儻.凓.曓("") + IP + "]" };

							break;
						}
					}
				}
				catch { }

				// A computer entry counts as 1 toward its parent group's total.
				return 1;
			}

			// At depth 0 no group node is made, so children attach to the passed node.
			TreeNodeEx groupNode = node;

			if (depth > 0)
			{
				groupNode = node.AddToNodes(get_name_string(dentry.Name));

				groupNode.Type = 11;

				if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName, 儻.凓.曓("⚁⚂⚄⚀⚆⚇")))
				{
					groupNode.ImageIndex = imageIndex_Failure;
					groupNode.SelectedImageIndex = imageIndex_Failure;
				}
				else
				{
					groupNode.ImageIndex = imageIndex_Transfer;
					groupNode.SelectedImageIndex = imageIndex_Transfer;
				}

				// ou_path here is still the parent's path; this entry's own name is appended only
				// afterward for its children.
				WorkstationGroup group = WorkstationGroup.CreateInstance();
				group.IsEmpty = true;

				group.ADName = domain;
				group.ADOUName = ou_path;
				group.ADDentryName = dentry.Name;

				groupNode.Value = group;
			}

			int count = 0;

			if (depth > 0)
			{
				// Joins entry names below the root with the separator. Root children at depth 1
				// get ADOUName null and pass "A" down; their children get "A" and pass "A" plus
				// the separator plus "B".
				ou_path += (!string.IsNullOrEmpty(ou_path)) ? 儻.凓.曓("ᚹ") : "";
				ou_path += dentry.Name;
			}

			foreach (DirectoryEntry child in dentry.Children)
			{
				count += insert_entry(depth + 1, child, groupNode, domain, ou_path);
			}

			// A group with no computers beneath it gets a final image chosen by schema class,
			// replacing the one set above.
			if ((depth > 0) && (count == 0))
			{
				if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName, 儻.凓.曓("헐헐")))
				{
					groupNode.ImageIndex = imageIndex_Warning;
					groupNode.SelectedImageIndex = imageIndex_Warning;
				}
				else
				{
					groupNode.ImageIndex = imageIndex_Ok;
					groupNode.SelectedImageIndex = imageIndex_Ok;
				}
			}

			return count;

		}
		/// <summary>
		/// Returns the text after the first '=', for example "a=b=c" gives "b=c". Null, empty or
		/// '='-free input comes back unchanged.
		/// </summary>
		private string get_name_string(string name)
		{
			if ((name == null) || (name.Length == 0)) return name;

			int i = name.IndexOf('=');
			if (i < 0) return name;

			return name.Substring(i + 1);
		}
		/// <summary>
		/// The delegate is created once and reused. BeginInvoke runs async_update_ad_domains on a
		/// pool thread, and its IAsyncResult is kept in AsyncCallsCache.
		/// </summary>
		private void init_tree()
		{
			refreshAdDelegate = (refreshAdDelegate ??
				new RefreshExpandDomainTreeDelegate(async_update_ad_domains));

			var call = refreshAdDelegate.BeginInvoke(null, null);

			AsyncCallsCache.Add(儻.凓.曓(""), call);
		}
		/// <summary>
		/// Runs on the UI thread and rebuilds the domain list under treeNodeEx6 from
		/// WaitCallWorkstationIPs.
		/// </summary>
		public void RefreshActiveDirectoryes()
		{
			((TreeNode)treeNodeEx6).Nodes.Clear();

			// Returns after clearing, leaving the list empty, while this field is null.
			if (戬 == null) return;

			for (int i=0;i < WaitCallWorkstationIPs.Length; ++i)
			{
				// Null, empty and one reserved name are skipped.
				if ((WaitCallWorkstationIPs[i] == null) ||
					(WaitCallWorkstationIPs[i].Length == 0) ||
					(WaitCallWorkstationIPs[i].ToUpper() == 儻.凓.曓("锚错锘锖"))) continue;

				TreeNodeEx node = treeNodeEx6.AddToNodes(
					WaitCallWorkstationIPs[i], 13);

				node.ImageIndex = imageIndex_Calendar;
				node.SelectedImageIndex = imageIndex_Calendar;

				// A single child lets the collapsed domain node show an expander before it is
				// loaded.
				node.AddToNodes(儻.凓.曓("ἬἧἦἥἠἣἢἡἜ"));

				((TreeNode)node).Collapse();
			}

			ReRefreshTree();
		}
		/// <summary>
		/// Runs on a pool thread; the domain list it fetches is read by RefreshActiveDirectoryes.
		/// </summary>
		private void async_update_ad_domains()
		{
			refreshWs = new RefreshActiveDirectoryesHandle(RefreshActiveDirectoryes);

			string my_id = null;
			BaseNetwork.GetDomainListCached(out WaitCallWorkstationIPs, out my_id);

			// Control.BeginInvoke needs a created handle, so the thread polls every 10 ms until
			// both form and tree exist.
			while ((this.Created == false) || (treeView.Created == false))
				Thread.Sleep(10);

			this.BeginInvoke(refreshWs);
		}
		/// <summary>
		/// Unless fl_update is set, it proceeds only while the node holds exactly one child with
		/// the expected text. That child is relabelled as a loading entry with a clock image.
		/// </summary>
		private void add_domain(TreeNodeEx domainNode, bool fl_update)
		{
			if (fl_update == false)
			{
				if ((domainNode.Nodes.Count != 1) ||
					(domainNode.Nodes[0].Text != 儻.凓.曓("⣝⣞⣚")))
					return;

				domainNode.Nodes[0].Text = TranslateText(儻.凓.曓("⯗⯞⯞⯊⯁⯟"));
				domainNode.Nodes[0].ImageIndex = imageIndex_ClockGrey;
				domainNode.Nodes[0].SelectedImageIndex = imageIndex_ClockGrey;
			}

			refreshWsDelegate = refreshWsDelegate ?? new RefreshActiveDirectoryesDelegate(async_add_domain);

			var call = refreshWsDelegate.BeginInvoke(domainNode, null, null);

			// The pending call is cached under a key plus the domain's text.
			AsyncCallsCache.Add(儻.凓.曓("ⴾⵄⵃ"), ((TreeNode)domainNode).Text, call);
		}
		/// <summary>
		/// Runs off the UI thread and fills a detached copy of the node so the live tree is not
		/// touched here. It returns true only when loading succeeds with stored or newly entered
		/// credentials.
		/// </summary>
		private bool async_add_domain(TreeNodeEx domainNode_to)
		{
			TreeNodeEx domainNode = new TreeNodeEx(((TreeNode)domainNode_to).Text);

			try
			{
				string domain = ((TreeNode)domainNode).Text;

				try
				{
					string user; string password;

					// The stored credentials are tried first.
					WorkTracer.Kernel.GetUserPassword(domain, out user, out password);

					try
					{
						if (load_ad_domain(domainNode, domain, user, password))
							return true;
					}
					catch (Exception err)
					{
						// load_ad_domain either returns true or throws. When the message contains
						// none of these texts, the error is shown and no credentials are asked
						// for; otherwise control falls through to the dialog.
						if (err.Message.ToLower().IndexOf(儻.凓.曓("")) < 0 &&
							err.Message.ToLower().IndexOf(儻.凓.曓("")) < 0 &&
							err.Message.ToLower().IndexOf(凃.掎(儻.凓.曓("鈎鍳鈕鉺鈘"
							+ "鉘鉼鍽鈃鉨鉤鉟鉛")).ToLower()) < 0)
						{
							// Called with null here, and called again with domainNode by the
							// finally block.
							RefreshExpandDomainTree(domainNode_to, null);
							domainNode.ImageIndex = imageIndex_DatesRange;
							domainNode.SelectedImageIndex = imageIndex_DatesRange;
							// Invoke marshals the selection change onto the UI thread.
							Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate { treeView.SelectedNode = domainNode; }));

							MessagesStream.ShowMessageError(this, err.Message,
								TranslateText(儻.凓.曓("衴褆衽褚袦袕褑蜾纴䔬䎸润㑎")) + 儻.凓.曓("ᙽᚋᙿ") + domain, true);
							return false;
						}
					}

					DlgUserPassword dlg = new DlgUserPassword();
					dlg.StartPosition = FormStartPosition.CenterParent;

					// ShowDialog runs on the UI thread while this thread blocks; any result but OK
					// gives false.
					if ((DialogResult)Invoke(new Func<DialogResult>(dlg.ShowDialog)) != DialogResult.OK) return false;

					try
					{
						if (load_ad_domain(domainNode, domain, dlg.UserName, dlg.Password))
						{
							user = dlg.UserName;
							password = dlg.Password;

							// Credentials are stored only after they have loaded the domain.
							WorkTracer.Kernel.SetUserPassword(domain, user, password);

							return true;
						}
					}
					catch (Exception err)
					{
						RefreshExpandDomainTree(domainNode_to, null);
						domainNode.ImageIndex = imageIndex_DatesRange;
						domainNode.SelectedImageIndex = imageIndex_DatesRange;
						Invoke(new Torbetra.Windows.Forms.VoidDelegate(delegate { treeView.SelectedNode = domainNode; }));

						MessagesStream.ShowMessageError(this, err.Message,
							TranslateText(儻.凓.曓("褯袞褱袮蝶䖬上菀㡔絨䕘㌮✺")) + 儻.凓.曓("ᙽᚋᙿ") + domain, true);
						return false;
					}

					return false;
				}
				catch
				{
					// Errors from credential lookup or the dialog are swallowed and reported as
					// false.
					return false;
				}
			}
			finally
			{
				// Runs on every exit, including the early returns, so the UI always receives the
				// detached node.
				RefreshExpandDomainTree(domainNode_to, domainNode);
			}
		}

		/// <summary>
		/// Same steps as the directory branch of load_domain, but entries go to
		/// AddActiveDirectoryTreeLdapEntry. It returns true, or clears the node and rethrows.
		/// </summary>
		private bool load_ad_domain(TreeNodeEx domainNode, string domain, string user, string password)
		{
			domainNode.Nodes.Clear();

			try
			{
				DirectoryEntry root = new DirectoryEntry(儻.凓.曓("铬厾呗䒢䴒祄稜揘ᒜᓞ") + domain, user, password);
				String str = root.Name;
				domainNode.Nodes.Clear();

				String str1 = null;

				foreach (object item in root.Properties[儻.凓.曓("䭆㍈")])
				{
					str1 += item;

					break;
				}

				if ((str1 != null) && (str1.Length > 0))
				{
					str = str1;
					str = str.Replace(儻.凓.曓("ᚡᚡ᚜"), "");
					str = str.Replace(儻.凓.曓("ᚉ"), 儻.凓.曓("ᚋ"));
				}

				this.AddActiveDirectoryTreeLdapEntry(0, root, domainNode, str, null);

				root.Dispose();

				return true;
			}
			catch (Exception ex)
			{
				domainNode.Nodes.Clear();
				throw ex;
			}
		}

	}
}
