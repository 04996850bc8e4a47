namespace StringEncoding {
  internal class EncodedStrings {
    public static string Decode(string str) {
      if (str == null || str.Length == 0)
        return (str);
      char [] chars = str.ToCharArray();
      for (int i=0; i<chars.Length; i++) {
        chars[i] = (char)(chars[i] - (char)(5725 + i));
      };
      return new string(chars);
    }
    
    
    public static string DecodeUnicode(string str) {
      try {
          uint key1 = 591983395, key2 = 1916441025;
          byte [] _value = System.Convert.FromBase64String(str);

          { 
             byte prevValue = 19;
             for (int i=0; i<_value.Length; i++)
             {
                key1 = (key1 * 4343255 + prevValue + 5235457) % 4294967294;
                key2 = (key2 * 5354354 + prevValue + 22646641) % 4294967294;
                _value[i] = (byte)((int)_value[i] - (int)key2);
                _value[i] = (byte)(_value[i]^key1);
                prevValue = _value[i];
             }
          }
                
          return System.Text.Encoding.Unicode.GetString(_value);
      }
      catch { 
          return null;
      }
    }

   
    
    public static string DecodeUtf8(string str) {
      try { 
          uint k1 = 591983395, k2 = 1916441025;
          byte [] _value = System.Convert.FromBase64String(str);

          { 
             byte prevValue = 19;
             for (int i=0; i<_value.Length; i++)
             {
                k1 = (k1 * 4343255 + prevValue + 5235457) % 4294967294;
                k2 = (k2 * 5354354 + prevValue + 22646641) % 4294967294;
                _value[i] = (byte)((int)_value[i] - (int)k2);
                _value[i] = (byte)(_value[i]^k1);
                prevValue = _value[i];
             }
          }
                
          return System.Text.Encoding.UTF8.GetString(_value); 
      }
      catch { 
          return null; 
      }
    }
  }
}
