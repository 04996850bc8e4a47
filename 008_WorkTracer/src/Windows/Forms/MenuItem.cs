/*
 * Extends the standard menu item with an image, an integer ID, an arbitrary value and two colours.
 * The static helpers read or write these on any menu item. When the item is not this subclass,
 * they fall back to ColorHelper defaults or null, or do nothing. Dispose clears the image and then
 * empties the child tree before the base class disposes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	public class MenuItem : System.Windows.Forms.MenuItem
	{
		private System.Drawing.Image image;
		public Image Image { get { return image; } set { image = value; } }

		private int id;
		public int ID { get { return id; } set { id = value; } }

		private object value;
		public object Value { get { return this.value; } set { this.value = value; } }

		public Color FirstColor = Torbetra.Windows.ColorHelper.FirstColor;
		public Color SecondColor = Torbetra.Windows.ColorHelper.SecondColor;

		public MenuItem() : base() {}
		public MenuItem(string Text) : base() 
		{
			this.Text = Text;
		}
		
		public MenuItem(string Text, Image Image) : base()
		{
			this.Text = Text;
			if(Image != null) this.Image = Image;
		}

		/// <summary>
		/// The base constructor sets both the text and the click handler.
		/// </summary>
		public MenuItem(string Text, Image Image, EventHandler OnClick) : base(Text,OnClick)
		{
			if(Image != null) this.Image = Image;
		}

		public MenuItem(string Text, Image Image, EventHandler OnClick, Shortcut sk, int Id) : base(Text,OnClick,sk)
		{
			this.Text = Text;
			if(Image != null) this.Image = Image;
			this.ID = Id;
		}

		/// <summary>
		/// The parameter already has this type, so the cast only guards against null, and null
		/// gives null.
		/// </summary>
		public static Image GetImage(MenuItem mi)
		{
			MenuItem lmi = mi as MenuItem;
			if(lmi == null) return null;
			return lmi.Image;
		}

		public static void GetColors(System.Windows.Forms.MenuItem mi, out Color fcl, out Color scl)
		{
			// The out values get their defaults before the type check, so the caller receives
			// colours in every case.
			fcl = Torbetra.Windows.ColorHelper.FirstColor;
			scl = Torbetra.Windows.ColorHelper.SecondColor;
			MenuItem lmi = mi as MenuItem;
			if(lmi == null) return;
			fcl = lmi.FirstColor;
			scl = lmi.SecondColor;
		}

		public static Color GetFirstColor(System.Windows.Forms.MenuItem mi)
		{
			MenuItem lmi = mi as MenuItem;
			if(lmi == null) return Torbetra.Windows.ColorHelper.FirstColor;
			return lmi.FirstColor;
		}

		public static Color GetSecondColor(System.Windows.Forms.MenuItem mi)
		{
			MenuItem lmi = mi as MenuItem;
			if(lmi == null) return Torbetra.Windows.ColorHelper.SecondColor;
			return lmi.SecondColor;
		}

		/// <summary>
		/// Accepts any Menu, and does nothing to objects that are not this subclass.
		/// </summary>
		public static void SetColors(System.Windows.Forms.Menu mi, Color fcl, Color scl)
		{
			MenuItem lmi = mi as MenuItem;
			if(lmi == null) return;
			lmi.FirstColor = fcl;
			lmi.SecondColor = scl;
		}

		protected override void Dispose(bool disposing)
		{
			image = null;
			// Children are detached and disposed before the base class disposes this item.
			Dispose(this);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Works from the last index down, so removing an entry does not shift the ones not yet
		/// visited. Each child's subtree is emptied by the recursive call before the child itself
		/// is disposed. Exceptions from a child's Dispose are swallowed and the loop goes on, while
		/// any other exception ends the loop silently.
		/// </summary>
		private void Dispose(MenuItem mm)
		{
			if(mm == null) return;
			try
			{
				for(int i = mm.MenuItems.Count - 1; i >= 0; i--)
				{
					MenuItem smi = mm.MenuItems[i] as MenuItem;
					mm.MenuItems.Remove(smi);
					Dispose(smi);
					try
					{
						smi.Dispose();
					}
					catch{}
				}
			}
			catch{}
		}
	}
}
