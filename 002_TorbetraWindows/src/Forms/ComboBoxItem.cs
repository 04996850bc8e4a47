/*
 * Pairs a display text with any value; ToString returns the text, so lists show it.
 */
namespace Torbetra.Windows.Forms
{
	public class ComboBoxItem
	{
		public object Value;
		public string Text;

		public ComboBoxItem()
		{
		}

		public ComboBoxItem(string text, object value)
		{
			Text = text;
			Value = value;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
