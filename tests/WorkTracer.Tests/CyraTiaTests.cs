using System;
using System.Data.SQLite;
using System.IO;
using CyraTia.DataBase;
using Xunit;

namespace WorkTracer.Tests
{
	/// <summary>
	/// The data layer on a SQLite file made here: Workstation's own table, and Language's for the query model.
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
		public void SaveInsertsThenUpdatesAndDeleteRemovesAWorkstation()
		{
			BaseObject.CreateAllObjects();
			Workstation ws = Workstation.CreateInstance();
			ws.DnsName = "pc1";
			ws.DisplayName = "PC1";
			ws.IP = "127.0.0.1";
			ws.Save();
			Assert.True(ws.ID > 0);
			ws.DisplayName = "Front desk";
			ws.Save();
			Query q = new Query(Workstation.TypeObject);
			q.Attributes.Add(Workstation._AllAttributes);
			q.Condition.Add(Criteria.Operator(Workstation.aID, ws.ID));
			Workstation read = (Workstation)Assert.Single(q.Run());
			Assert.Equal("Front desk", read.DisplayName);
			Assert.Equal("pc1", read.DnsName);
			Assert.Equal("127.0.0.1", read.IP);
			read.Delete();
			Assert.Empty(q.Run());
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

		[Fact]
		public void ClonedAttributesAndReadQueriesKeepTheirTableAliasAndPrefix()
		{
			CyraTia.DataBase.Attribute name = new CyraTia.DataBase.Attribute(Language.aName);
			name.QueryAlias = "l";
			Assert.Equal("[l].[Name]", name.ToString());
			Assert.Equal("[l].[Name]", name.Clone().ToString());

			Query q = new Query(Language.TypeObject);
			q.SQLBefore = "SET NOCOUNT ON";
			MemoryStream stream = new MemoryStream();
			q.Write(new BinaryWriter(stream));
			stream.Position = 0;
			Query read = new Query();
			read.Read(new BinaryReader(stream));
			Assert.Equal(q.SQLBefore, read.SQLBefore);

			// a type of another assembly is kept by an attribute and by a query read back
			Assert.Equal(typeof(CyraTiaTests), new CyraTia.DataBase.Attribute("Name", typeof(CyraTiaTests)).TypeObject);
			stream = new MemoryStream();
			new Query(typeof(CyraTiaTests)).Write(new BinaryWriter(stream));
			stream.Position = 0;
			read.Read(new BinaryReader(stream));
			Assert.Equal(typeof(CyraTiaTests), read.ObjectType);
		}

		[Fact]
		public void SqlTextQualifiesColumnsNegatesExistsAndResolvesTheAliasOfASingleCriterion()
		{
			Assert.Equal("[l].[Name]", new Column("l.Name").NameForSql);

			QueryValue sub = new QueryValue("", "Languages");
			Assert.Equal(1, sub.RunToSqlCommandText().Split(new[] { " FROM " }, StringSplitOptions.None).Length - 1);
			Add("German", "de");
			Assert.Equal(1, new QueryValue(Language.TypeObject, "Languages").QueryRowsCount());
			Assert.StartsWith("EXISTS (", Criteria.Exist(sub).ToString());
			Assert.StartsWith("NOT EXISTS (", Criteria.NotExist(sub).ToString());

			Query q = new Query(Language.TypeObject);
			q.TableAlias = "l";
			q.Condition.Add(new Criteria("{0}.ID = 1"));
			Assert.Equal("l.ID = 1", q.Condition.ToString(q));
			q.TableAlias = "";
			Assert.Contains("Languages", q.ToString());

			// two joins follow each other
			Add("English", "en");
			Query joined = new Query(Language.TypeObject);
			joined.TableAlias = "a";
			joined.Condition.Add(Criteria.InnerJoin(new Query(Language.TypeObject) { TableAlias = "b" }, new Column("a.ShortName"), CriterionOperator.Equal, new Column("b.ShortName")));
			joined.Condition.Add(Criteria.InnerJoin(new Query(Language.TypeObject) { TableAlias = "c" }, new Column("b.ID"), CriterionOperator.Equal, new Column("c.ID")));
			Assert.Equal(2, joined.QueryRowsCount());
		}

		[Fact]
		public void ASaveWhoseCommitFailsThrows()
		{
			Language l = Add("German", "de");
			Torbetra.Configuration.ConnectionString += "Default Timeout=1;";
			// another connection reads in a transaction: the save's commit can't take the file
			using (SQLiteConnection reader = new SQLiteConnection("Data Source=" + file))
			{
				reader.Open();
				new SQLiteCommand("BEGIN", reader).ExecuteNonQuery();
				new SQLiteCommand("SELECT COUNT(*) FROM Languages", reader).ExecuteScalar();
				l.Name = "Deutsch";
				Assert.ThrowsAny<Exception>(() => l.Save());
			}
		}

		[Theory]
		[InlineData(CriterionOperator.Equal, "de", "German")]
		[InlineData(CriterionOperator.NotEqual, "de", "English,Russian")]
		[InlineData(CriterionOperator.Less, "en", "German")]
		[InlineData(CriterionOperator.LessOrEqual, "en", "English,German")]
		[InlineData(CriterionOperator.More, "en", "Russian")]
		[InlineData(CriterionOperator.MoreOrEqual, "en", "English,Russian")]
		[InlineData(CriterionOperator.Like, "%e%", "English,German")]
		[InlineData(CriterionOperator.NotLike, "%e%", "Latin,Russian")]
		[InlineData(CriterionOperator.In, "'de', 'ru'", "German,Russian")]
		[InlineData(CriterionOperator.NotIn, "'de', 'ru'", "English")]
		[InlineData(CriterionOperator.Null, null, "Latin")]
		[InlineData(CriterionOperator.NotNull, null, "English,German,Russian")]
		public void CriteriaSelectByEachOperator(CriterionOperator op, string value, string expected)
		{
			Add("Russian", "ru");
			Add("English", "en");
			Add("German", "de");
			Language latin = new Language();
			latin.Name = "Latin";
			latin.Save();
			string column = op == CriterionOperator.Like || op == CriterionOperator.NotLike ? Language.aName : Language.aShortName;
			Criteria criteria = value == null ? Criteria.Operator((Column)column, op) : Criteria.Operator((Column)column, op, new ParameterValue(value));
			BaseObjectList rows = Select(criteria);
			string[] names = new string[rows.Count];
			for (int i = 0; i < rows.Count; i++)
				names[i] = ((Language)rows[i]).Name;
			Assert.Equal(expected, string.Join(",", names));
		}
	}
}
