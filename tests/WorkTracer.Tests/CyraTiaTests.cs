using System;
using System.Data.SQLite;
using System.IO;
using CyraTia.DataBase;
using Xunit;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The data layer on a SQLite file made here; Workstation is not in the build yet, so Language stands for a table.
	/// </summary>
	public class CyraTiaTests : IDisposable
	{
		readonly string file = Path.Combine(Path.GetTempPath(), "cyratia-" + Guid.NewGuid().ToString("N") + ".db");

		public CyraTiaTests()
		{
			Torbetra.Configuration.FreeAllConnections();
			Torbetra.Configuration.ConnectionString = "Data Source=" + file + ";Version=3;FailIfMissing=False;";
			using (SQLiteConnection c = new SQLiteConnection("Data Source=" + file))
			{
				c.Open();
				new SQLiteCommand("CREATE TABLE Languages (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ShortName TEXT)", c).ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			Torbetra.Configuration.FreeAllConnections();
			SQLiteConnection.ClearAllPools();
			File.Delete(file);
		}

		static Language Add(string name, string short_name)
		{
			Language l = new Language();
			l.Name = name;
			l.ShortName = short_name;
			l.Save();
			return l;
		}

		static BaseObjectList Select(Criteria criteria)
		{
			Query q = new Query(Language.TypeObject);
			q.Attributes.Add(Language._AllAttributes);
			q.Condition.Add(criteria);
			q.OrderBy.Add(Language.aName);
			return q.Run();
		}

		[Fact]
		public void SaveInsertsThenUpdatesAndDeleteRemoves()
		{
			Language l = Add("English", "en");
			Assert.True(l.ID > 0);
			l.Name = "Englisch";
			l.Save();
			Language read = (Language)Select(Criteria.Operator(Language.aID, l.ID))[0];
			Assert.Equal("Englisch", read.Name);
			Assert.Equal("en", read.ShortName);
			read.Delete();
			Assert.Empty(Select(Criteria.Operator(Language.aID, l.ID)));
		}

		[Fact]
		public void QuerySelectsWithCriteriaOrderAndPages()
		{
			Add("Russian", "ru");
			Add("English", "en");
			Add("German", "de");
			Add("Spanish", "es");
			Query q = new Query(Language.TypeObject);
			q.Attributes.Add(Language._AllAttributes);
			q.Condition.Add(Criteria.Operator(Language.aShortName, CriterionOperator.NotEqual, new ParameterValue("es")));
			q.OrderBy.Add(Language.aName);
			Assert.Equal(3, q.QueryRowsCount());
			int total;
			BaseObjectList page = q.Run(1, 2, out total);
			Assert.Equal(3, total);
			Assert.Single(page);
			Assert.Equal("Russian", ((Language)page[0]).Name);
			Assert.Equal(new[] { "English", "German" }, new[] { ((Language)q.Run(0, 2)[0]).Name, ((Language)q.Run(0, 2)[1]).Name });
		}
	}
}
