using UpdateSupport;
using Xunit;

namespace WorkTracer.Tests
{
	public class IPHelperTests
	{
		[Fact]
		public void AddressesConvertAndCompareByOctetFromTheFirst()
		{
			uint low = IPHelper.StringToIP("10.0.0.255");
			uint high = IPHelper.StringToIP("10.0.1.0");
			Assert.Equal("10.0.0.255", IPHelper.IPToString(low));
			Assert.Equal(-1, IPHelper.IPCmp(low, high));
			Assert.Equal(1, IPHelper.IPCmp(high, low));
			Assert.Equal(0, IPHelper.IPCmp(low, low));
			Assert.Equal(0u, IPHelper.StringToIP("not an address"));
		}
	}
}
