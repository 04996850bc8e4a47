using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CyraTia.DataBase;
using WorkTracer;
using WorkTracerConsole.I18N;

namespace App.Scanning
{
    /// <summary>
    /// The workstation page of the main window: one tab for each workstation plugin page that Kernel finds,
    /// each shown for the selected workstation, as EmployeeEditorControl shows the employee plugins.
    /// </summary>
    internal class WorkstationPage : WorkTracer.Windows.Forms.UserControl, WorkTracer.Windows.IViewStateSerialize
    {
        public WorkTracer.Windows.Forms.TabControl tabControl;
        private Workstation workstation;
        private WorkTracer.Windows.Forms.MenuItem menuItemPlugins;

        string[] names = null;
        WorkTracer.Plugin.WorkstationControlPlugin[] m_plugins_ins = null;
        bool[] m_plugins_ins_enabled = null;
        Image[] imags = null;
        string[] descriptions = null;

        public WorkstationPage()
        {
            tabControl = new WorkTracer.Windows.Forms.TabControl();
            tabControl.Dock = DockStyle.Fill;
            Controls.Add(tabControl);
            Dock = DockStyle.Fill;
            initializePlugins();
        }

        [ReadOnly(true), Browsable(false)]
        public Workstation WorkstationInfo
        {
            get
            {
                return workstation;
            }
            set
            {
                workstation = value;
                if (m_plugins_ins == null)
                {
                    return;
                }
                for (int i = 0; i < m_plugins_ins.Length; i++)
                {
                    if (m_plugins_ins_enabled[i] && m_plugins_ins[i] != null)
                    {
                        m_plugins_ins[i].WorkstationInfo = workstation;
                    }
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public Workstation pageWorkstationWorkstation
        {
            get { return WorkstationInfo; }
            set { WorkstationInfo = value; }
        }

        bool initializePlugins()
        {
            if (!WorkTracer.Kernel.GetWorkstationPlugins(out names, out imags) || names == null)
            {
                names = new string[0];
                imags = new Image[0];
            }
            m_plugins_ins = new WorkTracer.Plugin.WorkstationControlPlugin[names.Length];
            m_plugins_ins_enabled = new bool[names.Length];
            descriptions = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                try
                {
                    m_plugins_ins[i] = WorkTracer.Kernel.CreateWorkstationPlugin(names[i]);
                }
                catch (Exception e)
                {
                    MessagesStream.Exception(e);
                }
                if (m_plugins_ins[i] != null)
                {
                    m_plugins_ins[i].Dock = DockStyle.Fill;
                    descriptions[i] = m_plugins_ins[i].Description;
                    setPluginState(names[i], true);
                }
            }
            return true;
        }

        /// <summary>
        /// Puts the on/off items of the plugin pages into the given menu.
        /// </summary>
        public void InitByMenu(System.Windows.Forms.MenuItem menu)
        {
            if (menu == null)
            {
                return;
            }
            menuItemPlugins = new WorkTracer.Windows.Forms.MenuItem(KiwiI18NManager.GetString(I18NKeyKiwi.AddonManager));
            menuItemPlugins.Image = KiwiI18NManager.GetImage(IconeTypeKiwi.plugin);
            for (int i = 0; i < names.Length; i++)
            {
                WorkTracer.Windows.Forms.MenuItem mi = new WorkTracer.Windows.Forms.MenuItem(names[i], imags[i], new EventHandler(menuItem_Click));
                mi.Checked = m_plugins_ins_enabled[i];
                menuItemPlugins.MenuItems.Add(mi);
            }
            menu.MenuItems.Add(menuItemPlugins);
        }

        private void menuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
            setPluginState(mi.Text, !mi.Checked);
        }

        public bool GetPluginsInfo(out string[] plugin_names,
            out string[] plugin_descriptions, out Image[] plugin_images,
            out bool[] plugin_enables)
        {
            plugin_names = names;
            plugin_descriptions = descriptions;
            plugin_images = imags;
            plugin_enables = m_plugins_ins_enabled;
            return true;
        }

        /// <summary>
        /// Shows or hides the tab of the named plugin page.
        /// </summary>
        public void setPluginState(string plugin_name, bool enable)
        {
            int i = Array.IndexOf(names, plugin_name);
            if (i < 0 || m_plugins_ins[i] == null || m_plugins_ins_enabled[i] == enable)
            {
                return;
            }
            if (enable)
            {
                WorkTracer.Windows.Forms.TabPageEx tpex = new WorkTracer.Windows.Forms.TabPageEx();
                tpex.Text = names[i];
                tpex.Image = imags[i];
                tpex.Controls.Add(m_plugins_ins[i]);
                tabControl.TabPages.Add(tpex);
                m_plugins_ins[i].WorkstationInfo = workstation;
            }
            else
            {
                TabPage page = (TabPage)m_plugins_ins[i].Parent;
                page.Controls.Remove(m_plugins_ins[i]);
                tabControl.TabPages.Remove(page);
                m_plugins_ins[i].WorkstationInfo = null;
            }
            m_plugins_ins_enabled[i] = enable;
            if (menuItemPlugins != null && i < menuItemPlugins.MenuItems.Count)
            {
                menuItemPlugins.MenuItems[i].Checked = enable;
            }
        }

        [ReadOnly(true), Browsable(false)]
        public string ViewState
        {
            get
            {
                string ret = ((WorkTracer.Windows.IViewStateSerialize)tabControl).ViewState;
                for (int i = 0; i < names.Length; i++)
                {
                    ret += ";" + names[i] + "," + m_plugins_ins_enabled[i].ToString() + ";";
                }
                return ret;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                ((WorkTracer.Windows.IViewStateSerialize)tabControl).ViewState = value;
                for (int i = 0; i < names.Length; i++)
                {
                    string plugin_state = WorkTracer.Tools.GetValueFromSprList(value, names[i] + ",", ";");
                    setPluginState(names[i], plugin_state == null || plugin_state.ToLower() != "false");
                }
            }
        }
    }
}
