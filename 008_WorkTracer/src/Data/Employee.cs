namespace WorkTracer.Data
{
    public enum GenderEnum
    {
        Unknown = 0,
        Male = 1
    }

    /// <summary>
    /// The states 0..4 index the state texts of the employee report; the last of them, 4, is Enabled.
    /// </summary>
    public enum EmployeeStateEnum
    {
        Unknown = -1,
        Enabled = 4
    }
}
