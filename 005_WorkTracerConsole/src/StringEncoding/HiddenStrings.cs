// The string helpers of the console's string hiding. Each hands its argument back unchanged: nothing is decoded.

namespace 儻
{
  internal class 凓
  {
    internal static string 曓(string s)
    {
      return s;
    }
  }
}

namespace e_string
{
  internal class Strings
  {
    internal static string Decode(string s)
    {
      return s;
    }
  }
}

namespace WorkTracerConsole
{
  internal class StringTable
  {
    internal static string Get(string s)
    {
      return s;
    }
  }

  internal class StringCipher
  {
    internal static string Decode(string s)
    {
      return s;
    }
  }

  /// <summary>
  /// ((byte)N).ASCIIString(): an index into the hidden strings; hands the index back as its text.
  /// </summary>
  internal static class HiddenStringIndex
  {
    internal static string ASCIIString(this byte index)
    {
      return index.ToString();
    }

    internal static string ToASCIIString(this byte index)
    {
      return index.ToString();
    }
  }
}
