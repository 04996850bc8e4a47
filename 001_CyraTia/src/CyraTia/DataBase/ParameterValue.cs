using System;
namespace CyraTia.DataBase
{
	/// <summary>
	/// Represents value in sql command parameter
	/// </summary>
	public class ParameterValue
	{
		bool isConstant;
        object value;

		/// <summary>
		/// Parameter value
		/// </summary>
		public object Value
		{
			get
			{
				return value;
			}
		}
        /// <summary>
		/// Convert to string (Parameter values will be converted to SQL strings)  
		/// </summary>
        /// <returns>string</returns>
		public string ToSqlString()
		{
			if (Value == null) { return null; }
			if (isConstant)
			{
				//Is constant-string
				return Value.ToString();
			}
			if (Value.GetType() == typeof(string))
			{
				//is string?
				return "\"" + ((string)Value).Replace("\"", "\"\"") + "\"";
			}
			if (Value.GetType() == typeof(System.DateTime))
			{
				// is datetime
				return "#" + ((DateTime)Value).ToString("yyyy-MM-dd HH:mm:ss fff") + "#";
			}
			if (Value.GetType() == typeof(bool))
			{
				//is bool
				if ((bool)Value == false)
				{
					return "0";
				}
				else
				{
					return "1";
				}
			}
            if (Value is QueryValue)
            {
                // if query value
                return (Value as QueryValue).RunToSqlCommandText();
            }
            if (Value is Query)
            {
                return (Value as Query).RunToSqlCommandText();
            }
			return Value.ToString();
		}
        /// <summary>
		/// A value that represents no value
		/// </summary>
        public ParameterValue()
            : this(null, false)
        {
        }
        /// <summary>
		/// Represents value in sql command parameter
		/// </summary>
		/// <param name="val">Parameter value</param>
        public ParameterValue(object val)
            : this(val, false)
        {
        }
		/// <summary>
		/// Represents value in sql command parameter
		/// </summary>
		/// <param name="val">Parameter value</param>
        /// <param name="is_constant">is constant value</param>
		public ParameterValue(object val, bool is_constant)
		{
			this.value = val;
			this.isConstant = is_constant;
		}
		/// <summary>
		/// Convert the object to string.
		/// </summary>
		/// <returns>String value</returns>
		public override string ToString()
		{
			return ToSqlString();
		}

		public void Write(System.IO.BinaryWriter writer)
		{
			writer.Write(isConstant);
			if (Value == null || Value.ToString() == null)
			{
				writer.Write(false);
			}
			else
			{
				writer.Write(true);
				writer.Write(this.ToSqlString());
			}
		}
		public void Read(System.IO.BinaryReader reader)
		{
			isConstant = reader.ReadBoolean();
			if (reader.ReadBoolean())
			{
				value = reader.ReadString();
				isConstant = true;//Must be constant
			}
			else
			{
				value = null;
			}
		}
	}
}
