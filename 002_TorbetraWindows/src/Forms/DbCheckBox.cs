using System;
using System.ComponentModel;
using CyraTia.DataBase;
using Torbetra.Windows;

namespace Torbetra.Windows.Forms
{
	/// <summary>
	/// Checkbox class that integrates with Torbetra dataobjects
	/// </summary>
	public class DbCheckBox : CheckBoxEx, IDbBaseControl
	{
		/// <summary>
		/// Variable that indicates if the current checkbox is updating itselft with the dataobject
		/// </summary>
		private bool m_updatingCheckbox = false;

		#region Declaration
		/// <summary>
		/// /the name of the property on the currently selected dataobject
		/// </summary>
		private string m_attributeName;
		/// <summary>
		/// Keeps track whether the status of the checkbox has been modified
		/// </summary>
		private bool m_modified;
		/// <summary>
		/// The current selected dataobject
		/// </summary>
		private BaseObject m_current = null;

		/// <summary>
		/// Holds the name of the attribute that this control is binded to
		/// </summary>
		[
		Browsable(false),
		ReadOnly(true)
		]
		public string AttributeName
		{
			get
			{
				return m_attributeName;
			}
			set
			{
				m_attributeName = value;
			}
		}

		/// <summary>
		/// Gets / sets the read only state of the checkbox
		/// </summary>
		[
		Browsable(false), 
		ReadOnly(true)
		]
		public bool ReadOnly
		{
			get
			{
				return (! Enabled);
			}
			set
			{
				Enabled = (! value);
			}
		}

		
		/// <summary>
		/// Gets a boolean value that indicates if the control was modified
		/// </summary>
		[
		Browsable(false), 
		ReadOnly(true)
		]
		public bool WasModified
		{
			get
			{
				if(m_current == null)
					return false;
				else
					return m_modified;
			}
			private set
			{
				m_modified = value;
			}
		}

		/// <summary>
		/// Gets or sets the dataobject that is used by the checkbox
		/// </summary>
		[
		Browsable(false), 
		ReadOnly(true)
		]
		public BaseObject Object
		{
			get
			{
				return m_current;
			}
			set
			{
				try	{
				m_updatingCheckbox = true;
					m_current = value;
					if(m_current == null)
						this.Checked = false;
					else
						this.Checked = (m_current[AttributeName] != null) ? Convert.ToBoolean(m_current[AttributeName]) : false;

				} finally {
					m_updatingCheckbox = false;
				}
			}
		}
		#endregion

		public void SaveState()
		{
			if(this.ReadOnly || this.Object == null)
				return;
			if(!WasModified)
				return;

			this.Object[AttributeName] = this.Checked;
			WasModified = false;
		}
		
        public DbCheckBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            //
            // DbCheckBox
            //
            CheckStateChanged += new EventHandler(DbCheckBox_CheckStateChanged);
            ResumeLayout(false);
        }

        private void DbCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (Object == null || m_updatingCheckbox)
                return;

            WasModified = true;
        }
	}
}
