namespace WorkTracer.Data
{
    public interface IEmployee
    {
        int ID { get; }
        string DisplayName { get; }
        string[] Accounts { get; }
        string Mail { get; }
    }
}
