/*
 * Holds query criteria that are rendered into one SQL condition, joined by the collection's AND/OR
 * mode. Criteria are added one by one or as nested collections through AddChild. ToString,
 * ToStringJoin and ToCriteriaParameters are read by a query object, whose TableAlias replaces each
 * "{0}" placeholder. Write and Read form a binary round trip: Read must consume fields in exactly
 * the order Write emits them (mode, alias, count, then each criterion).
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 构建条件的集合对象，以用于组合条件查询
    /// </summary>
    [Serializable()]
    public class CriteriaCollection : List<Criteria>
    {

        /// <summary>
        /// Backing field for QueryAlias; the setter copies it onto every criterion already held,
        /// and Add copies it onto each new one, so all entries share one alias.
        /// </summary>
        protected string _QueryAlias;
        /// <summary>
        /// 在多表查询的时候需要注明
        /// </summary>
        public string QueryAlias
        {
            get { return _QueryAlias; }
            set
            {
                _QueryAlias = value;
                foreach (Criteria cri in this)
                {
                    cri.QueryAlias = _QueryAlias;
                }
            }
        }

        /// <summary>
        /// 获得OR模式的CriteriaCollection
        /// </summary>
        /// <returns></returns>
        public static CriteriaCollection OR
        {
            get
            {
                // Each access builds a new instance, so callers never share one collection through
                // this property.
                return new CriteriaCollection(CriterionMode.OR);
            }
        }

        /// <summary>
        /// 获得AND模式的CriteriaCollection
        /// </summary>
        /// <returns></returns>
        public static CriteriaCollection AND
        {
            get
            {
                return new CriteriaCollection(CriterionMode.AND);
            }
        }

        /// <summary>
        /// CriteriaCollection的条件模式
        /// </summary>
        public CriterionMode Mode = CriterionMode.AND;

        /// <summary>
        /// 默认模式为CriterionMode.AND
        /// </summary>
        private CriteriaCollection() { }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="mode">模式：CriterionMode.AND/CriterionMode.OR</param>
        public CriteriaCollection(CriterionMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// 创建CriteriaCollection
        /// </summary>
        /// <param name="mode">条件模式</param>
        /// <returns></returns>
        public static CriteriaCollection Create(CriterionMode mode)
        {
            CriteriaCollection coll = new CriteriaCollection(mode);
            return coll;
        }

        /// <summary>
        /// 通过二进制读取来构建CriteriaCollection
        /// </summary>
        /// <param name="reader">读取器</param>
        /// <returns>新构建的对象</returns>
        /// <remarks>
        /// 自动判断当前条件模式
        /// </remarks>
        public static CriteriaCollection Create(BinaryReader reader)
        {
            // The parameterless constructor is enough here because Read overwrites Mode with the
            // stored value.
            CriteriaCollection coll = new CriteriaCollection();
            coll.Read(reader);
            return coll;
        }

        /// <summary>
        /// 增加查询条件
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>修改的集合对象</returns>
        public CriteriaCollection Add(Criteria criteria)
        {
            // The alias is stamped on before insertion. This method hides List.Add, so adding
            // through a List<Criteria> reference skips this step. Returning this allows chained
            // calls.
            criteria.QueryAlias = QueryAlias;
            base.Add(criteria);
            return this;
        }
        /// <summary>
        /// 增加下级查询条件
        /// </summary>
        /// <param name="criterias">查询条件</param>
        /// <returns>修改的集合对象</returns>
        /// <remarks>
        /// 此方法是采用不同的OR和AND来组合条件
        /// </remarks>
        public CriteriaCollection AddChild(CriteriaCollection criterias)
        {
            // The nested collection becomes a single entry, placed between this collection's
            // connectors like any other criterion. It is wrapped in parentheses when this
            // collection has two or more entries.
            this.Add(new Criteria(criterias));
            return this;
        }


        /// <summary>
        /// 输出成SQL查询条件的字符串串
        /// </summary>
        /// <returns>SQL查询条件</returns>
        public override string ToString()
        {
            return this.ToString(null);
        }

        /// <summary>
        /// 输出成SQL查询条件的字符串串
        /// </summary>
        /// <returns>SQL查询条件</returns>
        public string ToString(BaseQuery query)
        {
            // With one entry the condition is returned without parentheses. With several, each
            // non-empty one is parenthesised, e.g. "a=1" and "b=2" in OR mode give "(a=1) OR
            // (b=2)". Empty entries are skipped so no dangling connector appears.
            if (this.Count == 0) return "";
            string text = "";
            String mode = (Mode == CriterionMode.AND ? "AND" : "OR");
            if (this.Count == 1)
            {
                // Without a query the "{0}" placeholders are left in place.
                return query == null ? this[0].ToString() : this[0].ToString().Replace("{0}", query.TableAlias);
            }
            for (int i = 0; i < this.Count; i++)
            {
                string condition = this[i].ToString();
                if (!String.IsNullOrEmpty(condition))
                {
                    if (!String.IsNullOrEmpty(text))
                    {
                        text += " " + mode + " ";
                    }
                    text += "(" + this[i].ToString() + ")";
                }
            }
            if (text != null && query != null)
            {
                text = text.Replace("{0}", query.TableAlias);
            }
            return text;
        }

        /// <summary>
        /// 输出成SQL查询条件的字符串串
        /// </summary>
        /// <returns>SQL查询条件</returns>
        public string ToStringJoin(BaseQuery query)
        {
            // Unlike ToString, the parts are only space-separated and get no AND/OR connector; the
            // caller inserts this text straight after its "Where 1=1 ".
            if (this.Count == 0) return "";
            string text = "";
            if (this.Count == 1)
            {
                return this[0].ToStringJoin(query).Replace("{0}", query.TableAlias);
            }
            for (int i = 0; i < this.Count; i++)
            {
                string condition = this[i].ToStringJoin(query);
                if (!String.IsNullOrEmpty(condition))
                {
                    condition = condition.Replace("{0}", query.TableAlias);
                    text += " " + condition;
                }
            }
            return text;
        }

        /// <summary>
        /// 输出为包含在当前条件携带的SQL Parameter
        /// </summary>
        /// <returns>SQL Parameter的数组</returns>
        public List<DbParameter> ToCriteriaParameters()
        {
            // Parameters are collected in the same order as the criteria, each criterion
            // contributing its own list.
            List<DbParameter> parameters = new List<DbParameter>();
            for (int i = 0; i < this.Count; i++)
            {
                parameters.AddRange(this[i].ToCriteriaParameters());
            }
            return parameters;
        }

        /// <summary>
        /// 对字段进行二进制序列转换
        /// </summary>
        /// <param name="writer">二进制读取器</param>
        public void Write(BinaryWriter writer)
        {
            // BinaryWriter.Write(string) does not accept null, so an empty alias is stored
            // instead; through the setter this also sets every held criterion's alias to "".
            if (QueryAlias == null) QueryAlias = "";
            //模式
            writer.Write((int)Mode);
            //查询的key
            writer.Write(QueryAlias);
            //条件的数量
            writer.Write(this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Write(writer);
            }
        }

        /// <summary>
        /// 把客户端传过来的二进制的语句转换为条件
        /// </summary>
        /// <param name="reader">二进制读取器</param>
        /// <remarks>
        /// 在服务器端对二进制的内容进行赋值与转换
        /// </remarks>
        public void Read(BinaryReader reader)
        {
            // Read order must mirror Write exactly; a stream from a different layout
            // desynchronises every later field.
            this.Mode = (CriterionMode)reader.ReadInt32();
            // The alias is set before the loop so Add stamps it on each criterion read below.
            this.QueryAlias = reader.ReadString();
            int count = reader.ReadInt32();
            for(int i=0;i<count;i++)
            {
                this.Add(new Criteria(reader));
            }
        }

    }
}
