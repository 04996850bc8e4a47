using System.Drawing;
using System.Web.UI.WebControls;
using Torbetra.Web;
using Xunit;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The settings of the web list components go to XML and come back.
	/// </summary>
	public class CyraTiaSettingsTests
	{
		[Fact]
		public void NewsSettingsSaveThenLoadGivesBackWhatWasSet()
		{
			NewsSettings set = new NewsSettings();
			set.ShowAs = NewsSettings.ListType.CustomTable;
			set.PageSize = 7;
			set.PagerAlign = HorizontalAlign.Right;
			set.GridLines = GridLines.Both;
			set.BackImageUrl = "back.png";
			set.CustomTable.ShowHeader = false;
			set.CustomTable.Columns.Link = false;
			set.CustomTable.ColumnsIndex.Link_Index = 3;
			set.CustomTable.HeaderStyle.BackColor = Color.Red;
			set.RowStyle.Width = Unit.Pixel(120);
			set.Style.Font.Bold = true;
			set.PagerSettings.NextPageText = "next";
			set.PagerSettings.Mode = PagerButtons.NumericFirstLast;
			set.ItemSettings.DateAlign = HorizontalAlign.Left;
			set.ItemSettings.ShowLink = false;

			NewsSettings back = new NewsSettings();
			back.Load(set.Save());
			Assert.Equal(NewsSettings.ListType.CustomTable, back.ShowAs);
			Assert.Equal(7, back.PageSize);
			Assert.Equal(HorizontalAlign.Right, back.PagerAlign);
			Assert.Equal(GridLines.Both, back.GridLines);
			Assert.Equal("back.png", back.BackImageUrl);
			Assert.False(back.CustomTable.ShowHeader);
			Assert.False(back.CustomTable.Columns.Link);
			Assert.Equal(3, back.CustomTable.ColumnsIndex.Link_Index);
			Assert.Equal(Color.Red.ToArgb(), back.CustomTable.HeaderStyle.BackColor.ToArgb());
			Assert.Equal(Unit.Pixel(120), back.RowStyle.Width);
			Assert.True(back.Style.Font.Bold);
			Assert.Equal("next", back.PagerSettings.NextPageText);
			Assert.Equal(PagerButtons.NumericFirstLast, back.PagerSettings.Mode);
			Assert.Equal(HorizontalAlign.Left, back.ItemSettings.DateAlign);
			Assert.False(back.ItemSettings.ShowLink);
		}

		[Fact]
		public void ListSettingsSaveThenLoadGivesBackWhatWasSet()
		{
			ListSettings set = new ListSettings();
			set.ShowAs = ListSettings.ListType.CustomTable;
			set.ShowTypeName = true;
			set.PageSize = 9;
			set.PagerAlign = HorizontalAlign.Left;
			set.CustomTable.ShowHeader = false;
			set.CustomTable.Columns.Comment = false;
			set.CustomTable.BackImageUrl = "table.png";
			set.PagerSettings.FirstPageText = "first";
			set.PagerSettings.Visible = false;
			set.ItemSettings.ShowBody = false;

			ListSettings back = new ListSettings();
			back.Load(set.Save());
			Assert.Equal(ListSettings.ListType.CustomTable, back.ShowAs);
			Assert.True(back.ShowTypeName);
			Assert.Equal(9, back.PageSize);
			Assert.Equal(HorizontalAlign.Left, back.PagerAlign);
			Assert.False(back.CustomTable.ShowHeader);
			Assert.False(back.CustomTable.Columns.Comment);
			Assert.Equal("table.png", back.CustomTable.BackImageUrl);
			Assert.Equal("first", back.PagerSettings.FirstPageText);
			Assert.False(back.PagerSettings.Visible);
			Assert.False(back.ItemSettings.ShowBody);
		}

		[Fact]
		public void HtmlSettingsSaveThenLoadGivesBackWhatWasSet()
		{
			HtmlSettings set = new HtmlSettings();
			set.ShowHeader = false;
			set.BackImageUrl = "back.png";
			set.PageSize = 5;
			set.PagerAlign = HorizontalAlign.Right;
			set.GridLines = GridLines.Horizontal;
			set.Columns.Name = false;
			set.HeaderStyle.ForeColor = Color.Blue;
			set.PagerSettings.LastPageText = "last";
			set.ItemSettings.ShowComment = false;

			HtmlSettings back = new HtmlSettings();
			back.Load(set.Save());
			Assert.False(back.ShowHeader);
			Assert.Equal("back.png", back.BackImageUrl);
			Assert.Equal(5, back.PageSize);
			Assert.Equal(HorizontalAlign.Right, back.PagerAlign);
			Assert.Equal(GridLines.Horizontal, back.GridLines);
			Assert.False(back.Columns.Name);
			Assert.Equal(Color.Blue.ToArgb(), back.HeaderStyle.ForeColor.ToArgb());
			Assert.Equal("last", back.PagerSettings.LastPageText);
			Assert.False(back.ItemSettings.ShowComment);
		}
	}
}
