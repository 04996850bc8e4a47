/*
 * Thread-marshalling helpers that set Enabled, Visible, Text, ForeColor or the item list of a
 * WinForms control from any thread. Each public setter takes an invoker control. If that control's
 * handle is not yet created, the property is set directly on the calling thread. Otherwise the
 * matching private *_invoker method is queued with BeginInvoke onto the invoker's UI thread, and
 * the call returns without waiting. Each setter builds its delegate on first use and keeps it in a
 * static field for later calls.
 */
using System.Windows.Forms;
using System.Drawing;

namespace WorkTracer
{
	public class ControlAsynkTools
	{
		private delegate void SetControlEnable_delegate(Control control,bool enable);
		static SetControlEnable_delegate SetControlEnable_del;
		/// <summary>
		/// The Created check matters because BeginInvoke needs a window handle. Before the handle
		/// exists, there is no message loop to post to, so the value is assigned inline. The
		/// invoker and the target may be different controls.
		/// </summary>
		public static void SetControlEnable(Control invoker_control,Control control,bool enable)
		{
			if(!invoker_control.Created)
			{
				control.Enabled=enable;return;
			}
			// The delegate is created only when the field is still null, so later calls reuse one
			// instance instead of allocating a new delegate each time.
			if(SetControlEnable_del==null)SetControlEnable_del=new SetControlEnable_delegate(SetControlEnable_invoker);
			invoker_control.BeginInvoke(SetControlEnable_del,new object[]{control,enable});
		}
		private static void SetControlEnable_invoker(Control control,bool enable)
		{
			control.Enabled=enable;
		}
		

		private delegate void SetControlVisible_delegate(Control control,bool visible);
		static SetControlVisible_delegate SetControlVisible_del;
		public static void SetControlVisible(Control invoker_control,Control control,bool visible)
		{
			if(!invoker_control.Created)
			{
				control.Visible=visible;return;
			}
			if(SetControlVisible_del==null)SetControlVisible_del=new SetControlVisible_delegate(SetControlVisible_invoker);
			invoker_control.BeginInvoke(SetControlVisible_del,new object[]{control,visible});
		}
		private static void SetControlVisible_invoker(Control control,bool visible)
		{
			control.Visible=visible;
		}
		
		private delegate void SetControlText_delegate(Control control,string s);
		static SetControlText_delegate SetControlText_del;
		public static void SetControlText(Control invoker_control,Control control,string s)
		{
			if(!invoker_control.Created)
			{
				control.Text=s;return;
			}
			if(SetControlText_del==null)SetControlText_del=new SetControlText_delegate(SetControlText_invoker);
			invoker_control.BeginInvoke(SetControlText_del,new object[]{control,s});
		}
		private static void SetControlText_invoker(Control control,string s)
		{
			control.Text=s;
		}
		private delegate void SetControlForeColor_delegate(Control control,Color cl);
		static SetControlForeColor_delegate SetControlForeColor_del;
		public static void SetControlForeColor(Control invoker_control,Control control,Color cl)
		{
			if(!invoker_control.Created)
			{
				control.ForeColor=cl;return;
			}
			if(SetControlForeColor_del==null)SetControlForeColor_del=new SetControlForeColor_delegate(SetControlForeColor_invoker);
			invoker_control.BeginInvoke(SetControlForeColor_del,new object[]{control,cl});
		}
		private static void SetControlForeColor_invoker(Control control,Color cl)
		{
			control.ForeColor=cl;
		}

		private delegate void SetControlTextList_delegate(Control control,string[] strlst);
		static SetControlTextList_delegate SetControlTextList_del;
		/// <summary>
		/// The uncreated-handle branch calls the invoker method synchronously, so all three list
		/// types get the same replacement logic on both paths.
		/// </summary>
		public static void SetControlTextList(Control invoker_control,Control control,string[] strlst)
		{
			if(!invoker_control.Created)
			{
				SetControlTextList_invoker(control,strlst);return;
			}
			if(SetControlTextList_del==null)SetControlTextList_del=new SetControlTextList_delegate(SetControlTextList_invoker);
			invoker_control.BeginInvoke(SetControlTextList_del,new object[]{control,strlst});
		}
		/// <summary>
		/// Replaces the whole item list with strlst for ComboBox, ListBox and ListView; any other
		/// control type is left untouched. Each branch wraps Clear and Add in BeginUpdate/EndUpdate
		/// so the control redraws once, not once per item.
		/// </summary>
		private static void SetControlTextList_invoker(Control control,string[] strlst)
		{
			if(control is ComboBox)
			{
				ComboBox cb=control as ComboBox;
				cb.BeginUpdate();
				cb.Items.Clear();
				cb.Items.AddRange(strlst);
				cb.EndUpdate();
			}
			if(control is ListBox)
			{
				ListBox cb=control as ListBox;
				cb.BeginUpdate();
				cb.Items.Clear();
				cb.Items.AddRange(strlst);
				cb.EndUpdate();
			}
			if(control is ListView)
			{
				ListView cb=control as ListView;
				cb.BeginUpdate();
				cb.Items.Clear();
				// ListView has no AddRange for strings here, so each string becomes its own
				// ListViewItem through Items.Add.
				foreach(string s in strlst)
				{
					cb.Items.Add(s);
				}
				cb.EndUpdate();
			}
		}
	}
}
