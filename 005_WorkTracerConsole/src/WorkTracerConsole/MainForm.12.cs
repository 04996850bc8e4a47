/*
 * Imports directory users into nested employee groups and polls workstations over WMI from the
 * thread pool, driving a shared progress bar. It also sets up a local database on first run, and
 * saves or restores the interface language, window layout and tree state in files under the
 * configuration directory. Progress from each station's WMI callback goes through _WMIProgress and
 * _AddProgress, which move to the UI thread before _AddProgressA touches the bar. Tree expansion
 * state is collected into the same hashtable that Serialize fills and Deserialize reads back, so
 * the keys on both sides must stay in step.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.Serialization;
using Microsoft.Win32;
using System.Resources;
using System.Windows.Forms;
using System.Drawing.Imaging;

using CyraTia.DataBase;
using Torbetra.Windows.Forms;

using WorkTracer;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.AD;
using WorkTracer.Windows.WMI;


namespace WorkTracerConsole
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Импорт пользователей из Active Directory
		/// </summary>
		/// <param name="group_name"></param>
		private bool _Import(string group_name)
		{
			// Returns false without touching the database when the dialog is cancelled or yields
			// no selection; otherwise returns true, even if every user was skipped.
			ADUsersImport form = new ADUsersImport();
			if(form.ShowDialog()!=DialogResult.OK)
				return false;

			ADUsersImport.User[] users = form.GetSelectedUsers();
			if(users==null)
				return false;

			// Each user's Path is edited in place on the returned array, with the "CN=Users,"
			// fragment removed, before it is used as a group path.
			for(int xi=0;xi<users.Length;xi++)
			{
				if(users[xi]==null || users[xi].PrincipalName==null)
					continue;

				// With no group_name, the cleaned directory Path becomes the group. With a
				// group_name and more than one selected user, a non-empty Path is appended after
				// the separator character, so a single imported user always lands directly in
				// group_name. A null or empty result falls back to a translated default name.
				string group = group_name;
				if(group==null)
				// Определим группу относительно пути
				{
					if(users[xi].Path!=null) users[xi].Path = users[xi].Path.Replace("CN=Users,","");
					if(users[xi].Path!=null && users[xi].Path.Length>0)
						group = users[xi].Path;
					else
						group = TranslateText(((byte)13).ToASCIIString());
				}
				else
				{
					if(users[xi].Path!=null) users[xi].Path = users[xi].Path.Replace("CN=Users,","");
					if(users.Length>1 && !FastString.IsEmpty(users[xi].Path))
						group += ((char)0x5C).ToString()+users[xi].Path;
				}

				if(String.IsNullOrEmpty(group))
					group = TranslateText(((byte)13).ToASCIIString());
				// Определить группу
				EmployeeGroup leg = null;
				// Walks the path one segment at a time, finding or creating each group under the
				// previous one's ID, starting from root parent 0. Example: "Staff", separator,
				// "OU=Sales" looks up "Staff" under 0 and creates it if absent, then looks up
				// "OU=Sales" under Staff's ID. Empty segments are skipped, and leg ends as the
				// deepest group.
				string[] items = group.Split((char)0x5C);
				int parent_id = 0;
				foreach(string item in items)
				{
					if(String.IsNullOrEmpty(item))
						continue;
					leg = EmployeeGroup.FetchByName(item,parent_id);
					if(leg==null)
					{
						leg = EmployeeGroup.CreateInstance();
						leg.Name = item;
						leg.Parent = parent_id;
						leg.Save();
					}
					parent_id = leg.ID;
				}
				// leg stays null only when every segment was empty, in which case the user is not
				// imported.
				if(leg!=null)
				{
					// Проверим нет ли такого пользователя
					Query query = new Query(Employee.TypeObject);
					query.Condition = CriteriaCollection.OR;
					query.Condition.Add(Criteria.Operator(Employee.aAccounts,CriterionOperator.Like,new ParameterValue("%"+((byte)8).ASCIIString()+users[xi].PrincipalName+"%")));
					if(query.QueryRowsCount()<=0)
					{
						Employee em = Employee.CreateInstance();
						em.Accounts = new string[]{users[xi].PrincipalName};
						em.DisplayName = users[xi].DisplayName;
						em.Description = users[xi].Description;
						em.FirstName = users[xi].FirstName;
						em.LastName = users[xi].LastName;
						em.Company = users[xi].Company;
						em.Department = users[xi].Departament;
						em.Office = users[xi].Office;
						// A fixed terminator string is appended to Mail, Guids and Sids as stored.
						em.Mail = users[xi].Mail+((byte)13).ASCIIString();
						em.Guids = users[xi].Guid+((byte)13).ASCIIString();
						em.Sids = users[xi].Sid+((byte)13).ASCIIString();
						// The new employee is persisted by saving its group, and one info message
						// is shown per created employee.
						leg.Employees.Add(em);
						leg.Save();
						MessagesStream.ShowMessageInfo(null,em.DisplayName,StringTable.Get(((byte)12).ASCIIString()),true);
					}
				}
			}
			// The tree is reloaded once after the loop, whether or not anything was added.
			ReRefreshTree();
			return true;
		}

		/// <summary>
		/// Обработки присоединения WMI к рабочей станции
		/// </summary>
		/// <param name="scope">Сессия подключения к WMI</param>
		/// <param name="value">Текущюее положение в процентах(0.0-1.0)</param>
		/// <param name="cancel">Отменить</param>
		/// <param name="obj">объект вызывающий функцию</param>
		private void _WMIProgress(ManagementScope scope,float value,out bool cancel,object obj)
		{
			// cancel is assigned first so the out parameter is set on every path, including a null
			// scope; it mirrors the process-wide exit request.
			cancel = WorkTracer.Process.IsRequiredExit;
			if(scope==null)
				return;
			// Maps this station's 0–1 WMI progress into its slice of the overall bar. With four
			// stations 戜 is 0.25, so a value of 0.5 during the second station (戛 = 0.25) reports
			// 0.375.
			_AddProgress(value*this.戜+this.戛);
		}

		/// <summary>
		/// Запустить опрос рабочих станций
		/// </summary>
		private void _StartUpdates()
		{
			// Проверим что нет этого вызовы в стеке
			Type type = this.GetType();
			// The type name plus this message form a key; if AsyncCallsCache already holds it, the
			// call returns without queuing another poll.
			string message = ((byte)2).ASCIIString();
			if(WorkTracer.AsyncCallsCache.Check(type.ToString(),message))
				return;
			// Создадим новый обект для передачи
			ArrayList ws_list = new ArrayList(戒.ToArray());
			WorkTracer.AsyncCallsCache.Add(this.GetType().ToString(),message,null);
			// Запустим опрос
			ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(RefreshWorkstationsThread),ws_list);
		}

		/// <summary>
		/// Обновить состояние раб.станции
		/// </summary>
		private void _UpdateWSState(ArrayList ws_list)
		{
			// A null or empty list returns before any progress is shown, which also avoids
			// dividing by zero below.
			if(ws_list==null || ws_list.Count==0)
				return;
			this.戛 = 0;
			// Each station gets an equal share of 1/Count of the bar; 戛 starts at 0 and grows by
			// that share after every station.
			this.戜 = 1.0f/ws_list.Count;

			try
			{
				for(int xi=0;xi<ws_list.Count;xi++)
				{
					// Exit is checked before each station, before connecting and before updating.
					// Returning early leaves the bar showing and skips the tree refresh.
					if(WorkTracer.Process.IsRequiredExit)
						return;
					_AddProgress(this.戛);
					try
					{
						if(WorkTracer.Process.IsRequiredExit)
							return;
						Workstation ws = (Workstation)ws_list[xi];
						if(ws==null)
							continue;
						MessagesStream.Message(StringTable.Get(((byte)18).ASCIIString())+((byte)7).ASCIIString()+ws.DnsName);
						// Создаем сессию к WMI
						string error;
						bool wmi_connected = false;
						// Подключаемся к WMI
						ManagementScopeEx scope = WMICommon.ConnectToWMI(this,ws.DnsName,out error,out wmi_connected);
						// A failed connection is reported with the workstation's DNS name, and the
						// loop moves on to the next station.
						if(scope==null)
						{
							// Проверка ошибки
							MessagesStream.MessageError(error,StringTable.Get(((byte)18).ASCIIString())+((byte)7).ASCIIString()+ws.DnsName);
							continue;
						}

						if(WorkTracer.Process.IsRequiredExit)
							return;
						
						// Update reports progress through _WMIProgress, which also passes the exit
						// request back as cancel; a success message is logged only when Update
						// returns true.
						if(ws.Update(scope,null,new WMICommon.ProgressHandle(_WMIProgress),null))
						{
							MessagesStream.Message(StringTable.Get(((byte)6).ASCIIString()),StringTable.Get(((byte)18).ASCIIString())+((byte)7).ASCIIString()+ws.DnsName);
						}
					}
					finally
					{
						// Runs on continue and return as well, so the offset stays in step with
						// the station index.
						this.戛 += this.戜;
					}
				}
			}
			catch{}
			// An exception escaping any station ends the whole loop through the empty catch. After
			// that the bar is hidden and the tree reloaded, just as on normal completion.
			_AddProgress(-1.0f);
			ReRefreshTree();
		}

		/// <summary>
		/// Добавить прогресс
		/// </summary>
		protected void _AddProgress()
		{
			// Any negative value hides and resets the bar, so this overload is the shortcut for
			// finishing.
			_AddProgress(-1.0f);
		}

		/// <summary>
		/// Добавить прогресс
		/// </summary>
		/// <param name="progress">Прогресс от 0.0 до 1.0</param>
		protected void _AddProgress(float progress)
		{
			Torbetra.Windows.Forms.VoidDelegate func = null;
			ProgressReporter ag = new ProgressReporter();
			ag.progress = progress;
			ag.Owner = this;

			// Off the UI thread, a delegate bound to the reporter's method runs through Invoke,
			// which blocks the caller until the form's thread has executed it. On the UI thread,
			// _AddProgressA is called directly.
			if(InvokeRequired)
			{
				if(func==null) func = new VoidDelegate(ag.捇);
				Invoke(func);
			}
			else
				_AddProgressA(ag.progress);
		}

		/// <summary>
		/// Добавить значение прогресбара
		/// </summary>
		/// <param name="progress"></param>
		private void _AddProgressA(float progress)
		{
			// Negative input hides the bar and resets it to 0; values above 1 are clamped to 1.
			if(progress<0)
			{
				if(progressBar1.Visible)	progressBar1.Hide();
				progressBar1.Value = 0;
				return;
			}
			else if(progress>1) progress = 1;
			if(!progressBar1.Visible) progressBar1.Show();
			// Scales into the bar's range and truncates; with Minimum 0 and Maximum 100, 0.375
			// becomes 37.
			progressBar1.Value = (int)(((float)progress)*(progressBar1.Maximum-progressBar1.Minimum))+progressBar1.Minimum;
		}

		/// <summary>
		/// Установить параметры для БД
		/// </summary>
		public bool InitializeDataBase()
		{
			我 = ((byte)8).ASCIIString();
			Configuration.InitializeProcessor();

			// The flag starts false and becomes true only when the user table already exists or
			// the local database was rebuilt and seeded; any exception in the outer block resets
			// it.
			iPaddressHasBeenIndicated = false;
			CyraTia.DataBase.User u = CyraTia.DataBase.User.CreateInstance();
			try
			{
				// Проверим таблицы базы
				if(u.IsTableExist)
				{
					iPaddressHasBeenIndicated = true;
				}
				else if(Configuration.Settings.UseLocalDateBaseConnection)
				{
					// Создадим новую БД
					this.Enabled = false;
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					// Обновление базы данных
					string name = null;
					try
					{
						// The configured name is kept aside while a fixed name is installed.
						// Within this branch UseLocalDateBaseConnection is true, so drop and
						// create both use the fixed name. The kept name is then restored, saved,
						// and the processor reinitialized before BaseObject.CreateAllObjects.
						name = Configuration.Settings.DateBaseName;
						Configuration.Settings.DateBaseName = ((byte)9).ASCIIString();
						Configuration.InitializeProcessor();
						DataBaseQuery dbq = new DataBaseQuery();
						try
						{
							// Drop failures are ignored so that creation still runs when there is
							// nothing to drop.
							dbq.DropDataBase(Configuration.Settings.UseLocalDateBaseConnection? ((byte)9).ASCIIString() : name);
						}
						catch{}
						dbq.CreateDataBase(Configuration.Settings.UseLocalDateBaseConnection? ((byte)9).ASCIIString() : name);
						Configuration.Settings.DateBaseName = name;
						Configuration.Settings.Save();
						Configuration.InitializeProcessor();
						BaseObject.CreateAllObjects();
					}
					catch(Exception ee)
					{
						// A rebuild failure is logged and reported, but the seeding below still
						// runs.
						MessagesStream.Exception(ee);
						MessagesStream.MessageError(((byte)16).ASCIIString());
					}

					// Seeds three root groups with parent 0 and the same string-table name: one
					// for workstations, one for employees and one for SNMP devices. They hold this
					// machine as a workstation and the current Windows user as an employee.
					WorkstationGroup workstation_group = WorkstationGroup.CreateInstance();
					workstation_group.Name = StringTable.Get(((byte)12).ASCIIString());
					workstation_group.Parent = 0;
					EmployeeGroup employee_group = EmployeeGroup.CreateInstance();
					employee_group.Name = StringTable.Get(((byte)12).ASCIIString());
					employee_group.Parent = 0;
					SnmpDeviceGroup snmp_device_group = SnmpDeviceGroup.CreateInstance();
					snmp_device_group.Name = StringTable.Get(((byte)12).ASCIIString());
					snmp_device_group.Parent = 0;

					// Добавим информацию о текущей рабочей станции
					Workstation node = Workstation.CreateInstance();
					node.DisplayName = System.Environment.MachineName;
					node.DnsName = System.Environment.MachineName;
					workstation_group.Workstations.Add(node);

					// Добавить информацию о пользователе
					Employee employee = Employee.CreateInstance();
					employee.DisplayName = System.Environment.UserName;
					// The account text joins the user name and domain between fixed strings.
					employee.AccountsStr = System.Environment.UserName+((byte)1).ASCIIString()+System.Environment.UserDomainName+((byte)2).ASCIIString();
					employee_group.Employees.Add(employee);

					// Вставим узлы в текущую БД
					try
					{
						// Child objects are saved through their groups. An exception stops the
						// remaining saves in this block and is shown, and startup continues.
						workstation_group.Save();
						employee_group.Save();
						snmp_device_group.Save();
					}
					catch(Exception ee)
					{
						Torbetra.Windows.Forms.ExceptionsHandler.Exception(this,ee);
					}

					// Обновить данные
					WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
					ControlAsynkTools.SetControlEnable(this,this,true);
					this.Cursor = Cursors.Default;
					iPaddressHasBeenIndicated = true;
				}

				// О том что БД открыта и готова
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpened(((byte)10).ASCIIString());
			}
			catch(Exception ee)
			{
				// Any exception, including one from the table check, is reported through
				// OnDBOpenError with its message appended. OnDBOpened is raised even when the
				// table was missing and no local connection was configured.
				iPaddressHasBeenIndicated = false;
				WorkTracer.Data.WorkTracerDataBaseTools.OnDBOpenError(((byte)11).ASCIIString()+ee.Message);
			}
			// Returns true on every path; the outcome shows only through the events and
			// iPaddressHasBeenIndicated.
			return true;
		}

		// Установить EnvironmentLanguage
		private void _SaveLanguage(string name)
		{
			// Does nothing for a null name or a missing configuration directory; write errors are
			// swallowed.
			try
			{
				if(name==null)
					return;
				// Найдем папку
				string dir = Configuration.ConfigureDirectory;
				if(!Directory.Exists(dir))
					return;
				// Запишем файл
				string filename = dir+((byte)13).ASCIIString()+((byte)4).ASCIIString();
				// LoadLanguage reads the same file name back. Write adds no newline, so the stored
				// text reaches CreateSpecificCulture unchanged.
				StreamWriter streamWriter = new StreamWriter(filename,false);
				// Запишем класс
				streamWriter.Write(name);
				streamWriter.Close();
			}
			catch{}
		}

		// Загрузить EnvironmentLanguage
		public static void LoadLanguage()
		{
			// The static flag is set before any work, so the body runs at most once per process,
			// even when the file is missing or fails to parse.
			if(戞)
				return;
			戞 = true;
			try
			{
				// Найдем папку
				string dir = Configuration.ConfigureDirectory;
				if(!Directory.Exists(dir))
					return;
				// Откроем файл
				string filename = dir+((byte)13).ASCIIString()+((byte)4).ASCIIString();
				if(!File.Exists(filename)) // Проверим не отключили ли мы настройку
					return;
				StreamReader streamReader = new StreamReader(filename);
				string name = streamReader.ReadToEnd();
				streamReader.Close();
				// Установим Environment.CurrentCulture;
				if(name!=null)
				{
					// An unknown culture name throws and is swallowed, leaving the cultures
					// unchanged. Only the calling thread's culture and UI culture are set, and
					// then passed to TrSetLanguage.
					System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture(name);
					if(ci!=null)
					{
						Thread.CurrentThread.CurrentCulture = ci;
						Thread.CurrentThread.CurrentUICulture = ci;
						WorkTracer.Tools.TrSetLanguage(ci);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Serialize
		/// </summary>
		private void Serialize()
		{
			// Expansion state is gathered first; on failure an empty table is used so the window
			// settings below are still written.
			Hashtable ht = null;
			try
			{
				ht = _GetNodeExpands();
			}
			catch(Exception ee)
			{
				WorkTracer.MessagesStream.Exception(ee);
				ht = new Hashtable();
			}
			// Формируем данные
			string dir = Configuration.ConfigureDirectory;
			if(!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			string filename = dir+((byte)13).ASCIIString()+((byte)5).ASCIIString();
			try
			{
				// The application key table is written to its own file, separate from the
				// form-state file.
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				StreamWriter _StreamWriter = new StreamWriter(filename);
				formatter.Serialize(_StreamWriter.BaseStream,NetworkManager.ApplicationKeyCollection.hashtable);
				_StreamWriter.Close();
			}
			catch(Exception ee)
			{
				WorkTracer.MessagesStream.Exception(ee);
				WorkTracer.MessagesStream.MessageError(ee.Message);
			}
			// Сохранет состояние формы
			filename = dir+((byte)13).ASCIIString()+((byte)6).ASCIIString();
			try
			{
				// These keys are two-character strings, while _GetNodeExpands keys its entries by
				// integer path hashes, so the two sets cannot collide in one table. Deserialize
				// reads the same keys back.
				ht["01"] = this.Location.X;
				ht["00"] = this.Location.Y;
				ht["11"] = this.Size.Width;
				ht["10"] = this.Size.Height;
				ht["20"] = this.WindowState;
				ht["30"] = this.splitter1.SplitPosition;
				ht["60"] = this.懆;
				ht["40"] = this.懅;
				ht["50"] = this.文预览_工作站;
				ht["70"] = this.u_suffix;
				ht["80"] = this.n_suffix;
				ht["81"] = this.fio_suffix;
				ht["83"] = this.menuItem13.Checked;
				ht["84"] = this.menuItem19.Checked;
				ht["04"] = this.兯;
				ht["90"] = this.择();
				ht["82"] = this.兰;
				ht["A0"] = this.拯();

				IViewStateSerialize stateSerialize = null;
				stateSerialize = pageWorkstation;
				// View state is stored only for pages that are non-null.
				if(stateSerialize!=null)
					ht["86"] = stateSerialize.ViewState;
				stateSerialize = pageEmployee;
				if(stateSerialize!=null)
					ht["87"] = stateSerialize.ViewState;
				stateSerialize = pageConfigure;
				if(stateSerialize!=null)
					ht["85"] = stateSerialize.ViewState;

				ht["88"] = Kernel.UsersSerialize();
			}
			catch(Exception ee)
			{
				WorkTracer.MessagesStream.Exception(ee);
			}
			// Сохраняем настройки
			try
			{
				// If filling the table failed part-way, the keys already set are still written.
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				StreamWriter _StreamWriter = new StreamWriter(filename);
				formatter.Serialize(_StreamWriter.BaseStream,ht);
				_StreamWriter.Close();
			}
			catch(Exception ee)
			{
				WorkTracer.MessagesStream.Exception(ee);
			}
			ht.Clear();
		}

		/// <summary>
		/// Задать автоматическое состояние при загрузки формы из файла
		/// </summary>
		private void NormalLoadState()
		{
			// Fallback applied on every path in Deserialize where saved state is missing or
			// unreadable.
			this.懅 = true;
			this.treeNodeEx5.Expand();
			this.treeNodeEx11.Expand();
			this.WindowState = FormWindowState.Maximized;
			this.pageWorkstation.tabControl.EnableShowTabText = false;
		}

		/// <summary>
		/// Deserialize
		/// </summary>
		private void Deserialize()
		{
			// With no configuration directory neither file can exist, so the defaults apply at
			// once.
			string dir = Configuration.ConfigureDirectory;
			if(!Directory.Exists(dir))
			{
				NormalLoadState();
				return;
			}

			// Откроем настройки
			string filename = dir+((byte)13).ASCIIString()+((byte)5).ASCIIString();
			// The key table loads independently; a failure here is shown, but the form-state file
			// is still read.
			try
			{
				if(File.Exists(filename))
				{
					IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					StreamReader _StreamReader = new StreamReader(filename);
					NetworkManager.ApplicationKeyCollection.hashtable = (Hashtable)formatter.Deserialize(_StreamReader.BaseStream);
					_StreamReader.Close();
				}
			}
			catch(Exception ee)
			{
				MessagesStream.MessageError(ee.Message);
			}

			// Откроем файл
			filename = dir+((byte)13).ASCIIString()+((byte)6).ASCIIString();
			if(!File.Exists(filename))
			{
				NormalLoadState();
				return;
			}
			Hashtable hashtable = null;
			if(!File.Exists(filename))
			{
				NormalLoadState();
				return;
			}
			try
			{
				IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				System.IO.Stream stream = new System.IO.FileStream(filename,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
				hashtable = (Hashtable)formatter.Deserialize(stream);
				stream.Close();
			}
			catch
			{
				// Unreadable state falls back to defaults and skips every later restore step.
				NormalLoadState();
				return;
			}
			if(hashtable==null)
			{
				NormalLoadState();
				return;
			}
			try
			{
				// The casts throw on a missing key (null cannot unbox to int) or a different
				// stored type, which also falls back to defaults. A minimized window, or a size
				// under 100 in either dimension, reopens maximized; for example, a saved 80×600
				// window is maximized.
				this.Location = new Point((int)hashtable["01"],(int)hashtable["00"]);
				this.Size = new Size((int)hashtable["11"],(int)hashtable["10"]);
				this.WindowState = (FormWindowState)hashtable["20"];
				if(this.WindowState==FormWindowState.Minimized || this.Size.Width<100 || this.Size.Height<100)
					this.WindowState = FormWindowState.Maximized;
			}
			catch
			{
				NormalLoadState();
				return;
			}
			// From here each setting is restored in its own try, so one missing or mistyped entry
			// leaves the others intact.
			try
			{
				this.懅 = (bool)hashtable["40"];
			}
			catch{}
			try
			{
				this.文预览_工作站 = (bool)hashtable["50"];
				this.toolStripMenuItem17.Checked = this.文预览_工作站;
			}
			catch{}
			try
			{
				this.戗 = (int)hashtable["30"];
				this.splitter1.SplitPosition = this.戗;
			}
			catch{}
			try
			{
				this.懆 = (bool)hashtable["60"];
				this.toolStripMenuItem12.Checked = this.懆;
			}
			catch{}
			// Восстановим информацию о панелях
			try
			{
				this.u_suffix = (string)hashtable["70"];
				this.n_suffix = (string)hashtable["80"];
				this.fio_suffix = (string)hashtable["81"];
			}
			catch{}
			// Runs after the suffix fields have been read from the same table.
			_RestoreNodeExpands(hashtable);
			try
			{
				// These six settings share one try, so a failure leaves the later ones in this
				// block unapplied.
				this.menuItem13.Checked = (bool)hashtable["83"];
				this.menuItem19.Checked = (bool)hashtable["84"];
				this.兯 = (bool)hashtable["04"];
				this.拨((string)hashtable["90"]);
				this.兰 = (bool)hashtable["82"];
				this.拮((string)hashtable["A0"]);
			}
			catch{}
			try
			{
				Kernel.UsersDeSerialize(hashtable["88"] as string);
			}
			catch{}
			try
			{
				// Восстановим состояние интерфейса
				IViewStateSerialize stateSerialize = null;
				// Only the workstation and employee pages get their view state back; "as string"
				// gives null for a missing key instead of throwing.
				stateSerialize = pageWorkstation;
				if(stateSerialize!=null)
					stateSerialize.ViewState = hashtable["86"] as string;
				stateSerialize = pageEmployee;
				if(stateSerialize!=null)
					stateSerialize.ViewState = hashtable["87"] as string;
			}
			catch{return;}
		}

		/// <summary>
		/// Собрать состояние раскрытия узлов дерева
		/// </summary>
		/// <returns></returns>
		private Hashtable _GetNodeExpands()
		{
			Hashtable p_TreeNodeBoasd = new Hashtable();
			try
			{
				// The fields are cleared so paths from an earlier collection do not carry over;
				// u_suffix then takes the selected node's path.
				this.u_suffix = null;
				this.n_suffix = null;
				this.fio_suffix = null;
				this.rtnr = null;
				this.runr = null;
				this.em = null;

				// Получаем раскрытые узлы
				if(this.treeView.SelectedNode!=null)
					this.u_suffix = this.treeView.SelectedNode.FullPath;

				// Every root is walked depth-first; the result maps FullPath.GetHashCode() to
				// IsExpanded.
				for(int xi=0;xi<this.treeView.Nodes.Count;xi++)
				{
					_CollectNodeExpands(p_TreeNodeBoasd,this.treeView.Nodes[xi]);
				}
			}
			catch{}
			return p_TreeNodeBoasd;
		}

		/// <summary>
		/// Собрать состояние раскрытия узла и его потомков
		/// </summary>
		/// <param name="node_expands"></param>
		/// <param name="node"></param>
		private void _CollectNodeExpands(Hashtable node_expands,System.Windows.Forms.TreeNode node)
		{
			try
			{
				// Because the walk is pre-order, n_suffix ends as the first visible node's path
				// and fio_suffix as the last.
				if(node.IsVisible && this.n_suffix==null)
					this.n_suffix = node.FullPath;
				if(node.IsVisible)
					this.fio_suffix = node.FullPath;
				// Hashtable.Add throws on a key already present, from the same full path or an
				// equal hash. The try drops only that entry, and the recursion below still visits
				// its children.
				node_expands.Add(node.FullPath.GetHashCode(),node.IsExpanded);
			}
			catch{}
			if(node.Nodes==null)
				return;
			for(int xi=0;xi<node.Nodes.Count;xi++)
			{
				_CollectNodeExpands(node_expands,node.Nodes[xi]);
			}
		}

		/// <summary>
		/// Восстановить состояние раскрытия узлов дерева
		/// </summary>
		/// <param name="node_expands"></param>
		private void _RestoreNodeExpands(Hashtable node_expands)
		{
			try
			{
				// An exception from NodeExpandMark stops the remaining roots, but the selection
				// below is still applied.
				for(int xi=0;xi<this.treeView.Nodes.Count;xi++)
				{
					NodeExpandMark(node_expands,this.treeView.Nodes[xi]);
				}
			}
			catch{}
			// rtnr becomes the selection, and a null value clears it; runr is scrolled into view
			// only when non-null.
			this.treeView.SelectedNode = this.rtnr;
			if(this.em!=null)
				this.em.EnsureVisible();
			if(this.runr!=null)
				this.runr.EnsureVisible();
		}
	}
}
