using System.IO;

namespace ZipLib.Zip
{
	/// <summary>
	/// The data layer writes one unnamed stream: SharpZipLib's ZipOutputStream with its single entry opened
	/// </summary>
	public class ZipOutputStream : ICSharpCode.SharpZipLib.Zip.ZipOutputStream
	{
		public ZipOutputStream(Stream baseOutputStream)
			: base(baseOutputStream)
		{
			PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("data"));
		}
	}

	/// <summary>
	/// SharpZipLib's ZipInputStream positioned on the single entry that ZipOutputStream writes
	/// </summary>
	public class ZipInputStream : ICSharpCode.SharpZipLib.Zip.ZipInputStream
	{
		public ZipInputStream(Stream baseInputStream)
			: base(baseInputStream)
		{
			GetNextEntry();
		}
	}
}
