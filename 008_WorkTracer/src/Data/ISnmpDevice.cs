namespace WorkTracer.Data
{
    public interface ISnmpDevice
    {
        string DnsName { get; }
        string DisplayName { get; set; }
        string IP { get; set; }
        string XmlContent { get; set; }
    }
}
