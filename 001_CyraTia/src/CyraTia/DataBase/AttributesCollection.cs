using System;
using System.IO;
namespace CyraTia.DataBase{[Serializable] public class AttributesCollection:System.Collections.Generic.List<Attribute>{protected string _QueryAlias; /// <summary>
/// 实体对象查询别名
/// </summary>
public string QueryAlias{get{return _QueryAlias;}set{_QueryAlias=value;}} /// <summary>
/// 构造
/// </summary>
public AttributesCollection(){}/// <summary>
/// 构造
/// </summary>
/// <param name="attributes">数据库列名称列表</param>
public AttributesCollection(string[] attributes){AddRange(attributes);}/// <summary>
/// 构造
/// </summary>
/// <param name="attributes">数据库列名称列表</param>
public AttributesCollection(Attribute[] attributes){base.AddRange(attributes);}/// <summary>
/// 建立一个属性列表
/// </summary>
public static AttributesCollection Create(params string[] attributes){AttributesCollection _Attributes=new AttributesCollection();_Attributes.AddRange(attributes);return _Attributes;}/// <summary>
/// 格式化查询的必须属性
/// 保证查询的属性列中包含主键列
/// </summary>
/// <param name="attributes">属性列表</param>
/// <returns>返回拼成的SQL字符串</returns>
internal static string GetOrCreateFormatSql(Column PrimaryKeyName,AttributesCollection attributes){if(attributes==null){attributes=new AttributesCollection();}if(attributes.Count==0){attributes.Add(new Attribute[]{new Attribute(PrimaryKeyName)});}string text=PrimaryKeyName.NameForSql;string result="";bool flag=false;for(int i=0;i<attributes.Count;i++){if(attributes[i].IsDataBaseColumn){string text2=attributes[i].ToString();if(!string.IsNullOrEmpty(text2)){if(text2.IndexOf('\\')>=0){text2=text2.Substring(0,text2.IndexOf('\\'));}if(text2.IndexOf('/')>=0){text2=text2.Substring(0,text2.IndexOf('/'));}if(!string.IsNullOrEmpty(result)){result+=", ";}if(string.IsNullOrEmpty(attributes[i].QueryAlias)&&attributes[i].AttributeAlias==PrimaryKeyName.Name){flag=true;}result+=text2.Replace("<", "<").Replace(">", ">");}}}if(result!=text&&!result.StartsWith(text+", ")&&!result.EndsWith(", "+text)&&!result.Contains(", "+text+", ")&&!flag){result=text+", "+result;attributes.Insert(0,new Attribute(PrimaryKeyName));}result=result.Replace("<", "<");result=result.Replace(">", ">");return result;}/// <summary>
/// 格式化查询的必须属性
/// </summary>
/// <param name="attributes">属性列表</param>
/// <returns>返回拼成的SQL字符串</returns>
internal static string GetFormatSql(AttributesCollection attributes){if(attributes==null){attributes=new AttributesCollection();}string text="";for(int i=0;i<attributes.Count;i++){if(attributes[i].IsDataBaseColumn){string text2=attributes[i].ToString();if(!string.IsNullOrEmpty(text2)){if(text2.IndexOf('\\')>=0){text2=text2.Substring(0,text2.IndexOf('\\'));}if(text2.IndexOf('/')>=0){text2=text2.Substring(0,text2.IndexOf('/'));}if(!string.IsNullOrEmpty(text)){text+=", ";}text+=text2;}}}text=text.Replace("<", "<");text=text.Replace(">", ">");return text;}/// <summary>
/// 添加属性列表
/// </summary>
/// <param name="attributes">列名称列表</param>
/// <returns>添加后的属性列表</returns>
public AttributesCollection Add(string[] attributes){AddRange(attributes);return this;}/// <summary>
/// 添加属性
/// </summary>
/// <param name="attributes">要添加的属性</param>
/// <returns>添加后的属性列表</returns>
public AttributesCollection Add(Attribute[] attributes){foreach(Attribute a in attributes){for(int i=Count-1;i>=0;i--){if(this[i].AttributeAlias==a.AttributeAlias){RemoveAt(i);}}a.QueryAlias=QueryAlias;base.Add(a);}return this;}/// <summary>
/// 添加属性
/// </summary>
/// <param name="attributes">要添加的属性</param>
/// <returns>添加后的属性列表</returns>
public AttributesCollection Add(AttributesCollection attributes){base.AddRange(attributes.ToArray());return this;}/// <summary>
/// 添加属性
/// </summary>
/// <param name="attributes">要添加的属性列表</param>
/// <returns>添加后的属性列表</returns>
public AttributesCollection AddRange(string[] attributes){if(attributes==null){return this;}foreach(string s in attributes){Attribute a=new Attribute(s);a.QueryAlias=QueryAlias;Add(new Attribute[]{a});}return this;}/// <summary>
/// 返回字符串：通过“，”连接的属性
/// </summary>
public override string ToString(){if(Count==0){return "";}string text="";for(int i=0;i<Count;i++){if(this[i].IsDataBaseColumn){if(!string.IsNullOrEmpty(text)){text+=", ";}text=text+this[i];}}return text;}/// <summary>
/// 写入
/// </summary>
public void Write(BinaryWriter writer){if(_QueryAlias==null){_QueryAlias="";}writer.Write(_QueryAlias);writer.Write(Count);for(int i=0;i<Count;i++){writer.Write(this[i].GetType().FullName);this[i].Write(writer);}}/// <summary>
/// 读取
/// </summary>
public void Read(BinaryReader reader){_QueryAlias=reader.ReadString();int num=reader.ReadInt32();Attribute attribute;for(int i=0;i<num;i++){string typeName=reader.ReadString();attribute=(Attribute) Activator.CreateInstance(Type.GetType(typeName));attribute.Read(reader);Add(new Attribute[]{attribute});}}/// <summary>
/// 克隆
/// </summary>
public AttributesCollection Clone(){lock(this){AttributesCollection attributesCollection=new AttributesCollection();foreach(Attribute item in this){attributesCollection.Add(new Attribute[]{item.Clone()});}return attributesCollection;}}}}
