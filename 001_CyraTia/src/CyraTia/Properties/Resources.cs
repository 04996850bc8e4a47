namespace CyraTia.Properties
{
	/// <summary>
	/// Names of the WorkstationGroup table. The resource file is not in the first commit: the column names are the values of
	/// WorkstationGroup's own constants (aID, aParent, ...), the table is named as its sibling groups are (ObjectType, table ObjectType + "s");
	/// a group's workstations are those whose WorkstationGroupID is the group's ID (as an employee group's are by Employee.aParentID),
	/// ordered by the DisplayName that Workstation.ToString shows.
	/// </summary>
	internal static class Resources
	{
		internal const string TABLE_WorkstationGroup = "WorkstationGroup";
		internal const string SUFFIX_TableName = "s";
		internal const string COLUMN_WorkstationGroup_ID = "ID";
		internal const string COLUMN_WorkstationGroup_Parent = "Parent";
		internal const string COLUMN_WorkstationGroup_Name = "Name";
		internal const string COLUMN_WorkstationGroup_Description = "Description";
		internal const string COLUMN_WorkstationGroup_GroupType = "GroupType";
		internal const string COLUMN_WorkstationGroup_Workstation = "Workstation";
		internal const string COLUMN_WorkstationGroup_WorkstationGroup = "WorkstationGroup";
		internal const string COLUMN_Workstation_Name = "DisplayName";
		internal const string COLUMN_Workstation_WorkstationGroup = "WorkstationGroupID=";
	}
}
