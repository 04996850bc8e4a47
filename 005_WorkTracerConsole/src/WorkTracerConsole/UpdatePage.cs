/*
 * A Windows Forms control that lists the product's update entries in a list view and drives
 * checking for and downloading updates through an UpdateClient Client. The constructor builds the
 * child controls, then InitImages sets up columns and localized texts and renders an empty
 * XmlDocument as a placeholder row. The check and download buttons start their work with
 * Delegate.BeginInvoke on a thread-pool thread; those methods fetch the update list into the
 * shared _UpdateXMLDocument field and post rendering and progress back to the UI thread with
 * Control.BeginInvoke. The download path then saves each listed file to a temp file, copies it
 * into place or beside the target under a marked name, and finally renames the marked files with
 * Invoice_Upgrade_GetOldFiles. SetEmptyPage can instead fill the same list with plugin rows whose
 * checkboxes write back to an editor control.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using UpdateSupport;
using UpdateClient;
using System.Resources;

namespace WorkTracerConsole
{
	internal class UpdatePage : WorkTracer.Windows.Forms.UserControl
	{
		/// <summary>
		/// Set to true by UpdateXMLDocument when the update root's latest-version attribute sorts
		/// after AppState.Version under string.CompareTo; CheckForUpdates reads it to decide
		/// whether to enable the download button.
		/// </summary>
		private bool new_version_present = false;
		/// <summary>
		/// The most recently fetched or parsed update list, replaced on background threads by
		/// CheckForUpdates and ReadObjects and read by downloadButton_Click and the renderer.
		/// </summary>
		private System.Xml.XmlDocument _UpdateXMLDocument = null;
		private System.ComponentModel.IContainer components = null;
        private WorkTracer.Windows.Forms.Button settingsButton;
        private System.Windows.Forms.Label leftSeparator;
        private System.Windows.Forms.Label rightSeparator;
        private WorkTracer.Windows.Forms.Button checkButton;
        private WorkTracer.Windows.Forms.Button downloadButton;
        private System.Windows.Forms.ProgressBar progressBar;
        private WorkTracer.Windows.Forms.ListView listView;
        /// <summary>
        /// Index returned by listView.Images.Add in InitImages; used to mark the row of the newest
        /// version.
        /// </summary>
        private int newVersionImageIndex;
        /// <summary>
        /// Set by SetEmptyPage, including to null; ItemCheckChangedHandler forwards checkbox
        /// changes to it only while it is non-null.
        /// </summary>
        private App.Scanning.EmployeeEditorControl editorPage;
        /// <summary>
        /// The three delegate fields are created on first use and then reused for every later call.
        /// </summary>
        private UpdateXmlDocumentHandler del;
        private CheckForUpdatesHandler checkForUpdatesD;
        private ReadObjectsHandler readObjectsD;
        /// <summary>
        /// The initial 1 is replaced by the index that InitImages gets back from
        /// listView.Images.Add.
        /// </summary>
        private int productImageIndex = 1;

		public UpdatePage()
		{
			// INITIALIZECOMPONENT must run first because InitImages reads and writes listView and
			// the buttons it creates.
			INITIALIZECOMPONENT();
			this.Dock = DockStyle.Fill;
			InitImages();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void INITIALIZECOMPONENT()
		{
			// Keyed on the UpdatePage type so GetObject resolves the button images from this
			// control's resources.
			System.Resources.ResourceManager manager = 
				new System.Resources.ResourceManager(typeof(UpdatePage));

			this.listView = new WorkTracer.Windows.Forms.ListView();
			this.checkButton = new WorkTracer.Windows.Forms.Button();
			this.settingsButton = new WorkTracer.Windows.Forms.Button();
			this.downloadButton = new WorkTracer.Windows.Forms.Button();
			this.leftSeparator = new System.Windows.Forms.Label();
			this.rightSeparator = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
			// Layout is suspended while the children are configured and resumed once at the end
			// without forcing a layout pass.
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView.Name = e_string.Strings.Decode("");
			this.listView.Location = new System.Drawing.Point(8, 8);
			// The list spans x 8 to 568 and y 8 to 416 inside the 576 by 448 control, leaving an
			// 8-pixel margin and room for the button row at y 420.
			this.listView.Size = new System.Drawing.Size(560, 408);
			this.listView.TabIndex = 0;
			this.listView.Text = e_string.Strings.Decode("");
			this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.CustomExcel;
			this.listView.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
			this.listView.ColumnHeight = 22;
			this.listView.ItemHeight = 21;
			this.listView.ColumnFont = new System.Drawing.Font(e_string.Strings.Decode(""),10);
			this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(0,0,0);
			this.listView.ItemTextColor = System.Drawing.Color.FromArgb(0,0,0);
			this.listView.CommentHeight = 24;
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView.EnableMultiSelect = false;
			this.listView.Editable = false;
			this.listView.Image = null;
			this.listView.FirstColor = System.Drawing.Color.DarkGray;
			this.listView.SecondColor = System.Drawing.Color.DarkGray;
			this.listView.SelectedColor = System.Drawing.Color.FromArgb(200, 200, 208, 225);
			// Checkbox toggles on plugin rows reach ItemCheckChangedHandler through this
			// subscription.
			this.listView.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(ItemCheckChangedHandler);
			// 
			// checkButton
			// 
			this.checkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkButton.BackColor = System.Drawing.SystemColors.Control;
			this.checkButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.checkButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.checkButton.SecondColor = System.Drawing.Color.DarkGray;
			// The button row is laid out by hand: check at x 9 to 169, a 2-pixel separator at 174,
			// download at 180 to 340, a separator at 345, settings at 351 to 511.
			this.checkButton.Location = new System.Drawing.Point(9, 420);
			this.checkButton.Size = new System.Drawing.Size(160, 22);
			this.checkButton.TabIndex = 6;
            this.checkButton.Image = (System.Drawing.Image)manager.GetObject(e_string.Strings.Decode(""));
			this.checkButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.checkButton.Name = e_string.Strings.Decode("Ư");
			this.checkButton.Text = e_string.Strings.Decode("ư");
			this.checkButton.Click += new System.EventHandler(checkButton_Click);
			// 
			// settingsButton
			// 
			this.settingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.settingsButton.BackColor = System.Drawing.SystemColors.Control;
			this.settingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.settingsButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.settingsButton.SecondColor = System.Drawing.Color.DarkGray;
			this.settingsButton.Location = new System.Drawing.Point(351, 420);
			this.settingsButton.Size = new System.Drawing.Size(160, 22);
			this.settingsButton.TabIndex = 7;
			this.settingsButton.Image = (System.Drawing.Image)manager.GetObject(e_string.Strings.Decode(""));
			this.settingsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.settingsButton.Name = e_string.Strings.Decode("Ƥ");
			this.settingsButton.Text = e_string.Strings.Decode("ƥ");
			this.settingsButton.Click += new System.EventHandler(settingsButton_Click);
			// 
			// downloadButton
			// 
			this.downloadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.downloadButton.BackColor = System.Drawing.SystemColors.Control;
			this.downloadButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.downloadButton.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.downloadButton.SecondColor = System.Drawing.Color.DarkGray;
			this.downloadButton.Location = new System.Drawing.Point(180, 420);
			this.downloadButton.Size = new System.Drawing.Size(160, 22);
			this.downloadButton.TabIndex = 6;
			this.downloadButton.Image = (System.Drawing.Image)manager.GetObject(e_string.Strings.Decode(""));
			this.downloadButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.downloadButton.Name = e_string.Strings.Decode("Ƣ");
			this.downloadButton.Text = e_string.Strings.Decode("ƣ");
			this.downloadButton.Click += new System.EventHandler(downloadButton_Click);
			// 
			// leftSeparator
			// 
			this.leftSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.leftSeparator.BackColor = System.Drawing.SystemColors.Control;
			this.leftSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.leftSeparator.Location = new System.Drawing.Point(174, 420);
            this.leftSeparator.Name = e_string.Strings.Decode("Ƨ");
			this.leftSeparator.Size = new System.Drawing.Size(2, 23);
			this.leftSeparator.TabIndex = 8;
			// 
			// rightSeparator
			// 
			this.rightSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rightSeparator.BackColor = System.Drawing.SystemColors.Control;
			this.rightSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.rightSeparator.Location = new System.Drawing.Point(345, 420);
            this.rightSeparator.Name = e_string.Strings.Decode("ƨ");
			this.rightSeparator.Size = new System.Drawing.Size(2, 23);
			this.rightSeparator.TabIndex = 8;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // Anchored bottom-right and kept hidden until RealSetProgress receives a non-negative
            // value.
            this.progressBar.Location = new System.Drawing.Point(416, 397);
            this.progressBar.Name = e_string.Strings.Decode("Ʀ");
            this.progressBar.Size = new System.Drawing.Size(143, 13);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 9;
            this.progressBar.Visible = false;
			// 
			// UpdatePage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.leftSeparator);
			this.Controls.Add(this.settingsButton);
			this.Controls.Add(this.checkButton);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.downloadButton);
			this.Controls.Add(this.rightSeparator);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = e_string.Strings.Decode("Ʃ");
            this.Size = new System.Drawing.Size(576, 448);
			this.ResumeLayout(false);

		}
		#endregion


		#region ListView
		/// <summary>
		/// Adds the two row images first so their indexes are known before any row is rendered,
		/// then four columns of 150, 70, 70 and 300 pixels, 590 in total.
		/// </summary>
		protected void InitImages()
		{
            newVersionImageIndex = listView.Images.Add(Localization.GetImage(e_string.Strings.Decode("Ѫ")));
            productImageIndex = listView.Images.Add(Localization.GetImage(e_string.Strings.Decode("ѫ")));

            listView.Columns.Add(Localization.Translate(e_string.Strings.Decode("Ѭ")), 150);
            listView.Columns.Add(Localization.Translate(e_string.Strings.Decode("ѭ")), 70);
            listView.Columns.Add(Localization.Translate(e_string.Strings.Decode("Ѯ")), 70);
            listView.Columns.Add(Localization.Translate(e_string.Strings.Decode("ѯ")), 300);

            // The designer texts act as keys; each is replaced by its Localization.Translate
            // result after construction.
            listView.Text = Localization.Translate(listView.Text);
            checkButton.Text = Localization.Translate(checkButton.Text);
            downloadButton.Text = Localization.Translate(downloadButton.Text);
            settingsButton.Text = Localization.Translate(settingsButton.Text);
            // Download stays disabled until CheckForUpdates finds a newer version and enables it.
            downloadButton.Enabled = false;

            // Without an enabled license both online actions are blocked; the download button is
            // already disabled above.
            if (AppState.License.IsEnable == false)
            {
                checkButton.Enabled = false;
                settingsButton.Enabled = false;
            }

            try
            {
                // A new XmlDocument has no child nodes, so UpdateXMLDocument takes its placeholder
                // branch and shows a single row with the current version.
                _UpdateXMLDocument = new System.Xml.XmlDocument();

                UpdateXMLDocument(_UpdateXMLDocument);
            }
            catch
            {
                // If creating or rendering the document throws, rendering null gives the same
                // placeholder row.
                UpdateXMLDocument(null);
            }

	}

		/// <summary>
		/// Stores the editor before the null check, so passing null also stops
		/// ItemCheckChangedHandler from forwarding changes, and returns false in that case.
		/// </summary>
		public bool SetEmptyPage(App.Scanning.EmployeeEditorControl emp_page)
		{
            editorPage = emp_page;
            if (emp_page == null)
            {
                return false;
            }

			listView.Items.Clear();

			string[] titles = null;
			string[] vals = null;
			Image[] images = null;
            bool[] states = null;


            // GetPluginsInfo fills four parallel arrays; the loop below indexes vals, images and
            // states by the titles index, so each must be at least as long as titles.
            emp_page.GetPluginsInfo(out titles, out vals, out images, out states);

			if(titles == null)
			{
				// A null titles array leaves the list empty, since it was already cleared.
				return false;
			}

			for(int i=0;i<titles.Length;i++)
			{
				int cur = listView.Items.Add(
					new string[]{titles[i],vals[i]});
				// Each row's image is added to the list's image collection and the returned index
				// is attached to that row.
				int img = listView.Images.Add(images[i]);

				listView.Items[cur].ImageIndex = img;
				// The bool state becomes the row value, and ValueType CheckBox shows it as a
				// checkbox; ItemCheckChangedHandler casts it back to bool.
				listView.Items[cur].Value = states[i];
				listView.Items[cur].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.CheckBox;
			}

			this.listView.Refresh();

			return true;
		}

		/// <summary>
		/// Passes the row text and the new bool value to the editor, which identifies the plugin by
		/// that text.
		/// </summary>
		private void ItemCheckChangedHandler(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex)
		{
            if (editorPage != null)
            {
                editorPage.setPluginState((string)item.Text, (bool)item.Value);
            }
		}

		#endregion
		#region ProgressFunctions
		private delegate void SetProgress(float f);
        private SetProgress SetProgressD = null;
		/// <summary>
		/// Callable from background threads: BeginInvoke posts RealSetProgress to the UI thread
		/// without waiting, so successive values are applied in the order they were posted.
		/// </summary>
		private void DoSetProgress(float f)
		{
            if (SetProgressD == null)
            {
                SetProgressD = new SetProgress(RealSetProgress);
            }

            this.BeginInvoke(SetProgressD, new object[] { f });
		}
		/// <summary>
		/// Runs on the UI thread; a negative fraction hides the bar, and the finally blocks of both
		/// online methods pass -1 for that reason.
		/// </summary>
		private void RealSetProgress(float f)
		{
			if(f<0) 
            { 
                progressBar.Visible = false;
                return; 
            }
            // Fractions above 1 are clamped so the computed value cannot exceed Maximum.
            if (f>1) { f = 1; }
			progressBar.Visible = true;
            // Maps the fraction linearly onto the bar range; with a 0 to 100 range, 0.6 gives 60.
            progressBar.Value = (int)(f * (progressBar.Maximum - progressBar.Minimum)) + progressBar.Minimum;
            progressBar.Invalidate();
            // Refresh repaints at once instead of waiting for the next paint message.
            progressBar.Refresh();
		}
		#endregion

		private void checkButton_Click(object sender, System.EventArgs e)
		{
			// Returns immediately; the network work runs on a thread-pool thread.
			BeginCheckForUpdates();
		}

		private void downloadButton_Click(object sender, System.EventArgs e)
		{
			// There is nothing to download from until a list has been loaded.
			if(_UpdateXMLDocument == null)
			{
				return;
			}
			// Disabled before the background work starts so a second click cannot start a parallel
			// download.
			this.downloadButton.Enabled = false;
			BeginReadObjects();
		}

		private void settingsButton_Click(object sender, System.EventArgs e)
		{
            // The dialog is modal; CheckForUpdates and ReadObjects read its static proxy fields at
            // the start of each run, so changes apply to the next run.
            Dialogs.ProxySettingsForm f = new Dialogs.ProxySettingsForm();
            f.ShowDialog();

        }

		#region Xml Document
		private delegate void UpdateXmlDocumentHandler(System.Xml.XmlDocument xml_doc);

		/// <summary>
		/// Marshals rendering to the UI thread; the returned IAsyncResult is not awaited, so the
		/// background caller continues before the list is redrawn.
		/// </summary>
		private void BeginUpdateXmlDocument(System.Xml.XmlDocument xml_doc)
		{
			if(del == null)
			{
				del = new UpdateXmlDocumentHandler(UpdateXMLDocument);
			}
			UpdateXmlDocumentHandler d = del;

            IAsyncResult r = this.BeginInvoke(d, new object[] { xml_doc });
		}

		/// <summary>
		/// Rebuilds every row from xml_doc on the UI thread; the first column of each row shows
		/// AppState.ProductName, and its second through fourth columns hold version, description
		/// and link.
		/// </summary>
		private void UpdateXMLDocument(System.Xml.XmlDocument xml_doc)
		{
            string v_current = AppState.Version;
            string v_newVersion = AppState.ProductName;

			listView.Items.Clear();
			// Resets any column sort before the rows are re-added.
			listView.SortByColumn(-1, true, false);


            // A null or childless document yields one placeholder row carrying the current
            // version, with the version cell grayed out.
            if (xml_doc == null || xml_doc.ChildNodes.Count == 0)
			{
                string version = v_current;
                string descr = e_string.Strings.Decode("ᚊ");
                string href = Localization.Translate(e_string.Strings.Decode(""));

				int cur = listView.Items.Add(new string[]{
                    v_newVersion, 
                    version,
                    descr, 
                    href});
				
				listView.Items[cur,0].ImageIndex = productImageIndex;
                // Column 0 stores the link as its value and is shown as a comment cell.
                listView.Items[cur, 0].Value = href;
                listView.Items[cur, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Comment;


                listView.Items[cur, 1].Color = System.Drawing.Color.LightGray;

				listView.Refresh();
				return;
			}
			// Root element
            System.Xml.XmlNode updateNode = null;
			string latest_version = null;
            for (int i = 0; i < xml_doc.ChildNodes.Count; i++)
            {
                // Only the first top-level child with the matching name is used as the update
                // root.
                if (xml_doc.ChildNodes[i].Name == e_string.Strings.Decode("Ӫ"))
                {
                    updateNode = xml_doc.ChildNodes[i];
                    break;
                }
            }

            // Without a root or, further down, a products element, the list stays empty after the
            // Clear above.
            if (updateNode == null)
            {
				listView.Refresh();
				return;
			}
            if (updateNode.Attributes[e_string.Strings.Decode("ӫ")] != null)
            {
                latest_version = updateNode.Attributes[e_string.Strings.Decode("ӫ")].Value;

                // Versions are compared with string.CompareTo, a culture-aware ordering of the
                // text, so "2.0" after "1.5" counts as newer.
                if (latest_version != null && latest_version.CompareTo(v_current) > 0)
                {
                    new_version_present = true;
                }
            }
            System.Xml.XmlNode productsNode = null;

            for (int i = 0; i < updateNode.ChildNodes.Count; i++)
            {
                if (updateNode.ChildNodes[i].Name == e_string.Strings.Decode("Ӭ"))
                {
                    productsNode = updateNode.ChildNodes[i];
                    break;
                }
            }

            if (productsNode == null)
            {
				listView.Refresh();
				return;
			}

            // Only children with the product element name become rows; missing attributes leave
            // version, descr or href null in their cells.
            for (int j = 0; j < productsNode.ChildNodes.Count; j++)
            {
                if (productsNode.ChildNodes[j].Name == e_string.Strings.Decode("ӭ"))
                {
                    string version = null;
                    string descr = null;
                    string href = null;

                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӯ")] != null)
                    {
                        version = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӯ")].Value;
                    }
                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("ӯ")] != null)
                    {
                        descr = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("ӯ")].Value;
                    }
                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӱ")] != null)
                    {
                        href = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӱ")].Value;
                    }

					int cur = listView.Items.Add(new string[]{
                        v_newVersion, 
                        version, 
                        descr, 
                        href});
				
					listView.Items[cur,0].ImageIndex = productImageIndex;
                    listView.Items[cur, 0].Value = href;
                    listView.Items[cur, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Comment;


                    // The new-version image goes only to the product whose version equals the
                    // root's latest version and also sorts after the current version.
                    if (latest_version != null && version != null
                        && latest_version.CompareTo(version) == 0)
                    {
                        if (version != null && version.CompareTo(v_current) > 0)
                        {
                            listView.Items[cur, 0].ImageIndex = newVersionImageIndex;
                        }
                    }

                    // A version equal to the current one, or a missing version, is grayed and gets
                    // a suffix appended; older versions are grayed; newer ones get a light green
                    // background.
                    if (version == null || version.CompareTo(v_current) == 0)
                    {
                        listView.Items[cur, 1].Color = System.Drawing.Color.LightGray;
                        listView.Items[cur, 1].Text = listView.Items[cur, 1].Text + e_string.Strings.Decode("ᙽᚈ");
                    }
                    else if (version == null || version.CompareTo(v_current) < 0)
                    {
                        listView.Items[cur, 1].Color = System.Drawing.Color.LightGray;
                    }
                    else
                    {
                        listView.Items[cur, 1].Color = System.Drawing.Color.FromArgb(223, 236, 227);
                    }
				}
			}
			listView.Refresh();
		}
		#endregion
		#region Online service
		private delegate void CheckForUpdatesHandler();
		private delegate void ReadObjectsHandler();

        private void BeginCheckForUpdates()
		{
            if (checkForUpdatesD == null)
            {
                checkForUpdatesD = new CheckForUpdatesHandler(CheckForUpdates);
            }

            checkForUpdatesD.BeginInvoke(null, null);
		}

        /// <summary>
        /// Runs on a thread-pool thread. Progress is posted in steps from 0.2 to 1, and the finally
        /// block hides the bar and re-enables the check button on every exit, including the early
        /// return after a failed connect.
        /// </summary>
        private void CheckForUpdates()
		{
            WorkTracer.ControlAsynkTools.SetControlEnable(this, checkButton, false);
			WorkTracer.ControlAsynkTools.SetControlEnable(this, downloadButton, false);
			try
			{
				WorkTracer.MessagesStream.ShowMessageInfo(null, "Ӳ", 
                    Localization.Translate(e_string.Strings.Decode("ӳ")), true);
				DoSetProgress(0.2f);
				
				Client client = null;
				// The proxy values are read from the dialog's static fields; a proxy is applied
				// only when the URL is non-null.
				string proxyURL = Dialogs.ProxySettingsForm.USE_PROXY;
				ushort proxyPort = Dialogs.ProxySettingsForm.PROXY_PORT;
				string proxyUser = Dialogs.ProxySettingsForm.PROXY_USERNAME;
				string proxyPass = Dialogs.ProxySettingsForm.PROXY_PASSWORD;
				DoSetProgress(0.4f);
                // The license and activation objects are cast to UpdateSupport types; a failed
                // cast throws into the outer catch, which shows the exception message.
                client = new Client(
                    (UpdateSupport.LicenseKey) AppState.License.LicenseKeyObj, 
                    (UpdateSupport.ActivationKey)AppState.License.ActivateKeyObj, 
                    (int)((UpdateSupport.ActivationKey)AppState.License.ActivateKeyObj).ActivationID, 
                    (UpdateSupport.BuildNumber)AppState.Version);
				DoSetProgress(0.6f);
				if(proxyURL != null)
				{
					client.SetProxy(proxyURL, proxyPort, proxyUser, proxyPass);
				}
				// When the connection fails, the error is shown and the existing list is rendered
				// again unchanged.
				if(!client.Connect())
				{
					WorkTracer.MessagesStream.ShowMessageError(this, 
                        Localization.Translate(e_string.Strings.Decode("Ӵ")), Localization.Translate(e_string.Strings.Decode("ӵ")));
                    BeginUpdateXmlDocument(_UpdateXMLDocument);
					return;
				}
				DoSetProgress(0.8f);
				// The culture name is cut before the first occurrence of the separator string, and
				// the remainder is passed as the language of the update list.
				string lang = System.Globalization.CultureInfo.CurrentCulture.Name;
                if (lang.IndexOf(e_string.Strings.Decode("ᚊ")) >= 0)
				{
                    lang = lang.Substring(0, lang.IndexOf(e_string.Strings.Decode("ᚊ")));
				}

				string upxml = client.GetUpdateList(lang);

				try
				{
					_UpdateXMLDocument = new System.Xml.XmlDocument();
					// With no resolver, LoadXml fetches no external DTDs or entities.
					_UpdateXMLDocument.XmlResolver = null;

					// A parse or save failure is swallowed: after a failed LoadXml the document is
					// still the new empty one, so rendering shows the placeholder row.
					_UpdateXMLDocument.LoadXml(upxml);
                    _UpdateXMLDocument.Save(AppState.DataPath + e_string.Strings.Decode("Ҵ"));
				}catch(Exception e)
				{
				}

				BeginUpdateXmlDocument(_UpdateXMLDocument);

				DoSetProgress(0.9f);
			
				DoSetProgress(1f);
				client.Close();
				WorkTracer.MessagesStream.ShowMessageInfo(null, Localization.Translate(e_string.Strings.Decode("ӷ")), 
                    Localization.Translate(e_string.Strings.Decode("Ӷ")), true);

                // The download button is only enabled here, never disabled, and only when the
                // new-version flag is set.
                if (new_version_present)
                {

                    WorkTracer.ControlAsynkTools.SetControlEnable(this, downloadButton, 
                        new_version_present);
                }

			}catch(Exception x)
			{
				WorkTracer.MessagesStream.ShowMessageError(this, x.Message, 
                    Localization.Translate(e_string.Strings.Decode("Ӹ")));
			}finally
			{
				DoSetProgress(-1f);
                WorkTracer.ControlAsynkTools.SetControlEnable(this, checkButton, true);
			}
		}

        /// <summary>
        /// Same pattern as BeginCheckForUpdates: ReadObjects runs on a thread-pool thread and the
        /// click handler returns at once.
        /// </summary>
        private void BeginReadObjects()
		{
            if (readObjectsD == null)
            {
                readObjectsD = new ReadObjectsHandler(ReadObjects);
            }
            readObjectsD.BeginInvoke(null, null); 		
        }

        /// <summary>
        /// Fetches a fresh list exactly as CheckForUpdates does, then installs from it through the
        /// overload below; the finally block hides the progress bar but leaves the download button
        /// disabled.
        /// </summary>
        private void ReadObjects()
		{
			WorkTracer.ControlAsynkTools.SetControlEnable(this, downloadButton, false);

			try
			{
				WorkTracer.MessagesStream.Message(Localization.Translate(e_string.Strings.Decode("Ӻ")));
		

				DoSetProgress(0.1f);
		

				Client client = null;
				string proxyURL = Dialogs.ProxySettingsForm.USE_PROXY;
				ushort proxyPort = Dialogs.ProxySettingsForm.PROXY_PORT;
				string proxyUser = Dialogs.ProxySettingsForm.PROXY_USERNAME;
				string proxyPass = Dialogs.ProxySettingsForm.PROXY_PASSWORD;
				DoSetProgress(0.2f);
                client = new Client(
                    (UpdateSupport.LicenseKey)AppState.License.LicenseKeyObj,
                    (UpdateSupport.ActivationKey)AppState.License.ActivateKeyObj,
                    (int)((UpdateSupport.ActivationKey)AppState.License.ActivateKeyObj).ActivationID,
                    (UpdateSupport.BuildNumber)AppState.Version);
				DoSetProgress(0.3f);
				if(proxyURL != null)
				{
					client.SetProxy(proxyURL, proxyPort, proxyUser, proxyPass);
				}
				DoSetProgress(0.4f);
                if (!client.Connect())
				{
                    // Logs the result before the error dialog, then re-renders the old list and
                    // leaves, with the finally block still hiding the progress bar.
                    WorkTracer.MessagesStream.Message(e_string.Strings.Decode("ᚎᚏ"));

                    WorkTracer.MessagesStream.ShowMessageError(this, 
                        Localization.Translate(e_string.Strings.Decode("Ӵ")), Localization.Translate(e_string.Strings.Decode("ӵ")));
                    BeginUpdateXmlDocument(_UpdateXMLDocument);
					return;
				}
				DoSetProgress(0.5f);
				string lang = System.Globalization.CultureInfo.CurrentCulture.Name;
				if(lang.IndexOf(e_string.Strings.Decode("ᚊ"))>=0)
				{
					lang = lang.Substring(0, lang.IndexOf(e_string.Strings.Decode("ᚊ")));
				}

				string upxml = client.GetUpdateList(lang);

				try
				{
					_UpdateXMLDocument = new System.Xml.XmlDocument();
					_UpdateXMLDocument.XmlResolver = null;

					_UpdateXMLDocument.LoadXml(upxml);
                    _UpdateXMLDocument.Save(AppState.DataPath + e_string.Strings.Decode("Ҵ"));
				}catch(Exception e)
				{
				}

                BeginUpdateXmlDocument(_UpdateXMLDocument);
                // Runs synchronously on this background thread, using the same connected client to
                // download every eligible product.
                bool res = ReadObjects(_UpdateXMLDocument, client);

				DoSetProgress(1f);
				client.Close();

                this.downloadButton.Enabled = false;
                if (res)
				{
					WorkTracer.MessagesStream.Message(Localization.Translate(e_string.Strings.Decode("ӽ")), Localization.Translate(e_string.Strings.Decode("ӷ")));
					// After a successful install the list is replaced by an empty document, so the
					// view falls back to the placeholder row showing the updated AppState.Version.
					_UpdateXMLDocument = new System.Xml.XmlDocument();
                    BeginUpdateXmlDocument(_UpdateXMLDocument);
                    WorkTracer.MessagesStream.ShowMessageInfo(this, 
                        Localization.Translate(e_string.Strings.Decode("Ӿ")), Localization.Translate(e_string.Strings.Decode("ӷ")));
				}else
				{
                    WorkTracer.MessagesStream.ShowMessageInfo(this, 
                        Localization.Translate(e_string.Strings.Decode("Ӿ")), Localization.Translate(e_string.Strings.Decode("ӿ")), false);
				}
			}
			catch(Exception x)
			{
                WorkTracer.MessagesStream.ShowMessageError(this, x.Message, 
                    Localization.Translate(e_string.Strings.Decode("Ӹ")));
			}
			finally
			{
				DoSetProgress(-1f);
			}
		}
        /// <summary>
        /// Returns false without touching any file when the document, its root or its products
        /// element is missing; otherwise downloads all eligible files first and installs them only
        /// if every download succeeded.
        /// </summary>
        private bool ReadObjects(System.Xml.XmlDocument xml_doc, Client client)
		{
			if(xml_doc == null || xml_doc.ChildNodes.Count == 0)		
			{
				return false;
			}
			// Root element
			string latest_version = null;
			bool res = true;


            System.Xml.XmlNode updateNode = null;
            for (int i = 0; i < xml_doc.ChildNodes.Count; i++)
            {
                if (xml_doc.ChildNodes[i].Name == e_string.Strings.Decode("Ӫ"))
                {
                    updateNode = xml_doc.ChildNodes[i];
                    break;
                }
            }

			if(updateNode == null)		
			{
				return false;
			}
            if (updateNode.Attributes[e_string.Strings.Decode("ӫ")] != null)
			{
                latest_version = updateNode.Attributes[e_string.Strings.Decode("ӫ")].Value;
			}
            System.Xml.XmlNode productsNode = null;

            for (int i = 0; i < updateNode.ChildNodes.Count; i++)
            {
                // This lookup and the product check below match the element names as literal text.
                if (updateNode.ChildNodes[i].Name == "PRODUCTS")
                {
                    productsNode = updateNode.ChildNodes[i];
                    break;
                }
            }

			if(productsNode == null)		
			{
				return false;
			}

			Hashtable fileToTemp = new Hashtable();

            for (int j = 0; j < productsNode.ChildNodes.Count; j++)
			{
                if (productsNode.ChildNodes[j].Name == "PRODUCT")
				{
					// Progress covers the second half of the bar: with 4 child nodes, j = 2 posts
					// 0.5 + 0.5 * 2 / 4 = 0.75; the count includes nodes of any name.
					DoSetProgress(0.5f + 0.5f * j/productsNode.ChildNodes.Count);

					string file = null;
                    string href = null;
                    string version = null;

                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("уЬЭтЬЪут")] != null)
                    {
                        file = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("уЬЭтЬЪут")].Value;
                    }
                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӱ")] != null)
                    {
                        href = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӱ")].Value;

                    }
                    if (productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӳ")] != null)
                    {
                        version = productsNode.ChildNodes[j].Attributes[e_string.Strings.Decode("Ӳ")].Value;
                    }

					// A product is skipped unless it has both a link and a target path, and the
					// path contains none of the six listed substrings, compared
					// case-insensitively.
					if(
						(WorkTracer.FastString.IsEmpty(href) == false)
						&& (WorkTracer.FastString.IsEmpty(file) == false)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᐨᑃ")) < 0)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᑅһ")) < 0)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᚋᚌ")) < 0)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᚂ")) < 0)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᚃ")) < 0)
						&& (WorkTracer.FastString.IndexOfCaseUnsensitive(file, e_string.Strings.Decode("ᚗ")) < 0)
						)
					{
                        // Placeholder tokens in the path are replaced with the process directory,
                        // the Templates special folder, AppState.CommonPath and AppState.DataPath.
                        file = file.Replace(e_string.Strings.Decode("ᏺ"), WorkTracer.Process.ProcessPath);
						file = file.Replace(e_string.Strings.Decode("ᏹ"), Environment.GetFolderPath(Environment.SpecialFolder.Templates));
                        file = file.Replace(e_string.Strings.Decode("ᓂ"), AppState.CommonPath);
                        file = file.Replace(e_string.Strings.Decode("ᓿ"), AppState.DataPath);

						if(
							(WorkTracer.FastString.IndexOfCaseUnsensitive(file, 
                                e_string.Strings.Decode("ᛘ")) < 0)
						 && (WorkTracer.FastString.IndexOfCaseUnsensitive(file, 
                                e_string.Strings.Decode("ᛚ")) < 0)
						)
						{
                            // Separators are normalized: one separator form is replaced by the
                            // other, then a doubled pair is collapsed to a single one.
                            file = file.Replace(e_string.Strings.Decode("ᚌ"), e_string.Strings.Decode("ᚹ"));
                            file = file.Replace(e_string.Strings.Decode("ᚹᚺ"), e_string.Strings.Decode("ᚹ"));

							// GetTempFileName creates an empty file. The map then goes from target
							// path to temp path, and a second product resolving to the same target
							// makes Hashtable.Add throw out of this method.
							string temp = System.IO.Path.GetTempFileName();
							fileToTemp.Add(file, temp);

							string strforShowing = href;
							// Links over 100 characters are shown as the first 80 characters, a
							// marker, then the last 10.
							if(strforShowing.Length > 100)
							{
                                strforShowing = strforShowing.Substring(0, 80) + e_string.Strings.Decode("ᛘᐏᐴӈᒶŊ") + 
                                    strforShowing.Substring(strforShowing.Length - 10);
							}
							WorkTracer.MessagesStream.ShowMessageInfo(null, strforShowing, 
                                Localization.Translate(e_string.Strings.Decode("Ӳീ")), true);
							try
							{
								uint id = 0;
								long time = 0;
								// The byte count returned by Download is reported in the message
								// below; the time output is not used.
								int read = client.Download(href, temp, id, out time);
                                WorkTracer.MessagesStream.Message(file + e_string.Strings.Decode("ᙽᚋᙿ") + Localization.Translate(e_string.Strings.Decode("ӳഀ")) +
                                    e_string.Strings.Decode("ᙽᚆ") + read.ToString() + e_string.Strings.Decode("ᙆ"), Localization.Translate(e_string.Strings.Decode("Ӳീ")));
							}catch(Exception e)
							{
								res = false;
								WorkTracer.MessagesStream.ShowMessageError(null, e.Message, 
                                    Localization.Translate(e_string.Strings.Decode("Ӳീ")), true);
								// The first failed download sets the result to false and stops the
								// loop, so no file is installed in this run.
								break;
							}
							DoSetProgress(0.5f + 0.5f * (j+1)/productsNode.ChildNodes.Count);
						}
					}
				}
			}
			if(res)
			{
				// Install phase: each file is moved into place independently, and a failure on one
				// marks the result false without stopping the others.
				foreach(object o in (fileToTemp.Keys))
				{
					string of = (string)o;

					try
					{
						string directory = System.IO.Path.GetDirectoryName(of);
						if(!System.IO.Directory.Exists(directory))
						{
							System.IO.Directory.CreateDirectory(directory);
						}
					
						string temp = (string)fileToTemp[of];
						
						try
						{
							// The existing target is deleted if possible; a locked file makes
							// Delete throw, which is ignored here.
							if(System.IO.File.Exists(of))
							{
								System.IO.File.Delete(of);
								System.Threading.Thread.Sleep(100);
							}
						}catch
						{
						}

						try
						{
							// If the target survived deletion, it is moved aside to a name with
							// the suffix, after deleting any earlier file of that name.
							if(System.IO.File.Exists(of))
							{
								try
								{
									if(System.IO.File.Exists(of + e_string.Strings.Decode("ᛛ")))
									{
										System.IO.File.Delete(of + e_string.Strings.Decode("ᛛ"));
										System.Threading.Thread.Sleep(100);
									}
								}
								catch
								{
								}
								System.IO.File.Move(of, of + e_string.Strings.Decode("ᛛ"));
								System.Threading.Thread.Sleep(100);
							}
						}catch
						{
						}			
											
						// Builds the staged name by inserting the marker right after the last
						// separator of the full path, or before the whole path when no separator
						// is found.
						string fff = System.IO.Path.GetFullPath(of);
						int m7cnt = fff.LastIndexOf(e_string.Strings.Decode("ᚹ"));
						if(m7cnt < 0)
						{
							m7cnt = fff.LastIndexOf(e_string.Strings.Decode("ᚌ"));
						}
						if(m7cnt >= 0)
						{
                            fff = fff.Insert(m7cnt + 1, e_string.Strings.Decode("ᛛ"));
						}else
						{
                            fff = e_string.Strings.Decode("ᛛ") + fff;
						}

						
						// If the target is still in place, the new content goes to the staged
						// name; otherwise it is copied straight to the target, falling back to the
						// staged name if that copy throws.
						if(System.IO.File.Exists(of))
						{
							System.IO.File.Copy(temp, fff, true);
						}
						else
						{
							try
							{
								System.IO.File.Copy(temp, of.ToString(), true);
							}
							catch
							{
								System.IO.File.Copy(temp, fff, true);
							}
						}
						try
						{
							// The temp file is removed once copied; a failed delete is ignored.
							System.IO.File.Delete(temp);
						}
						catch
						{
						}
					}catch
					{
						res = false;
					}
				}
				

			}
			if(res)
			{
				// After a fully successful install, the root's latest-version value becomes
				// AppState.Version, so later comparisons treat it as current.
				if(!WorkTracer.FastString.IsEmpty(latest_version))
				{
					AppState.Version = latest_version;
					WorkTracer.MessagesStream.Message(Localization.Translate(e_string.Strings.Decode("ӴͶ")) + e_string.Strings.Decode("ᚚ") + latest_version, 
                        Localization.Translate(e_string.Strings.Decode("ӳ")));
				}
			}
			else
			{
				// On failure every temp file recorded in the map is deleted, ignoring errors,
				// including those already removed in the install phase.
				foreach(object o in (fileToTemp.Keys))
				{
					try
					{
						string temp = (string)fileToTemp[o];
						System.IO.File.Delete(temp);
					}catch
					{
					}
				}
			}
			client.Close();
			
			if(res)
			{
                // Staged files under the process directory are renamed over their live names only
                // after a successful run.
                Invoice_Upgrade_GetOldFiles(WorkTracer.Process.ProcessPath);
			}

			return res;
		}

		/// <summary>
		/// Returns the text before the last separator; null or empty input is returned unchanged,
		/// and input with no separator gives null.
		/// </summary>
		private string GetUpdatePath (string str)
		{
			if((str == null) || (str.Length ==0))
			{
				return str;
			}
			int slash = str.LastIndexOf(e_string.Strings.Decode("ᚹ"));
			if(slash >= 0)
			{
				str = str.Remove(slash, str.Length - slash);
			}else
			{
				return null;
			}
			
			return str;
		}
		/// <summary>
		/// Walks a directory tree recursively. For each file whose path contains the marker, it
		/// removes or renames the live file named by the path with the marker removed, then renames
		/// the marked file to that live name.
		/// </summary>
		public static void Invoice_Upgrade_GetOldFiles(string path)
		{
			if(path == null || path.Length == 0)
			{
				return;
			}
			try
			{
				string[] files = System.IO.Directory.GetFiles(path);
				if(files != null)
				{
					for(int fi = 0; fi < files.Length; fi++)
					{
						// The marker is removed everywhere in the full path string, not only in
						// the file name.
						if(files[fi].IndexOf(e_string.Strings.Decode("ᛛ")) >= 0)
						{
							if(System.IO.File.Exists(files[fi].Replace(e_string.Strings.Decode("ᛛ"),"")))
							{
								System.IO.File.Delete(files[fi].Replace(e_string.Strings.Decode("ᛛ"),""));
							}
							// If the live file is still present after Delete, it is renamed to the
							// path with the marker replaced by the other suffix so that the staged
							// file can take its name.
							if(System.IO.File.Exists(files[fi].Replace(e_string.Strings.Decode("ᛛ"),"")))
							{
								System.IO.File.Move(files[fi].Replace(e_string.Strings.Decode("ᛛ"),""), 
                                    files[fi].Replace(e_string.Strings.Decode("ᛛ"), e_string.Strings.Decode("ᚼ")));
							}
							// Any exception in this loop abandons the remaining files of the
							// current directory, but its subdirectories are still visited below.
							System.IO.File.Move(files[fi], files[fi].Replace(e_string.Strings.Decode("ᛛ"),""));
						}

					}
				}
			}catch
			{
			}
			try
			{
				string[] dirs = System.IO.Directory.GetDirectories(path);
				if(dirs != null)
				{
					for(int fi = 0; fi < dirs.Length; fi++)
					{
                        // Each subdirectory is handled by a recursive call; an exception while
                        // listing them stops recursion at that level only.
                        Invoice_Upgrade_GetOldFiles(dirs[fi]);
					}
				}
			}catch
			{
			}
		}
		#endregion

	}
}
