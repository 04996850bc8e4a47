/*
 * A composite control that stacks a 16-pixel caption bar above an inner item list and puts a
 * vertical scrollbar on the right only when the list's rows are taller than the space left.
 * Resizing and UpdateList both run the same layout pass. That pass sizes the children and sets the
 * scrollbar range from the item count. Moving the scrollbar sets the list's first visible item.
 * The list's check, rename, selection and key events are raised again from this outer control, and
 * focus entering or leaving it switches the list's Active flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
	public class CalendarListView : Control
	{
		private CalendarListViewList m_list;
		private VScrollBar m_scrollbar;
		private CaptionBar m_titleLabel;

		public CalendarListView()
		{
			SuspendLayout();
			m_list = new CalendarListViewList();
			m_titleLabel = new CaptionBar();
			m_scrollbar = new VScrollBar();

			Controls.Add(m_scrollbar);
			Controls.Add(m_list);
			Controls.Add(m_titleLabel);

			// Layout is resumed without running it here; the children get their real bounds in
			// SizeChanged when the control is resized.
			ResumeLayout(false);
			m_list.ItemCheckedChanged += new ItemHandler(m_list_OnCheckedChanged);
			m_list.ItemRenamed += new ItemHandler(m_list_AfterLabelEdit);
			m_list.SelectedItemChanged += new System.EventHandler(m_list_OnSelectedChanged);
			// Keys pressed while the inner list has focus go through OnKeyDown, so KeyDown
			// handlers on the outer control see them too.
			m_list.KeyDown += new KeyEventHandler(CalendarListView_KeyDown);
			Enter += new System.EventHandler(CalendarListView_Enter);
			Leave += new System.EventHandler(CalendarListView_Leave);
			Resize += new System.EventHandler(CalendarListView_Resize);
			m_scrollbar.ValueChanged += new System.EventHandler(m_scrollbar_ValueChanged);
		}

		private void CalendarListView_Leave(object sender, System.EventArgs e)
		{
			m_list.Active = false;
		}

		private void CalendarListView_Enter(object sender, System.EventArgs e)
		{
			m_list.Active = true;
		}

		private void CalendarListView_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		private void SizeChanged()
		{
			// When the parent is collapsed to zero width or height, the current child bounds are
			// kept unchanged.
			if((ClientRectangle.Height < 1) || (ClientRectangle.Width < 1))
				return; // can not size it, parent must be collapsed.

			m_scrollbar.SuspendLayout();
			m_list.SuspendLayout();
			m_titleLabel.SuspendLayout();

			m_titleLabel.SetBounds(0, 0, ClientRectangle.Width, 16);

			// The scrollbar height is clamped to at least 1. It is also used as the list height in
			// both branches below, so the list never gets a zero or negative height.
			m_scrollbar.Height = ClientRectangle.Height - m_titleLabel.Height;
			if(m_scrollbar.Height<1)
				m_scrollbar.Height = 1;
			
			// ListHeight is compared with the space under the caption. The scrollbar appears only
			// when the rows do not fit, and the list then gives up the scrollbar's width.
			if(ClientRectangle.Height - m_titleLabel.Height < m_list.ListHeight)
			{
				m_scrollbar.Visible = true;
				m_scrollbar.Left = ClientRectangle.Width - m_scrollbar.Width;
				m_scrollbar.Top = m_titleLabel.Height;
				
				m_list.SetBounds(0, m_titleLabel.Height, ClientRectangle.Width - m_scrollbar.Width, m_scrollbar.Height);
			}
			else
			{
				m_scrollbar.Visible = false;
				m_list.SetBounds(0, m_titleLabel.Height, ClientRectangle.Width, m_scrollbar.Height);
			}

			// The maximum top index is the item count minus the whole rows that fit. For example,
			// 30 items in a 200-pixel list with 20-pixel rows gives 10 rows and a maximum of 20.
			// With LargeChange 1 the scrollbar can reach that maximum, so the last position shows
			// items 20 to 29. Fewer items than rows clamps to 0.
			int max = m_list.Items.Count - (m_list.Height / m_list.ItemHeight);
			if(max<0) max = 0;

			m_scrollbar.LargeChange = 1;
			m_scrollbar.Maximum = max;
			
			m_titleLabel.ResumeLayout(true);
			m_list.ResumeLayout(true);
			m_scrollbar.ResumeLayout(true);
		}

		private void CalendarListView_Resize(object sender, System.EventArgs e)
		{
			SizeChanged();
		}

		private void m_scrollbar_ValueChanged(object sender, System.EventArgs e)
		{
			// The scrollbar value is used directly as the list's first visible item index.
			m_list.TopIndex = m_scrollbar.Value;
		}

		/// <summary>
		/// The items are refreshed before the layout pass because the item count sets the scroll
		/// range.
		/// </summary>
		public void UpdateList()
		{
			m_list.RefreshItems();
			SizeChanged();
		}

		public void EditLabel()
		{
			m_list.BeginEdit();
		}

		public CalendarListViewItem Selected
		{
			get{return m_list.SelectedItem;}
			set
			{
				// Nothing is refreshed or raised when the same item is assigned again. Otherwise
				// the list is relaid out and OnSelectedChanged fires with null event args.
				if(m_list.SelectedItem != value)
				{
					m_list.SelectedItem = value;
					UpdateList();
					m_list_OnSelectedChanged(this, null);
				}
			}
		}

		public List<CalendarListViewItem> Items
		{
			get{return m_list.Items;}
			// Assigning a new list does not run the layout pass, so the scroll range is recomputed
			// only on the next resize or UpdateList.
			set{m_list.Items = value;}
		}

		#region Events
		/// <summary>
		/// Each forwarder checks for subscribers first, so an unhandled inner event does nothing.
		/// </summary>
		private void m_list_OnCheckedChanged(CalendarListViewItem item)
		{
			if (null != OnCheckedChanged)
			{
				OnCheckedChanged(item);
			}
		}

		private void m_list_AfterLabelEdit(CalendarListViewItem item)
		{
			if (null != OnAfterLabelEdit)
			{
				OnAfterLabelEdit(item);
			}
		}

		private void m_list_OnSelectedChanged(object o, System.EventArgs e)
		{
			if (null != OnSelectedChanged)
			{
				// The outer control is passed as sender, not the inner list.
				OnSelectedChanged(this, e);
			}
		}
		#endregion

		public event ItemHandler OnCheckedChanged;
		public event ItemHandler OnAfterLabelEdit;
		public event EventHandler OnSelectedChanged;

		public string Title
		{
			get{return m_titleLabel.Title;}
			set{m_titleLabel.Title = value;}
		}
	}
}
