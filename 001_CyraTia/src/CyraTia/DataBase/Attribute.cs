/*
 * Represents one selectable item of a query: either a database Column or a raw SQL expression kept
 * as text in _Attribute, together with an output alias, an optional CLR type name and an optional
 * nested AttributesCollection. The string constructors choose between the two forms by testing
 * whether the input starts with the same prefix character that the QueryValue constructor puts in
 * front of generated SQL; any other string is converted to a Column. ToString renders the column's
 * NameForSql, or the expression text qualified with QueryAlias when it is a bare name. Write and
 * Read serialize every field in one fixed order, and Clone copies the same fields into a fresh
 * instance of the runtime type.
 */
namespace CyraTia.DataBase
{
    using System;
using WorkTracer;
    using System.Data.Common;
    using System.IO;

    [Serializable]
    public class Attribute
    {
        /// <summary>
        /// Expression or column SQL text; ToString uses it only when _Column is null.
        /// </summary>
        protected string _Attribute;
        /// <summary>
        /// Assembly-qualified type name, resolved again on each TypeObject read; null or empty
        /// means no type.
        /// </summary>
        protected string _TypeObject;
        protected Column _Column;
        protected string _QueryAlias;
        protected string _AttributeAlias;
        protected AttributesCollection _AttributesCollection;

        /// <summary>
        /// Write-once while unset: the setter stores a value only while the current alias is null
        /// or empty, so the first non-empty alias sticks and later assignments are silently
        /// ignored. After Read the alias is an empty string, so it can still be set once.
        /// </summary>
        public string QueryAlias
        {
            get
            {
                return this._QueryAlias;
            }
            set
            {
                if (string.IsNullOrEmpty(this._QueryAlias))
                {
                    this._QueryAlias = value;
                }
            }
        }

        public string AttributeAlias
        {
            get
            {
                return this._AttributeAlias;
            }
        }

        public AttributesCollection AttributesCollection
        {
            get
            {
                return this._AttributesCollection;
            }
        }

        public Type TypeObject
        {
            get
            {
                // Type.GetType returns null when the name cannot be resolved, so callers get null
                // both for an unset type and for an unresolvable one.
                if (string.IsNullOrEmpty(this._TypeObject))
                {
                    return null;
                }
                return Type.GetType(this._TypeObject);
            }
        }

        /// <summary>
        /// Leaves _Column, _TypeObject and _QueryAlias null; Write later turns the string fields
        /// into empty strings. Clone and Read go through a parameterless constructor like this one.
        /// </summary>
        public Attribute()
        {
            this._Attribute = "";
            this._AttributeAlias = "";
        }

        public Attribute(string collumn)
        {
            if (!string.IsNullOrEmpty(collumn))
            {
                // A prefixed string is kept verbatim as an expression, and its alias is a hash of
                // a freshly generated GUID followed by the suffix character also used by the
                // QueryValue constructor, so each call yields a new alias.
                if (collumn.StartsWith("\xe645"))
                {
                    this._Attribute = collumn;
                    this._AttributeAlias = "" + FastString.GetStringHash(Guid.NewGuid().ToString()) + "\xe646";
                }
                else
                {
                    // Any other string goes through Column's explicit conversion operator.
                    // QueryAlias is still unset while a constructor runs, so the column receives
                    // null here; ToString copies the real alias into the column later.
                    this._Column = (Column)collumn;
                    this._Column.QueryAlias = this.QueryAlias;
                    this._AttributeAlias = collumn;
                }
            }
        }

        public Attribute(Column collumn)
        {
            if (collumn != null)
            {
                this._Column = collumn;
                this._Column.QueryAlias = this.QueryAlias;
                this._Attribute = collumn.NameForSql;
                this._AttributeAlias = collumn.Name;
            }
        }

        /// <summary>
        /// For an expression the alias is appended to the text before the suffix character and is
        /// also kept in _AttributeAlias; in the column branch _Attribute is left unset because
        /// ToString renders the column instead.
        /// </summary>
        public Attribute(string collumn, string alias)
        {
            this._AttributeAlias = alias;
            if (!string.IsNullOrEmpty(collumn))
            {
                if (collumn.StartsWith("\xe645"))
                {
                    this._Attribute = collumn + "" + alias + "\xe646";
                }
                else
                {
                    this._Column = (Column)collumn;
                    this._Column.QueryAlias = this.QueryAlias;
                }
            }
        }

        public Attribute(Column collumn, string alias)
        {
            this._AttributeAlias = alias;
            if (collumn != null)
            {
                this._Column = collumn;
                this._Column.QueryAlias = this.QueryAlias;
                this._Attribute = collumn.NameForSql;
            }
        }

        /// <summary>
        /// Same split as the single-string constructor, but the column branch also fills _Attribute
        /// from NameForSql. The type is stored only as its assembly-qualified name, and a null or
        /// empty collumn leaves every field unset, including the type.
        /// </summary>
        public Attribute(string collumn, Type type_object)
        {
            if (!string.IsNullOrEmpty(collumn))
            {
                if (collumn.StartsWith("\xe645"))
                {
                    this._Attribute = collumn;
                    this._AttributeAlias = "" + FastString.GetStringHash(Guid.NewGuid().ToString()) + "\xe646";
                }
                else
                {
                    this._Column = (Column)collumn;
                    this._Column.QueryAlias = this.QueryAlias;
                    this._Attribute = this._Column.NameForSql;
                    this._AttributeAlias = collumn;
                }
                if (type_object != null)
                {
                    this._TypeObject = type_object.AssemblyQualifiedName;
                }
            }
        }

        public Attribute(Column collumn, Type type_object)
        {
            if (collumn != null)
            {
                this._Column = collumn;
                this._Column.QueryAlias = this.QueryAlias;
                this._Attribute = collumn.NameForSql;
                this._AttributeAlias = collumn.Name;
                if (type_object != null)
                {
                    this._TypeObject = type_object.AssemblyQualifiedName;
                }
            }
        }

        /// <summary>
        /// Like the (string, Type) constructor, and also keeps the given collection reference as
        /// is, without cloning; an empty collumn drops the collection too.
        /// </summary>
        public Attribute(string collumn, Type type_object, AttributesCollection attr_coll)
        {
            if (!string.IsNullOrEmpty(collumn))
            {
                if (collumn.StartsWith("\xe645"))
                {
                    this._Attribute = collumn;
                    this._AttributeAlias = "" + FastString.GetStringHash(Guid.NewGuid().ToString()) + "\xe646";
                }
                else
                {
                    this._Column = (Column)collumn;
                    this._Column.QueryAlias = this.QueryAlias;
                    this._Attribute = this._Column.NameForSql;
                    this._AttributeAlias = collumn;
                }
                if (type_object != null)
                {
                    this._TypeObject = type_object.AssemblyQualifiedName;
                }
                this._AttributesCollection = attr_coll;
            }
        }

        /// <summary>
        /// A null column likewise leaves the type and the collection unset.
        /// </summary>
        public Attribute(Column collumn, Type type_object, AttributesCollection attr_coll)
        {
            if (collumn != null)
            {
                this._Column = collumn;
                this._Column.QueryAlias = this.QueryAlias;
                this._Attribute = collumn.NameForSql;
                this._AttributeAlias = collumn.Name;
                if (type_object != null)
                {
                    this._TypeObject = type_object.AssemblyQualifiedName;
                }
                this._AttributesCollection = attr_coll;
            }
        }

        /// <summary>
        /// RunToSqlCommandText is called once, here, so later changes to q_value do not reach this
        /// attribute. The result is framed by the prefix and suffix characters with the alias
        /// inside, which is the shape the string constructors detect with StartsWith.
        /// </summary>
        public Attribute(QueryValue q_value, string alias)
        {
            this._AttributeAlias = alias;
            if (q_value != null)
            {
                this._Attribute = "\xe645" + q_value.RunToSqlCommandText() + "" + alias + "\xe646";
            }
        }

        /// <summary>
        /// Read is virtual, so when a subclass is deserialized through this constructor its
        /// override runs before the subclass constructor body.
        /// </summary>
        public Attribute(BinaryReader rd)
        {
            this.Read(rd);
        }

        public override string ToString()
        {
            string str = this._Attribute;
            // A column always takes precedence; the current alias is pushed into it first, so an
            // alias assigned after construction shows up in the rendered name.
            if (this._Column != null)
            {
                this._Column.QueryAlias = this.QueryAlias;
                return this._Column.NameForSql;
            }
            // Qualification needs both a non-empty alias and non-empty text, and only text without
            // '(' or '.' is qualified; all other text is returned unchanged. Example: alias t and
            // text Name give t framed, the separator, then Name framed; with text [Name] the
            // bracketed text is appended as it is.
            if ((!string.IsNullOrEmpty(this.QueryAlias) && !string.IsNullOrEmpty(this._Attribute)) && ((this._Attribute.IndexOf('(') < 0) && (this._Attribute.IndexOf('.') < 0)))
            {
                str = "\xe648" + this.QueryAlias + "\xe646\xe644";
                if (this._Attribute[0] != '[')
                {
                    str = str + "\xe648" + this._Attribute + "\xe646";
                    return str;
                }
                str = str + this._Attribute;
            }
            return str;
        }

        /// <summary>
        /// Clears the alias on this instance itself, not on a copy, so afterwards AttributeAlias
        /// returns null and a later Write stores an empty alias.
        /// </summary>
        public virtual string ToCriteriaString()
        {
            this._AttributeAlias = null;
            return this.ToString();
        }

        public virtual bool IsDataBaseColumn
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null strings are replaced by empty strings in the fields themselves, because
        /// BinaryWriter.Write(string) rejects null; the change persists after the call. The field
        /// order and the two presence flags must stay exactly in step with Read.
        /// </summary>
        public virtual void Write(BinaryWriter writer)
        {
            if (this._Attribute == null)
            {
                this._Attribute = "";
            }
            if (this._AttributeAlias == null)
            {
                this._AttributeAlias = "";
            }
            if (this._TypeObject == null)
            {
                this._TypeObject = "";
            }
            if (this._QueryAlias == null)
            {
                this._QueryAlias = "";
            }
            writer.Write(this._Attribute);
            writer.Write(this._AttributeAlias);
            writer.Write(this._TypeObject);
            writer.Write(this._QueryAlias);
            if (this._AttributesCollection == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                this._AttributesCollection.Write(writer);
            }
            if (this._Column == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                this._Column.Write(writer);
            }
        }

        /// <summary>
        /// Mirrors Write: four strings, then a flag before the collection and a flag before the
        /// column. The strings come back empty rather than null, and a field whose flag is false
        /// keeps whatever value it already had.
        /// </summary>
        public virtual void Read(BinaryReader reader)
        {
            this._Attribute = reader.ReadString();
            this._AttributeAlias = reader.ReadString();
            this._TypeObject = reader.ReadString();
            this._QueryAlias = reader.ReadString();
            if (reader.ReadBoolean())
            {
                this._AttributesCollection = new AttributesCollection();
                this._AttributesCollection.Read(reader);
            }
            if (reader.ReadBoolean())
            {
                this._Column = new Column();
                this._Column.Read(reader);
            }
        }

        /// <summary>
        /// Creates the runtime type through its parameterless constructor, so every subclass needs
        /// one. The collection is cloned, but the column is rebuilt from ParentQuery, Name and
        /// QueryAlias only, and any other Column state is not carried over.
        /// </summary>
        public virtual Attribute Clone()
        {
            Attribute attribute = (Attribute) Activator.CreateInstance(base.GetType());
            attribute._Attribute = this._Attribute;
            attribute._AttributeAlias = this._AttributeAlias;
            attribute._TypeObject = this._TypeObject;
            attribute._QueryAlias = this._QueryAlias;
            if (this._AttributesCollection != null)
            {
                attribute._AttributesCollection = this._AttributesCollection.Clone();
            }
            if (this._Column != null)
            {
                attribute._Column = new Column();
                attribute._Column.ParentQuery = this._Column.ParentQuery;
                attribute._Column.Name = this._Column.Name;
                attribute._Column.QueryAlias = this._Column.QueryAlias;
            }
            return attribute;
        }
    }
}
