/*
 * BaseQuery gathers the parts of a query: the target type, a column list, a structured condition
 * collection, a free-text criterion string, ordering, grouping, a top count, distinct and lock
 * flags, and a statement to run before the query. Run hands the query to Processor.Default for
 * execution. The collections are created on first use, and each one is stamped with the query's
 * table alias, which is itself generated the first time it is read. The AddCriterion overloads
 * build the criterion string by quoting values and joining clauses. Serialization goes through
 * Write and Read, which stream every part in one fixed order into a single byte array, so those
 * two methods must change together. PrepareCommandText and ConvertCommandText rewrite generated
 * SQL text for the configured database.
 */
using System;
using WorkTracer;
using Torbetra;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.Common;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Query base
	/// </summary>
	[Serializable]
	public partial class BaseQuery : ISerializable
	{
		[NonSerialized]
		private string tableAlias;
		[NonSerialized]
		private Type m_nObjectType;
		[NonSerialized]
		private AttributesCollection m_Attributes;
		[NonSerialized]
		protected CriteriaCollection _Condition;

        /// <summary>
        /// Unlike the fields around it, this field has no NonSerialized mark, but every field still
        /// travels only through Write and Read, because the class implements ISerializable.
        /// </summary>
        private string m_strCriterion;
		[NonSerialized]
		private OrderByCollection m_OrderBy;
		[NonSerialized]
		private GroupByCollection m_GroupBy;
		[NonSerialized]
		private int m_nTop;
		[NonSerialized]
		private bool isDistinct;
		[NonSerialized]
		private bool isLocked;
		[NonSerialized]
		private string sqlBefore;
		[NonSerialized]
		private int executionTime;
		[NonSerialized]
		private string fromSQLText;
		[NonSerialized]
		private BaseQuery fromSQLQuery;
		[NonSerialized]
		private bool enableGetPrimaryKeyField;
		[NonSerialized]
		private string userAuthenticatedID;

		/// <summary>
		/// Constructor
		/// </summary>
		public BaseQuery() { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="objectType"></param>
		public BaseQuery(Type objectType) { this.ObjectType = objectType; }

		/// <summary>
		/// Get and set table alias
		/// </summary>
		public string TableAlias
		{
			get
			{
				if (tableAlias == null)
				{
                    // The alias is the prefix constant plus a hash of a new GUID string, so
                    // separate queries normally get different aliases. Collections created after
                    // this point copy the alias.
                    tableAlias = AETP池为数据图表计数标识 + FastString.GetStringHash(Guid.NewGuid().ToString());

				}

				return tableAlias;
			}
			set
			{
				// Setting the alias does not change collections that already exist. They keep
				// their old QueryAlias until a setter, Write or Read stamps them again.
				tableAlias = value;
			}
		}

        public string Criterion 
        {
            get { return m_strCriterion; }
            set { m_strCriterion = value; }
        }

		/// <summary>
		/// Get and set object type
		/// </summary>
		public Type ObjectType
		{
			get
			{
				return m_nObjectType;
			}
			set
			{
				m_nObjectType = value;
			}
		}

		/// <summary>
		/// Return an attributes collection
		/// </summary>
		public AttributesCollection Attributes
		{
			get
			{
				if (m_Attributes == null)
				{
					m_Attributes = new AttributesCollection();
					// Reading TableAlias here also forces the alias to be generated if it does not
					// exist yet.
					m_Attributes.QueryAlias = TableAlias;
				}

				return m_Attributes;
			}
			set
			{
				m_Attributes = value;
				// Assigning null is allowed. The next get then creates a new empty collection.
				if (m_Attributes != null)
				{
					m_Attributes.QueryAlias = TableAlias;
				}
			}
		}

		/// <summary>
		/// Return an criteria collection
		/// </summary>
		public CriteriaCollection Condition
		{
			get
			{
				if (_Condition == null)
				{
					_Condition = CriteriaCollection.AND;
					_Condition.QueryAlias = TableAlias;
				}
				return _Condition;
			}

			set
			{
				_Condition = value;
				if (_Condition != null)
				{
					_Condition.QueryAlias = TableAlias;
				}
			}
		}

		/// <summary>
		/// This counter is shared by every query in the process. PrepareCommandText appends it to
		/// the date parameter prefix and only increments it, so parameter names stay distinct
		/// across calls.
		/// </summary>
		static int vi_InsertNum = 0;
		protected List<DbParameter> CriteriaParameters
		{
			get
			{
				// This reads the field and not the property, so it never creates the lazy
				// collection. It returns null, not an empty list, when there is no condition or
				// the condition is empty.
				if (_Condition != null && _Condition.Count > 0) {
                    return _Condition.ToCriteriaParameters();
                }
				else {
                    return null;
                }
			}
		}

		#region Transact sql
		#region AddCriterion
        /// <summary>   
        /// 把where条件加进去
        /// </summary>   
        /// <param name="type">and,or,</param>
        /// <param name="criterion">see criterion</param>  
        public void AddCriterion(string type, string criterion)
        {
            // The first clause is stored as it is, with no connector and no parentheses. Each
            // later clause is added as " type (criterion) ". For example, "a=1" followed by ("or",
            // "b=2") gives "a=1 or (b=2) ".
            if (string.IsNullOrEmpty(this.Criterion)) {
                this.Criterion = criterion;
            }
            else {
                this.Criterion = this.Criterion + " " + type + " (" + criterion + ") ";
            }
        }
        
        /// <summary>   
        ///  采用 = ，对字符串来说 不考虑大小写
        /// </summary>   
        /// <param name="type">and,or</param>
        /// <param name="collumn">列名</param>  
        /// <param name="param">列的值</param>  
        public void AddCriterionEqual(string type, string collumn, string param)
        {
            string criterion;
            // A null value produces only the bracketed column name, which acts as a bare
            // condition. Single quotes in the value are doubled, so "O'Neil" becomes [Name] =
            // 'O''Neil'.
            if (param == null) {
                criterion = "[" + collumn + "]";
            }
            else {
                criterion = "[" + collumn + "] = '" + param.Replace("'", "''") + "'";
            }

            AddCriterion(type, criterion);
        }

        /// <summary>   
        ///  采用 = ，对字符串来说 不考虑大小写
        /// </summary>   
        /// <param name="type">and,or</param>
        /// <param name="collumn">列名</param>  
        /// <param name="param">列的值</param>  
        public void AddCriterionEqual(string type, string collumn, int i_param)
        {
            // Numbers are written into the text unquoted, using their default ToString form.
            string criterion = "[" + collumn + "] = " + i_param;
            AddCriterion(type, criterion);
        }


        public void AddCriterionEqual(string type, string collumn, double d_param)
        {
            string criterion = "[" + collumn + "] = " + d_param;
            AddCriterion(type, criterion);
        }

        public void AddCriterionEqual(string type, string collumn, bool b_param)
        {
            // Booleans are written as 1 or 0 and are not quoted.
            string criterion = "[" + collumn + "] = " + (b_param ? "1" : "0");
            AddCriterion(type, criterion);
        }

        /// <summary>   
        ///  采用 相似
        /// </summary>   
        /// <param name="type">and,or</param>
        /// <param name="collumn">列名</param>  
        /// <param name="param">列的值</param>  
        public void AddCriterion(string type, string collumn, CriterionOperator criterion_type, string param)
        {
            string criterion;
            if (param == null) {
                criterion = "[" + collumn + "]";
            }
            else {
                // For example, ("and", "Name", CriterionOperator.Like, "a%") appends [Name] LIKE
                // 'a%'.
                criterion = "[" + collumn + "] " + GetOperatorStr(criterion_type) + " '" + param.Replace("'", "''") + "'";
            }

            AddCriterion(type, criterion);
        }

        public void AddCriterion(string type, string collumn, CriterionOperator criterion_type, int i_param)
        {
            string criterion = "[" + collumn + "] " + GetOperatorStr(criterion_type) + " " + i_param;
            AddCriterion(type, criterion);
        }

        public void AddCriterion(string type, string collumn, CriterionOperator criterion_type, double d_param)
        {
            string criterion = "[" + collumn + "] " + GetOperatorStr(criterion_type) + " " + d_param;
            AddCriterion(type, criterion);
        }

        public void AddCriterion(string type, string collumn, CriterionOperator criterion_type, bool b_param)
        {
            string criterion = "[" + collumn + "] " + GetOperatorStr(criterion_type) + " " + (b_param ? "1" : "0");
            AddCriterion(type, criterion);
        }

        /// <summary>
        /// Each known operator maps to its SQL token. Any other enum value falls back to its member
        /// name through ToString.
        /// </summary>
        static string GetOperatorStr(CriterionOperator criterion_type) {
            if (criterion_type == CriterionOperator.Equal) {
                return "=";
            }
            else if (criterion_type == CriterionOperator.NotEqual) {
                return "<>";
            }
            else if (criterion_type == CriterionOperator.Less) {
                return "<";
            }
            else if (criterion_type == CriterionOperator.LessOrEqual) {
                return "<=";
            }
            else if (criterion_type == CriterionOperator.More) {
                return ">";
            }
            else if (criterion_type == CriterionOperator.MoreOrEqual) {
                return ">=";
            }
            else if (criterion_type == CriterionOperator.Like) {
                return "LIKE";
            }
            else if (criterion_type == CriterionOperator.NotLike) {
                return "NOT LIKE";
            }
            else {
                return criterion_type.ToString();
            }
        }
		#endregion

		#region OrderBy
        /// <summary>    /// 获得或设置ORDER BY     /// </summary>    
        public OrderByCollection OrderBy
		{
			// This follows the same create-on-first-read and alias-stamping pattern as Attributes.
			get
			{
				if (m_OrderBy == null)
				{
					m_OrderBy = new OrderByCollection();
					m_OrderBy.QueryAlias = TableAlias;
				}

				return m_OrderBy;
			}
			set
			{
				m_OrderBy = value;
				if (m_OrderBy != null)
				{
					m_OrderBy.QueryAlias = TableAlias;
				}
			}
		}
		#endregion
		#region GroupBy

        /// <summary>    /// 获得或设置GROUP BY    /// </summary>    
        public GroupByCollection GroupBy
		{
			get
			{
				if (m_GroupBy == null)
				{
					m_GroupBy = new GroupByCollection();
					m_GroupBy.QueryAlias = TableAlias;
				}

				return m_GroupBy;
			}
			set
			{
				m_GroupBy = value;
				if (m_GroupBy != null)
				{
					m_GroupBy.QueryAlias = TableAlias;
				}
			}
		}
		#endregion

        /// <summary>    /// 获得或设置TOP个数    /// </summary>    
        public int Top
		{
			get { return m_nTop; }
			set { m_nTop = value; }
		}

		/// <summary>
		/// 获得或设置Distinct
		/// </summary>
		public bool Distinct
		{
			get { return isDistinct; }
            set{ isDistinct = value; }
		}

		/// <summary>
		/// 获得或设置Lock
		/// </summary>
		public bool Lock
		{
			get { return isLocked; }
            set{ isLocked = value;}
		}

		/// <summary>
		/// 获得或设置SQL Before
		/// </summary>
		public string SQLBefore
		{
			get { return sqlBefore; }
			set
			{
				// Only a non-empty value gets the "; " separator. Read assigns the field directly,
				// so the separator is not added a second time after a round trip.
				sqlBefore = value;
				if (!string.IsNullOrEmpty(sqlBefore))
					sqlBefore += "; ";//"; " 在MySQL中使用的变量前必须加；
			}
		}

		/// <summary>
		/// 获得或设置ExecutionTime
		/// </summary>
		public int ExecutionTime
		{
			get { return executionTime; }
			set { executionTime = value; }
		}

		/// <summary>
		/// 获得或设置FromSQLText，使用该属性代替ObjectType
		/// </summary>
		protected string FromSQLText
		{
			get { return fromSQLText; }
            set{ fromSQLText = value;}
		}

		/// <summary>
		/// 获得或设置FromSQLQuery，使用该属性代替ObjectType
		/// </summary>
		protected BaseQuery FromSQLQuery
		{
			get { return fromSQLQuery; }
            set{fromSQLQuery = value;}
		}

		/// <summary>
		/// 获取或设置查询的时候是否获取主键字段值
		/// </summary>
		public virtual bool EnableGetPrimaryKeyField
		{
			get
			{
				return enableGetPrimaryKeyField;
			}
			set
			{
				enableGetPrimaryKeyField = value;
			}
		}

		#region BaseQuery中，匿名情况下的相关具体处理代码

		/// <summary>
		/// The base class produces no text. Subclasses override this method.
		/// </summary>
		public virtual string RunToSqlCommandText()
		{
			return "";
		}

        /// <summary>    /// 对sql语句进行预处理    /// </summary>    
        protected List<DbParameter> PrepareCommandText(ref string CommandText)
		{
            // The loop runs until no opening date marker remains, or until an opening marker has
            // no closing marker after it. Each marked date becomes a named DateTime input
            // parameter. The returned list is empty when the text has no markers.
            List<DbParameter> cmdParamList = new List<DbParameter>();

            while (true) {
                int n2 = CommandText.IndexOf(AETP日期限定符首);
                if (n2 < 0) {
                    break;
                }

                // The closing marker is searched for starting at the opening marker, so it must
                // come after it.
                int n3 = CommandText.IndexOf(AETP日期限定符尾, n2);
                if (n3 < 0) {
                    break;
                }

                // The date text is read at a fixed length, the length of the format constant,
                // taken directly after the opening marker, whatever lies before the closing
                // marker.
                string str2 = CommandText.Substring(n2 + AETP日期限定符首.Length, AETP日期限定符格式.Length);
                // For example, if the counter is 5 and the text holds two dates, they become
                // prefix+"5" and prefix+"6", and the counter is left at 7.
                string str3 = AETP日期参数前缀 + vi_InsertNum;

                vi_InsertNum++;
                // The whole span from the opening marker through the end of the closing marker is
                // removed. The parameter name is then inserted at the same position, so the next
                // IndexOf finds the next marker.
                CommandText = CommandText.Remove(n2, (n3 + AETP日期限定符尾.Length) - n2);
                CommandText = CommandText.Insert(n2, str3);
                DbParameter item = Configuration.CreateParameter();
                item.ParameterName = str3;
                item.Direction = ParameterDirection.Input;
                item.DbType = DbType.DateTime;
                // ParseExact with a null provider uses the current culture. It throws
                // FormatException if the text does not match the format.
                item.Value = DateTime.ParseExact(str2, AETP日期格式, null);
                cmdParamList.Add(item);
            }
            // Marker and dialect rewriting runs only after the dates have been turned into
            // parameters.
            CommandText = ConvertCommandText(CommandText);
            return cmdParamList;
		}

        public static string ConvertCommandText(string CommandText)
        {
            if (!Configuration.IsSqlServer)//解决ACCESS不能认[A_B]这种表示法的问题
            {
                // This removes every square bracket, including those the AddCriterion helpers put
                // around column names.
                Regex rTmp = new Regex(@"\[|\]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                CommandText = rTmp.Replace(CommandText, "");
            }

            // Both table-name constants are used as case-insensitive regular expression patterns,
            // not as literal strings.
            Regex r = new Regex(AETP表名词首, RegexOptions.IgnoreCase);
            CommandText = r.Replace(CommandText, AETP表名语义分隔符);

            r = new Regex(AETP表名词尾, RegexOptions.IgnoreCase);
            CommandText = r.Replace(CommandText, AETP表名结束符号 + AETP表名前缀后置符号);

            if (Configuration.IsSQLite)
            {
                CommandText = CommandText.Replace(AETP关键代码首, AETP语法确定连接符);
                CommandText = CommandText.Replace(AETP关键代码尾, AETP语法确定连接符);

                // "SELECT TOP n" is matched for any number of digits. Only the SQLite branch
                // replaces it.
                CommandText = Regex.Replace(CommandText, @"\bSELECT TOP \d+\b", AETP用数据集查询, RegexOptions.IgnoreCase);
                CommandText = Regex.Replace(CommandText, AETP忽略查询多因素排序术语, "", RegexOptions.IgnoreCase);
            }
            else
            {
                CommandText = CommandText.Replace(AETP查询结果临时存入数据表Head, AETP查询结果临时存入数据表Tail);
                CommandText = Regex.Replace(CommandText, AETP查询结果临时存入数据表正则匹配, "", RegexOptions.IgnoreCase);
                CommandText = Regex.Replace(CommandText, AETP忽略查询多因素排序术语, AETP用数据集查询, RegexOptions.IgnoreCase);
            }

            return CommandText;
        }
		#endregion

		#region Run
		/// <summary>
		/// Executes this query
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public object Run(params object[] obj)
		{
			// The user ID is filled from the current principal only when it is not already set.
			// Any exception from that lookup is swallowed, and the ID then stays empty.
			if (string.IsNullOrEmpty(this.UserAuthenticatedID))
			{
				try
				{
					User user= User.CurrentPrincipal;
					if (user != null)
					{
						this.UserAuthenticatedID = user.AuthenticatedID;
					}
				}
				catch { }
			}
			// The result is whatever Processor.Default.Run returns for this query and its
			// arguments.
			return Processor.Default.Run(this, obj);
		}

		/// <summary>
		/// 继承时如果有内存数据集做为数据源时可用此方法
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual object RunLocal(object obj)
		{
			// The base class returns null. Subclasses with an in-memory source override this
			// method.
			return null;
		}
		#endregion

		/// <summary>
		/// If it has error,function may return a wrong string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// This text is for display and is not executable SQL. Reading Attributes, GroupBy and
			// OrderBy creates those collections as a side effect, while Condition is read from its
			// field. Top is rendered as its number, for example 0.
			return "SELECT " + 
				(m_nObjectType != null ? m_nObjectType.Name : "") +
				Attributes.ToString() + 
				(_Condition == null ? "" : " , " + _Condition.ToString(this)) + 
				Criterion +
				GroupBy + OrderBy + Top + ";";
		}

		/// <summary>
		/// 获取指定Column
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Column GetColumn(string name)
		{
			// Each call returns a new Column bound to this query.
			return new Column(name, this);
		}

		public string UserAuthenticatedID
		{
			get { return userAuthenticatedID; }
			set { userAuthenticatedID = value; }
		}
		#endregion


		#region ISerializable 成员
		protected BaseQuery(SerializationInfo info,
			StreamingContext context)
		{
			// This deserialization constructor reads back the byte array that GetObjectData stores
			// under the same TorbetraContext key, then replays Read on it.
			byte[] bs = (byte[])info.GetValue(TorbetraContext, typeof(byte[]));

			using (BinaryReader reader = new BinaryReader(new MemoryStream(bs)))
			{
				this.Read(reader);
			}
		}

		public virtual void GetObjectData(SerializationInfo info,
			StreamingContext context)
		{
			MemoryStream ms = new MemoryStream();

			// The byte array is taken inside the using block, before the writer is disposed.
			using (BinaryWriter writer = new BinaryWriter(ms))
			{
				Write(writer);
                info.AddValue(TorbetraContext, ms.ToArray());
			}
		}
		#endregion


		public void Write(BinaryWriter writer)
		{
			// Stamping the alias here creates any missing collection, Condition included, and
			// generates TableAlias if it is unset.
			this.Attributes.QueryAlias = TableAlias;
			this.OrderBy.QueryAlias = TableAlias;
			this.GroupBy.QueryAlias = TableAlias;
			this.Condition.QueryAlias = TableAlias;

			// This fills the user ID the same way Run does, so a serialized query carries the
			// current user.
			if (string.IsNullOrEmpty(this.UserAuthenticatedID))
			{
				try
				{
					User user = User.CurrentPrincipal;
					if (user != null)
					{
						this.UserAuthenticatedID = user.AuthenticatedID;
					}
				}
				catch { }
			}

			// Null strings are written as empty strings. Read turns an empty user ID back into
			// null, but Criterion and FromSQLText come back as empty strings.
			writer.Write(this.UserAuthenticatedID != null ? this.UserAuthenticatedID : "");
            writer.Write(this.ObjectType != null ? this.ObjectType.AssemblyQualifiedName : "");
			writer.Write(this.TableAlias != null ? this.TableAlias : "");
			writer.Write(this.Criterion != null ? this.Criterion : "");
			this.Attributes.Write(writer);
            // Condition is written only when it holds entries, behind a boolean flag that Read
            // checks before calling CriteriaCollection.Create.
            if (this._Condition != null && this._Condition.Count > 0) {
                writer.Write(true);
				this.Condition.Write(writer);
            }
            else {
                writer.Write(false);
            }
			this.OrderBy.Write(writer);
			this.GroupBy.Write(writer);
			writer.Write(this.Top);
			writer.Write(this.EnableGetPrimaryKeyField);
			writer.Write(this.FromSQLText != null ? this.FromSQLText : "");
			// A nested query is written recursively behind a flag. Read rebuilds it as a plain
			// BaseQuery.
			if (this.FromSQLQuery != null)
			{
				writer.Write(true);
				FromSQLQuery.Write(writer);
			}
			else { writer.Write(false); }

			writer.Write(this.Distinct);

			writer.Write(this.SQLBefore != null ? this.SQLBefore : "");
		}

		/// <summary>
		/// This process-wide cache maps a type name to its Type, and access to it is locked in
		/// Read. A name that Type.GetType cannot resolve is cached as null as well.
		/// </summary>
		static Dictionary<String, Type> _assemblyCache = new Dictionary<String, Type>();

		public void Read(BinaryReader reader)
		{
			// Read must consume the stream in exactly the order Write produced it.
			this.UserAuthenticatedID = reader.ReadString();
			if (string.IsNullOrEmpty(this.UserAuthenticatedID)) { this.UserAuthenticatedID = null; }

			this.ObjectType = null;
			string strTypeName = reader.ReadString();
			if (!string.IsNullOrEmpty(strTypeName))
			{
				lock (_assemblyCache)
				{
					if (_assemblyCache.ContainsKey(strTypeName))
					{
						this.ObjectType = _assemblyCache[strTypeName];
					}
					else
					{
						this.ObjectType = Type.GetType(strTypeName);
						_assemblyCache.Add(strTypeName, this.ObjectType);
					}
				}
			}

			// An empty alias is kept as an empty string and not as null, so the getter will not
			// generate a new one.
			this.TableAlias = reader.ReadString();
			this.Criterion = reader.ReadString();
			this.Attributes.Read(reader);
			if(reader.ReadBoolean())
			{
				// Without the flag, the existing Condition is kept. After deserialization it is
				// null until the getter at the end creates it.
				this.Condition = CriteriaCollection.Create(reader);
			}
			this.OrderBy.Read(reader);
			this.GroupBy.Read(reader);
			this.Top = reader.ReadInt32();
			this.EnableGetPrimaryKeyField = reader.ReadBoolean();
			this.FromSQLText = reader.ReadString();
			if (reader.ReadBoolean())
			{
				this.FromSQLQuery = new BaseQuery();
				this.FromSQLQuery.Read(reader);
			}
			this.Distinct = reader.ReadBoolean();

			// The field is assigned directly, so the stored value, which already ends in "; ", is
			// not extended again.
			this.sqlBefore = reader.ReadString();

			// Each collection's Read can leave its own QueryAlias, so all four are stamped again
			// with the restored alias. This also creates Condition if it is missing.
			this.Attributes.QueryAlias = TableAlias;
			this.OrderBy.QueryAlias = TableAlias;
			this.GroupBy.QueryAlias = TableAlias;
			this.Condition.QueryAlias = TableAlias;
		}
	}
}
