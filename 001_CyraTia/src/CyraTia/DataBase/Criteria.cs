/*
 * Builds one SQL condition fragment in one of several forms: column against a parameter, column
 * against a column (optionally with join text), column against a subquery, prebuilt condition
 * text, or a nested CriteriaCollection held as _Child. The constructors and the static Operator
 * and Join factories each fill only a subset of the private fields. ToStringCriteria later decides
 * which form to render by testing those fields in a fixed order. ToString suppresses criteria that
 * carry join text; ToStringJoin renders those as "<join> On <condition>". ParameterName and
 * ToCriteriaParameters together turn SQLite text values into named DbParameters. Write and Read
 * persist the fields in one fixed order that both must keep.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 这个类用来指定查询条件
    /// </summary>
    [Serializable]
    public class Criteria
    {
        /// <summary>
        /// Backing field for the alias. The setter pushes it into _Child, and ToStringCriteria
        /// copies it onto _Colname just before rendering.
        /// </summary>
        protected string _QueryAlias;
        /// <summary>
        /// 查询的别名
        /// </summary>
        public string QueryAlias
        {
            get { return _QueryAlias; }
            set
            {
                _QueryAlias = value;
                // The alias reaches the child only at set time, so a collection assigned later
                // through Child gets no alias until QueryAlias is set again.
                if (_Child != null)
                {
                    _Child.QueryAlias = _QueryAlias;
                }
            }
        }

        /// <summary>
        /// 比较列1
        /// </summary>
        private Column _Colname;
        /// <summary>
        /// 比较条件
        /// </summary>
        private CriterionOperator _Operator;
        /// <summary>
        /// 参数
        /// </summary>
        private ParameterValue _Parameter;
        /// <summary>
        /// 查询语句
        /// </summary>
        private BaseQuery _Query;
        /// <summary>
        /// 查询语句结果
        /// </summary>
        private string _QueryValue;
        /// <summary>
        /// 比较列二
        /// </summary>
        private Column _Colname2;
        /// <summary>
        /// propertyName Left join
        /// </summary>
        private string _JoinCriteria;
        /// <summary>
        /// 1,criteria SQL
        /// </summary>
        private string _SubCriteria;

        /// <summary>
        /// 下级条件集合
        /// </summary>
        private CriteriaCollection _Child;

        /// <summary>
        /// Deserializing constructor. The reader must be positioned at data written by Write,
        /// because Read consumes the fields in Write's exact order.
        /// </summary>
        public Criteria(System.IO.BinaryReader rd)
        {
            Read(rd);
        }

        public Criteria() { }

        /// <summary>
        /// Both criteria
        /// </summary>
        public static Criteria operator &(Criteria criteria1, Criteria criteria2)
        {
            // The result holds only _Child, so ToStringCriteria defers entirely to the AND
            // collection. Chaining a & b & c nests one collection inside another.
            CriteriaCollection both = new CriteriaCollection(CriterionMode.AND);
            both.Add(criteria1);
            both.Add(criteria2);
            return new Criteria(both);
        }
        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="criterion">比较条件</param>
        public Criteria(string criterion) { _SubCriteria = criterion; }
        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="child">比较条件</param>
        public Criteria(CriteriaCollection child) { _Child = child; }
        /// <summary>
        /// 创建一个比较,比较类型为相等
        /// </summary>
        /// <param name="collumn">列</param>
        /// <param name="obj_param">参数</param>
        public Criteria(string collumn, object obj_param)
            : this(collumn, CriterionOperator.Unknown, new ParameterValue(obj_param))
        {
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn">列</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="param">参数</param>
        public Criteria(string collumn, CriterionOperator criterion_type, object param)
            : this(collumn, criterion_type, new ParameterValue(param)) { }
        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn">列</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="param">参数</param>
        public Criteria(string collumn, CriterionOperator criterion_type, ParameterValue param)
            : this((Column)collumn, criterion_type, param) { }

        /// <summary>
        /// With a null query, a ParameterValue built from null is stored so rendering takes the
        /// column-and-parameter branch instead of the subquery branch.
        /// </summary>
        public Criteria(string collumn, CriterionOperator criterion_type, QueryValue query)
        {
            _Colname = (Column)collumn;
            _Operator = criterion_type;
            _Query = query;
            if (query == null)
            {
                _Parameter = new ParameterValue((object)null);
            }
        }

        /// <summary>
        /// Compares against a column of another query. No join text is built, so this renders
        /// through the plain column-versus-column branch as "col1 op col2".
        /// </summary>
        public Criteria(string collumn, CriterionOperator criterion_type, BaseQuery parent_query, string parent_query_collumn)
        {
            _Colname = (Column)collumn;
            _Colname2 = new Column(parent_query_collumn, parent_query);
            _Operator = criterion_type;
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn">列</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="value">参数</param>
        public Criteria(Column collumn, CriterionOperator criterion_type, ParameterValue value)
        {
            _Colname = collumn;
            _Operator = criterion_type;
            _Parameter = value;
            // For In and NotIn the value is rewrapped with the flag set to true. ToStringCriteria
            // then encloses its ToSqlString output in parentheses.
            if (_Operator == CriterionOperator.In || _Operator == CriterionOperator.NotIn)
            {
                _Parameter = new ParameterValue(value.Value, true);
            }
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn1">列1</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="collumn2">列2</param>
        public Criteria(Column collumn1, CriterionOperator criterion_type, Column collumn2)
            : this(collumn1, criterion_type, collumn2, JoinMode.Join) { }

        /// <summary>
        /// Besides storing the comparison, this builds _JoinCriteria as "&lt;join keyword&gt;
        /// &lt;subquery SQL&gt; &lt;alias&gt;". The query comes from join_collumn2 first, else from
        /// collumn1. For example, LeftJoin with a second column whose parent query has alias b
        /// gives "Left Join &lt;that query's SQL&gt; b".
        /// </summary>
        public Criteria(Column collumn1, CriterionOperator criterion_type, Column join_collumn2, JoinMode join)
        {
            _Colname = collumn1;
            _Colname2 = join_collumn2;
            _Operator = criterion_type;

            // JoinMode.None leaves _JoinCriteria null, so ToString renders this as an ordinary
            // condition and ToStringJoin adds nothing for it.
            if (join == JoinMode.None) return;

            string join_mode_sql = null;
            switch (join)
            {
                case JoinMode.Join:
                    join_mode_sql = "Join";
                    break;
                case JoinMode.LeftJoin:
                    join_mode_sql = "Left Join";
                    break;
                case JoinMode.RightJoin:
                    join_mode_sql = "Right Join";
                    break;
                case JoinMode.OuterJoin:
                    join_mode_sql = "Outer Join";
                    break;
                case JoinMode.LeftOuterJoin:
                    join_mode_sql = "Left Outer Join";
                    break;
                case JoinMode.RightOuterJoin:
                    join_mode_sql = "Right Outer Join";
                    break;
            }

            // When neither column has a parent query, _JoinCriteria is empty. ToString then does
            // not suppress the condition, and ToStringJoin emits no join for it.
            if (join_collumn2.ParentQuery != null)
            {
                _JoinCriteria = join_mode_sql + " " + join_collumn2.ParentQuery.RunToSqlCommandText() + " " + join_collumn2.ParentQuery.TableAlias;
            }
            else if (collumn1.ParentQuery != null)
            {
                _JoinCriteria = join_mode_sql + " " + collumn1.ParentQuery.RunToSqlCommandText() + " " + collumn1.ParentQuery.TableAlias;
            }
            else
            {
                _JoinCriteria = "";
            }
        }

        /// <summary>
        /// The whole condition text is built now and stored in _SubCriteria, so ToStringCriteria
        /// returns it through its final branch. With a null value only the operator keyword is
        /// appended, for example "(&lt;sql&gt;) IS  NULL" for CriterionOperator.Null.
        /// </summary>
        public Criteria(QueryValue query, CriterionOperator criterion_type, ParameterValue value)
        {
            _SubCriteria = "(" + query.RunToSqlCommandText() + ")";
            if (value == null || value.Value == null)
            {
                _SubCriteria += " " + GetOperator(criterion_type);
            }
            else if (criterion_type == CriterionOperator.In
                || criterion_type == CriterionOperator.NotIn)
            {
                _SubCriteria = this._SubCriteria + " " + GetOperator(criterion_type) + " (" + value.ToSqlString() + ")";
            }
            else
            {
                _SubCriteria = this._SubCriteria + " " + GetOperator(criterion_type) + " " + value.ToSqlString();
            }
        }

        /// <summary>
        /// Same fields as the column-to-column constructor, but no join text is ever produced, so
        /// this always renders as a plain comparison.
        /// </summary>
        public static Criteria Operator(Column collumn1, CriterionOperator criterion_type, Column join_collumn2)
        {
            Criteria criterion = new Criteria();
            criterion._Colname = collumn1;
            criterion._Colname2 = join_collumn2;
            criterion._Operator = criterion_type;

            return criterion;
        }
        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn1">列1</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="value">参数</param>
        public static Criteria Operator(Column collumn1, CriterionOperator criterion_type, ParameterValue value)
        {
            Criteria criterion = new Criteria();
            criterion._Colname = collumn1;
            criterion._Operator = criterion_type;
            // A null value is replaced by an empty ParameterValue so _Parameter is non-null. That
            // keeps rendering in the column-and-parameter branch.
            if (value == null)
            {
                criterion._Parameter = new ParameterValue();
            }
            else
            {
                criterion._Parameter = value;
                if (criterion_type == CriterionOperator.In
                    || criterion_type == CriterionOperator.NotIn)
                {
                    criterion._Parameter = new ParameterValue(value.Value, true);
                }
            }
            return criterion;
        }

        /// <summary>
        /// A non-null query renders as "col op (&lt;subquery SQL&gt;)". A null query gets an empty
        /// ParameterValue, which sends rendering to the parameter branch instead.
        /// </summary>
        public static Criteria Operator(Column collumn1, CriterionOperator criterion_type, QueryValue query)
        {
            Criteria criterion = new Criteria();
            criterion._Colname = collumn1;
            criterion._Operator = criterion_type;

            criterion._Query = query;
            if (query == null)
            {
                criterion._Parameter = new ParameterValue();
            }

            return criterion;
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn1">列1</param>
        /// <param name="criterion_type">比较条件</param>
        public static Criteria Operator(Column collumn1, CriterionOperator criterion_type)
        {
            // The fields are filled before the operator check. Any operator other than Null or
            // NotNull throws, so no instance is returned in that case.
            Criteria criterion = new Criteria();
            criterion._Colname = collumn1;
            criterion._Operator = criterion_type;
            criterion._Parameter = new ParameterValue();

            if (criterion_type != CriterionOperator.Null
                && criterion_type != CriterionOperator.NotNull)
            {
                throw new System.Exception("Collection.Operator只能是：IsNull IsNotNull");
            }

            return criterion;
        }

        /// <summary>
        /// 创建一个比较,比较类型为相等
        /// </summary>
        /// <param name="collumn1">列</param>
        /// <param name="value">参数</param>
        public static Criteria Operator(string collumn1, object value)
        {
            Criteria criterion = new Criteria();
            criterion._Colname = (Column)collumn1;
            // A null value becomes CriterionOperator.Null, so it renders as "col IS NULL" rather
            // than an equality against null.
            if (value == null)
            {
                criterion._Operator = CriterionOperator.Null;
            }
            else
            {
                criterion._Operator = CriterionOperator.Equal;
            }

            if (value == null)
            {
                criterion._Parameter = new ParameterValue();
            }
            else
            {
                criterion._Parameter = new ParameterValue(value);
            }

            return criterion;
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="collumn1">列1</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="value">参数</param>
        public static Criteria Operator(string collumn1, CriterionOperator criterion_type, object value)
        {
            // Chooses the storage by the runtime type of value. Null gets an empty parameter, a
            // Query or QueryValue is stored as a subquery, and anything else becomes a parameter.
            Criteria criterion = new Criteria();
            criterion._Colname = (Column)collumn1;
            criterion._Operator = criterion_type;

            if (value == null)
            {
                criterion._Parameter = new ParameterValue();
            }
            else if (value is QueryValue || value is Query)
            {
                // Stored queries are rendered later through _QueryValue by ToStringCriteria, not
                // at construction time.
                criterion._Query = value as BaseQuery;
            }
            else
            {
                criterion._Parameter = new ParameterValue(value);
                if (criterion_type == CriterionOperator.In
                || criterion_type == CriterionOperator.NotIn)
                {
                    criterion._Parameter = new ParameterValue(value, true);
                }
            }

            return criterion;
        }

        /// <summary>
        /// 创建一个比较
        /// </summary>
        /// <param name="attribute">属性</param>
        /// <param name="criterion_type">比较条件</param>
        /// <param name="value">参数</param>
        public static Criteria Operator(Attribute attribute, CriterionOperator criterion_type, ParameterValue value)
        {
            // Works like the QueryValue constructor, except the left side comes from
            // attribute.ToCriteriaString(). The finished text goes into _SubCriteria, so the
            // operator is not kept in _Operator.
            Criteria criterion = new Criteria();
            criterion._SubCriteria = "(" + attribute.ToCriteriaString() + ")";
            if (value == null || value.Value == null)
            {
                criterion._SubCriteria += " " + GetOperator(criterion_type);
            }
            else if (criterion_type == CriterionOperator.In
                || criterion_type == CriterionOperator.NotIn)
            {
                criterion._SubCriteria += " " + GetOperator(criterion_type)
                    + " (" + value.ToSqlString() + ")";
            }
            else
            {
                criterion._SubCriteria += " " + GetOperator(criterion_type)
                    + " " + value.ToSqlString();
            }
            return criterion;
        }

        /// <summary>
        /// 检测主外检关系
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Criteria Exist(QueryValue query)
        {
            Criteria criterion = new Criteria();
            // The full EXISTS text is fixed at call time. Later changes to the query do not alter
            // this criteria.
            criterion._SubCriteria = "EXISTS (" + query.RunToSqlCommandText() + ")";
            return criterion;
        }

        /// <summary>
        /// 检测主外检关系
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Criteria NotExist(QueryValue query)
        {
            Criteria criterion = new Criteria();
            criterion._SubCriteria = "NOT EXISTS (" + query.RunToSqlCommandText() + ")";
            return criterion;
        }

        /// <summary>
        /// Unlike the constructor, the joined source comes from the query argument, not from the
        /// columns. If JoinMode.None is passed, the criteria returns with no join text.
        /// </summary>
        public static Criteria Join(BaseQuery query, JoinMode join_mode, Column collumn1, CriterionOperator criterion_type, Column join_collumn2)
        {
            Criteria criterion = new Criteria();
            criterion._Colname = collumn1;
            criterion._Colname2 = join_collumn2;
            criterion._Operator = criterion_type;

            if (join_mode == JoinMode.None) return criterion;

            string join_mode_sql = null;

            switch (join_mode)
            {
                case JoinMode.Join:
                    join_mode_sql = "Join";
                    break;
                case JoinMode.LeftJoin:
                    join_mode_sql = "Left Join";
                    break;
                case JoinMode.RightJoin:
                    join_mode_sql = "Right Join";
                    break;
                case JoinMode.OuterJoin:
                    join_mode_sql = "Outer Join";
                    break;
                case JoinMode.LeftOuterJoin:
                    join_mode_sql = "Left Outer Join";
                    break;
                case JoinMode.RightOuterJoin:
                    join_mode_sql = "Right Outer Join";
                    break;
            }

            // A query with an object type and no conditions or attributes joins the bare table
            // instead of a subquery. The table name comes from a new instance created by
            // Activator, which requires a parameterless constructor and a type castable to
            // BaseObject. The result is "<join keyword> <TableName> <alias>".
            if (query.ObjectType != null
                && query.Condition.Count == 0
                && query.Attributes.Count == 0)
            {
                BaseObject obj = (BaseObject)Activator.CreateInstance(query.ObjectType);
                criterion._JoinCriteria = join_mode_sql + " " + obj.TableName + " " + query.TableAlias;
            }
            else
            {
                criterion._JoinCriteria = join_mode_sql + " " + query.RunToSqlCommandText() + " " + query.TableAlias;
            }
            return criterion;
        }

        public static Criteria InnerJoin(BaseQuery query, Column collumn1, CriterionOperator criterion_type, Column join_collumn2)
        {
            return Join(query, JoinMode.Join, collumn1, criterion_type, join_collumn2);
        }

        public static Criteria LeftJoin(BaseQuery query, Column collumn1, CriterionOperator criterion_type, Column join_collumn2)
        {
            return Join(query, JoinMode.LeftJoin, collumn1, criterion_type, join_collumn2);
        }

        /// <summary>
        /// Maps the operator to its SQL keyword. Unknown is treated as equality, which covers the
        /// constructor that passes CriterionOperator.Unknown. Any value not listed falls back to
        /// the enum member's name.
        /// </summary>
        private static string GetOperator(CriterionOperator criterion_type)
        {
            if (criterion_type == CriterionOperator.Unknown)
            {
                return "=";
            }
            else if (criterion_type == CriterionOperator.Equal)
            {
                return "=";
            }
            else if (criterion_type == CriterionOperator.NotEqual)
            {
                return "<>";
            }
            else if (criterion_type == CriterionOperator.Less)
            {
                return "<";
            }
            else if (criterion_type == CriterionOperator.LessOrEqual)
            {
                return "<=";
            }
            else if (criterion_type == CriterionOperator.More)
            {
                return ">";
            }
            else if (criterion_type == CriterionOperator.MoreOrEqual)
            {
                return ">=";
            }
            else if (criterion_type == CriterionOperator.Like)
            {
                return "Like";
            }
            else if (criterion_type == CriterionOperator.NotLike)
            {
                return "Not Like";
            }
            else if (criterion_type == CriterionOperator.In)
            {
                return "In";
            }
            else if (criterion_type == CriterionOperator.NotIn)
            {
                return "not In";
            }
            else if (criterion_type == CriterionOperator.Null)
            {
                return "IS  NULL";
            }
            else if (criterion_type == CriterionOperator.NotNull)
            {
                return "IS  NOT NULL";
            }

            return criterion_type.ToString();
        }

        #region 下级条件
        /// <summary>
        /// 下级条件集合
        /// </summary>
        public CriteriaCollection Child
        {
            get { return _Child; }
            set { _Child = value; }
        }
        #endregion

        #region 转换成字符串类型
        /// <summary>
        /// Tests fields in priority order: child collection, then Null/NotNull, then parameter,
        /// then second column, then subquery text, then raw _SubCriteria. Because of that order, a
        /// criteria with both a parameter and a second column renders as the parameter comparison.
        /// </summary>
        public string ToStringCriteria()
        {
            if (_Child != null)
            {
                return _Child.ToString();
            }

            if (_Colname != null)
            {
                // Rendering has side effects: it writes the alias into the column and caches the
                // subquery SQL in _QueryValue.
                _Colname.QueryAlias = QueryAlias;
            }
            if (_Query != null)
            {
                // The cached text is what Write persists. Read restores only _QueryValue, never
                // _Query, so a deserialized instance renders its subquery from this string.
                _QueryValue = _Query.RunToSqlCommandText();
            }

            // Null and NotNull are checked before the parameter branch, so they render the same
            // whatever parameter is attached.
            if (_Colname != null && (_Operator == CriterionOperator.NotNull || _Operator == CriterionOperator.Null))
            {
                string the_sql = _Colname.NameForSql;
                if (_Operator == CriterionOperator.NotNull)
                {
                    the_sql = the_sql + " IS NOT NULL";
                }
                else
                {
                    the_sql = the_sql + " IS NULL";
                }
                return the_sql;
            }
            if (_Colname != null && _Parameter != null)
            {
                string the_sql = _Colname.NameForSql;
                // With a null parameter value every operator except NotNull renders as IS NULL.
                // For example, Equal with null gives "col IS NULL".
                if (_Parameter.Value == null)
                {
                    if (_Operator == CriterionOperator.NotNull)
                    {
                        the_sql = the_sql + " IS NOT NULL";
                    }
                    else
                    {
                        the_sql = the_sql + " IS NULL";
                    }
                }
                else if (_Operator == CriterionOperator.In || _Operator == CriterionOperator.NotIn)
                {
                    the_sql = the_sql + " " + GetOperator(_Operator) + " (" + _Parameter.ToSqlString() + ")";
                }
                else
                {
                    // On SQLite a text value is replaced by its placeholder name. Otherwise the
                    // literal from ToSqlString is inlined. ToCriteriaParameters uses the same
                    // ParameterName, so each placeholder has a matching DbParameter.
                    the_sql = the_sql + " " + GetOperator(_Operator) + " " + (ParameterName ?? _Parameter.ToSqlString());
                }
                return the_sql;
            }
            else if (_Colname != null && _Colname2 != null)
            {
                string the_sql = _SubCriteria;
                if (_Operator == CriterionOperator.In || _Operator == CriterionOperator.NotIn)
                {
                    // For In and NotIn the second column is wrapped in parentheses, giving "col1
                    // In (col2)".
                    the_sql = _Colname.NameForSql + " " + GetOperator(_Operator) + " (" + _Colname2.NameForSql + ")";
                }
                else
                {
                    the_sql = _Colname.NameForSql + " " + GetOperator(_Operator) + " " + _Colname2.NameForSql;
                }
                return the_sql;
            }
            else if (_Colname != null && !string.IsNullOrEmpty(_QueryValue))
            {
                string the_sql = _Colname.NameForSql + " " + GetOperator(_Operator) + " (" + _QueryValue + ")";
                return the_sql;
            }
            else
            {
                // Fallback for prebuilt text from the string constructor, Exist, NotExist or the
                // subquery and attribute forms. It returns null when nothing at all was set.
                string the_sql = _SubCriteria;
                return the_sql;
            }
        }

        /// <summary>
        /// 参考Query.BuildParameters方法
        /// </summary>
        /// <returns></returns>
        public List<DbParameter> ToCriteriaParameters()
        {
            if (_Child != null)
            {
                // A compound criteria gathers its parameters from the child collection and
                // contributes none of its own.
                return _Child.ToCriteriaParameters();
            }

            List<DbParameter> list = new List<DbParameter>();
            // The list is non-empty only when ParameterName yields a name, which keeps it in step
            // with the placeholders ToStringCriteria emits.
            if (ParameterName != null)
            {
                DbParameter parameter = Torbetra.Configuration.CreateParameter();
                parameter.ParameterName = ParameterName;
                parameter.Value = _Parameter.Value;
                list.Add(parameter);
            }
            return list;
        }

        /// <summary>
        /// On SQLite a text value is passed as a parameter (named after the value, so the same value has the same name)
        /// </summary>
        private string ParameterName
        {
            get
            {
                // Returns null unless all of these hold: the database is SQLite, a column and
                // parameter exist, the value is a string whose ToSqlString form differs from the
                // raw string, and the operator is not In or NotIn.
                if (!Torbetra.Configuration.IsSQLite || _Colname == null || _Parameter == null || !(_Parameter.Value is string) || _Parameter.ToSqlString() == (string)_Parameter.Value
                    || _Operator == CriterionOperator.In || _Operator == CriterionOperator.NotIn)
                    return null;
                // The name is "@v" plus the hex of the string's UTF-8 bytes with the dashes
                // removed. For example, "ab" has bytes 61 and 62, giving "@v6162". Equal strings
                // always get equal names, so a value repeated in one statement maps to one name.
                return "@v" + BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes((string)_Parameter.Value)).Replace("-", "");
            }
        }
        #endregion 

        public override string ToString()
        {
            // Join criteria return an empty string here so they stay out of the WHERE text. They
            // are rendered only by ToStringJoin.
            if (!string.IsNullOrEmpty(_JoinCriteria)) return "";
            return ToStringCriteria();
        }
        /// <summary>
        /// Produces "&lt;join text&gt; On &lt;condition&gt;" for this criteria, then appends the
        /// joins of any child collection. The query argument is only passed on to the children.
        /// </summary>
        public string ToStringJoin(BaseQuery query)
        {
            string sub_criteria_sql = "";

            if (!string.IsNullOrEmpty(_JoinCriteria))
            {
                sub_criteria_sql = sub_criteria_sql + _JoinCriteria + " On " + ToStringCriteria();
            }

            if (_Child != null && _Child.Count > 0)
            {
                sub_criteria_sql = sub_criteria_sql + " " + _Child.ToStringJoin(query);
            }
            return sub_criteria_sql;
        }

        #region 调整接口

        public void Write(System.IO.BinaryWriter writer)
        {
            // Nulls become empty strings because BinaryWriter.Write(string) throws on null. These
            // assignments change the fields themselves, and Read later returns "" rather than null
            // for them.
            if (_SubCriteria == null) _SubCriteria = "";
            if (_JoinCriteria == null) _JoinCriteria = "";
            // A live subquery is flattened to SQL text here, because only _QueryValue is written.
            if (_Query != null) _QueryValue = _Query.RunToSqlCommandText();
            if (_QueryValue == null) _QueryValue = "";

            writer.Write(_SubCriteria);//调整1
            writer.Write(_JoinCriteria);
            writer.Write(_QueryValue);

            // The count serves as a presence marker. Read only tests whether it is above zero,
            // then lets CriteriaCollection.Read consume the child's own data.
            if (_Child != null && _Child.Count > 0)
            {
                writer.Write(_Child.Count);
                _Child.Write(writer);
            }
            else
            {
                writer.Write(0);
            }

            // The operator is stored as its integer value, so reordering CriterionOperator would
            // change the meaning of stored data.
            writer.Write((int)_Operator);

            // Each optional object is preceded by a boolean presence flag that Read tests before
            // creating and reading the object.
            if (_Colname == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                _Colname.Write(writer);
            }
            
            if (_Colname2 == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                _Colname2.Write(writer);
            }

            if (_Parameter == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                _Parameter.Write(writer);
            }
        }

        public void Read(System.IO.BinaryReader reader)
        {
            // The read order must mirror Write exactly: three strings, child count, operator, then
            // three flagged objects.
            _SubCriteria = reader.ReadString();
            _JoinCriteria = reader.ReadString();
            _QueryValue = reader.ReadString();

            int child_count = reader.ReadInt32();
            if (child_count > 0)
            {
                // The collection is always created with CriterionMode.AND before its Read runs.
                // Any other mode comes back only if CriteriaCollection.Read restores it.
                _Child = new CriteriaCollection(CriterionMode.AND);
                _Child.Read(reader);
            }

            // The integer is cast back without range checking, so it must come from data written
            // by Write against the same enum.
            _Operator = (CriterionOperator)reader.ReadInt32();

            if (reader.ReadBoolean())
            {
                _Colname = new Column();
                _Colname.Read(reader);
            }

            if (reader.ReadBoolean())
            {
                _Colname2 = new Column();
                _Colname2.Read(reader);
            }

            // _Query is never restored. A deserialized subquery comparison renders only through
            // the _QueryValue string read above.
            if (reader.ReadBoolean())
            {
                _Parameter = new ParameterValue();
                _Parameter.Read(reader);
            }
        }
        #endregion
    }
}
