using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using UpdateSupport;
using Xunit;

namespace WorkTracer.Tests
{
	public class DBCommonEnumeratorTests : IDisposable
	{
		// Open() is left to the inheritor: this one opens an SQLite file through the
		// SQLite3 ODBC driver (Debian packages unixodbc and libsqliteodbc).
		class Enumerator : DBCommonEnumerator
		{
			readonly string file;
			public Enumerator(string file) : base("users") { this.file = file; }
			public override bool Open()
			{
				connection = new OdbcConnection("Driver={SQLite3};Database=" + file);
				connection.Open();
				return true;
			}
			public void Run(string sql, params object[] values)
			{
				OdbcCommand cmd = new OdbcCommand(sql, connection);
				foreach (object value in values)
					cmd.Parameters.AddWithValue("?", value);
				cmd.ExecuteNonQuery();
			}
		}

		readonly string file = Path.GetTempFileName();
		readonly Enumerator table;

		public DBCommonEnumeratorTests()
		{
			table = new Enumerator(file);
			Assert.True(table.Open());
			table.Run("create table users (id integer primary key, name text, score integer)");
			foreach (int id in new[] { 3, 5, 8, 13, 21 })
				table.Run("insert into users values (?, ?, ?)", id, "user" + id, id * 10);
		}

		public void Dispose()
		{
			table.Close();
			File.Delete(file);
		}

		List<uint> ReadIds()
		{
			List<uint> ids = new List<uint>();
			uint id = 0;
			while (table.GetNext())
			{
				Assert.True(table.GetUIntField("id", ref id));
				ids.Add(id);
			}
			return ids;
		}

		[Fact]
		public void PagesThroughTheTableByID()
		{
			Assert.Equal(5u, table.GetCount());
			Assert.Equal(3u, table.GetMinID());
			Assert.Equal(21u, table.GetLastId());

			table.Enumerate(table.GetMinID(), 2);
			Assert.Equal(new uint[] { 3, 5 }, ReadIds());
			table.Enumerate(6, 2);
			Assert.Equal(new uint[] { 8, 13 }, ReadIds());
			table.Enumerate(22, 2);
			Assert.Empty(ReadIds());
			table.EnumerateRange(5, 21);
			Assert.Equal(new uint[] { 5, 8, 13 }, ReadIds());
			Assert.False(table.GetNext());
		}

		[Fact]
		public void ReadsFieldsOfOneRowAndDeletesIt()
		{
			Assert.True(table.GetInfo(8));
			Assert.True(table.GetNext());
			int score = 0;
			Assert.True(table.GetIntField("score", ref score));
			Assert.Equal(80, score);
			Assert.Equal("user8", table.GetField("name"));
			Assert.Null(table.GetField("missing"));
			Assert.False(table.GetIntField("name", ref score));
			table.StopEnumeration();

			Assert.True(table.Delete(8));
			Assert.False(table.Delete(8));
			Assert.False(table.Delete(0));
			Assert.Equal(4u, table.GetCount());
		}
	}
}
