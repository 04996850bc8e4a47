using System;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Content (an employee's or user's photo) kept under an id for a web page
	/// </summary>
	public class HtmlContentBox
	{
		public readonly byte[] Content;
		public readonly string ID;

		public HtmlContentBox(byte[] content, string id)
		{
			Content = content;
			ID = id;
		}
	}
}
