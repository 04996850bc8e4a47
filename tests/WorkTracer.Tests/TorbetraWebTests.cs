using System;
using System.Collections;
using Torbetra.Web.Controls;
using Xunit;

namespace WorkTracer.Tests
{
	public class TorbetraWebTests
	{
		[Fact]
		public void ChartItemsAreAddedFoundAndRemoved()
		{
			WebChart chart = new WebChart();
			WebChartItem first = new WebChartItem(), second = new WebChartItem(), third = new WebChartItem();
			Assert.Equal(0, chart.Items.Add(first));
			Assert.Equal(1, chart.Items.Add(third));
			chart.Items.Insert(1, second);
			Assert.Same(second, chart.Items[1]);
			Assert.Equal(2, ((IList)chart.Items).IndexOf(third));
			((IList)chart.Items).Remove(second);
			chart.Items.RemoveAt(0);
			Assert.Same(third, Assert.Single(chart.Items));
			Assert.False(((IList)chart.Items).Contains(first));
		}
	}
}
