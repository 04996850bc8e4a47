using System;
using System.Data;
using System.Data.Odbc;

namespace UpdateSupport
{

	public class DBCommonEnumerator
	{
		protected string  table_name;
		protected OdbcConnection connection = null;
		protected OdbcDataReader reader = null;

		public class ClosedConnectionException : Exception
		{
			public ClosedConnectionException():base("Sorry, but open this object first")
			{}
		}
		

		public DBCommonEnumerator(string in_table_name)
		{
			table_name = in_table_name;
		}
		//the open routine. we don't know the table structire
		//so the inheriton have to impliment this
		//the open routine have to initialize the connection object
		public virtual bool Open()
		{
			return false;
		}
		//close the connection if any
		public virtual void Close()
		{
			if(reader != null)
			{
				reader.Close();
				reader = null;
			}
		}
		//return the number of records in the table
		public uint GetCount()
		{
			string scmd = "select count(*) from "+table_name;
			OdbcCommand cmd = new OdbcCommand(scmd, connection);
			return System.Convert.ToUInt32(cmd.ExecuteScalar());
		}

		public uint GetMinID()
		{
			string cmd_string = "select min(id) from "+table_name;
			OdbcCommand cmd = new OdbcCommand(cmd_string, connection);
			return System.Convert.ToUInt32(cmd.ExecuteScalar());		
		}
		
		public void Enumerate()
		{
			string cmd_string = "select * from "+table_name;
			OdbcCommand cmd = new OdbcCommand(cmd_string, connection);
			reader = cmd.ExecuteReader();
		}

		public void Enumerate(uint start_id, uint count)
		{
			string cmd_string = "select * from "+table_name+" where id >= "+start_id.ToString()+" order by id asc limit "+count.ToString();
			OdbcCommand cmd = new OdbcCommand(cmd_string, connection);
			reader = cmd.ExecuteReader();
		}

		public void EnumerateRange(uint start_id, uint last_id)
		{
			string cmd_string = "select * from "+table_name+" where id >= "+start_id.ToString()+" and id < "+last_id.ToString()+" order by id asc";
			OdbcCommand cmd = new OdbcCommand(cmd_string, connection);
			reader = cmd.ExecuteReader();
		}

		public bool GetNext()
		{
			if(reader == null)
				return false;
			
			if(reader.Read())
				return true;
			
			reader.Close();
			reader = null;
			return false;
		}

		public void StopEnumeration()
		{
			if(reader != null)
			{
				reader.Close();
				reader = null;
			}
		}

		public string GetField(string field_name)
		{
			string val = null;
			try
			{
				val = reader[field_name].ToString();
			}
			catch
			{
			}
			return val;
		}
		
		public bool GetIntField(string field_name, ref int val)
		{
			try
			{
				val = System.Convert.ToInt32(GetField(field_name));
				return true;
			}
			catch{}
			return false;
		}
		
		public bool GetUIntField(string field_name, ref uint val)
		{
			try
			{
				val = System.Convert.ToUInt32(GetField(field_name));
				return true;
			}
			catch{}
			return false;
		}

		public bool GetDateTimeField(string field_name, ref System.DateTime val)
		{
			try
			{
				int ordinal = reader.GetOrdinal(field_name);
				val = reader.GetDateTime(ordinal);
				return true;
			}
			catch
			{
			}
			return false;
		}

		public bool GetInfo(uint id)
		{
			if(connection == null)
				return false;
			
			string sql = "select * from "+table_name+" where id = " + id.ToString();
			OdbcCommand cmd = new OdbcCommand(sql, connection);
			reader = cmd.ExecuteReader();
			return reader != null;
		}
		
		public uint GetLastId()
		{
			string sql = "select max(id) from "+table_name;
			OdbcCommand cmd = new OdbcCommand(sql, connection);
			return System.Convert.ToUInt32(cmd.ExecuteScalar());
		}

		public bool Delete(uint id)
		{
			if(id == 0)
				return false;
			string sql = "delete from "+table_name+" where id="+id.ToString();
			OdbcCommand cmd = new OdbcCommand(sql, connection);
			return cmd.ExecuteNonQuery() == 1;
		}
	}
}
