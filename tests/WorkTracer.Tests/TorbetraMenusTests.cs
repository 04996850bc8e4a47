using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Torbetra.Windows;
using Xunit;

namespace WorkTracer.Tests
{
	public class TorbetraMenusTests
	{
		static object Raise(object target, string name, object args)
		{
			target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new[] { args });
			return args;
		}

		[Fact]
		public void DesignMakesTheFormsMenusOwnerDrawnAndTheyMeasureAndDrawThemselves()
		{
			var open = new Torbetra.Windows.MenuItem("Open", null, null, Shortcut.CtrlO, 1);
			var file = new Torbetra.Windows.MenuItem("File");
			file.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { open, new Torbetra.Windows.MenuItem("-") });
			var menu = new Torbetra.Windows.MainMenu();
			menu.MenuItems.Add(file);
			var copy = new Torbetra.Windows.MenuItem("Copy");
			var context = new Torbetra.Windows.ContextMenu { ItemHeight = 30 };
			context.MenuItems.Add(copy);
			var combo = new ComboBox { Items = { "Tahoma" } };
			var list = new ListBox { Items = { "Tahoma" } };
			using (var form = new Form { Menu = menu, ContextMenu = context })
			using (var bitmap = new Bitmap(200, 30))
			using (var g = Graphics.FromImage(bitmap))
			{
				var button = new Button { Text = "OK" };
				form.Controls.Add(button);
				form.Controls.Add(combo);
				form.Controls.Add(list);
				Assert.True(Design.ApplyControlStyle(form));
				Assert.True(file.OwnerDraw && open.OwnerDraw && copy.OwnerDraw);
				Assert.Equal(DrawMode.OwnerDrawFixed, combo.DrawMode);
				Assert.Equal(DrawMode.OwnerDrawFixed, list.DrawMode);
				Assert.Equal(FlatStyle.Popup, button.FlatStyle);

				Assert.Equal(20, ((MeasureItemEventArgs)Raise(file, "OnMeasureItem", new MeasureItemEventArgs(g, 0))).ItemHeight);
				Assert.Equal(7, ((MeasureItemEventArgs)Raise(file.MenuItems[1], "OnMeasureItem", new MeasureItemEventArgs(g, 1))).ItemHeight);
				var measured = (MeasureItemEventArgs)Raise(open, "OnMeasureItem", new MeasureItemEventArgs(g, 0));
				int text = (int)g.MeasureString("Open", SystemInformation.MenuFont).Width, keys = (int)g.MeasureString("CtrlO", SystemInformation.MenuFont).Width;
				Assert.InRange(measured.ItemWidth, text + keys + 22 + 30 - 2, text + keys + 22 + 30 + 2); // text, shortcut, image area, shortcut room
				Assert.Equal(30, ((MeasureItemEventArgs)Raise(copy, "OnMeasureItem", new MeasureItemEventArgs(g, 0))).ItemHeight); // the context menu's own height

				// a selected drop-down item is filled with its menu's first colour lightened by 50: the palette's, or the menu's own under its XP theme
				var selected = new DrawItemEventArgs(g, SystemInformation.MenuFont, new Rectangle(0, 0, 200, 30), 0, DrawItemState.Selected);
				Raise(open, "OnDrawItem", selected);
				Assert.Equal(Color.FromArgb(194, 210, 242).ToArgb(), bitmap.GetPixel(190, 2).ToArgb());
				menu.FirstColor = Color.FromArgb(100, 120, 140);
				menu.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
				Raise(open, "OnDrawItem", selected);
				Assert.Equal(Color.FromArgb(150, 170, 190).ToArgb(), bitmap.GetPixel(190, 2).ToArgb());
				Raise(open, "OnDrawItem", new DrawItemEventArgs(g, SystemInformation.MenuFont, new Rectangle(0, 0, 200, 30), 0, DrawItemState.None));
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(190, 2).ToArgb());
				Raise(file, "OnDrawItem", new DrawItemEventArgs(g, SystemInformation.MenuFont, new Rectangle(0, 0, 60, 20), 0, DrawItemState.None));
				foreach (Control control in new Control[] { combo, list })
				{
					g.Clear(Color.Black);
					Raise(control, "OnDrawItem", new DrawItemEventArgs(g, SystemInformation.MenuFont, new Rectangle(0, 0, 200, 20), 0, DrawItemState.None));
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(190, 2).ToArgb()); // the menu background behind an item
				}

				menu.Theme = WorkTracer.Windows.Forms.ControlThemes.Standalone;
				Assert.False(file.OwnerDraw || open.OwnerDraw);
			}
		}
	}
}
