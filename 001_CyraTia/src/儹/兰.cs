namespace 儹
{
	/// <summary>
	/// String helper of the code's string hiding: hands its argument back unchanged (nothing is decoded)
	/// </summary>
	internal static class 兰
	{
		internal static string 壠(string s)
		{
			return s;
		}
	}
}
