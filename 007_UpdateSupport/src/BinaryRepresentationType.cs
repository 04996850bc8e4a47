using System.Security.Cryptography;
using UpdateSupport;

#pragma warning disable 0168
namespace UpdateSupport
{
	public enum BinaryRepresentationType
	{
		None,
		ASCII,
		Unicode,
		UTF7,
		UTF8,
		Base64,
		Hex,
		UUEncode,
		Default = Base64
	}	
}
#pragma warning restore 0168
