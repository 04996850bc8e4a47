/*
 * Type and power-state codes for SNMP devices; zero means Unknown.
 */
namespace WorkTracer.Data
{
    public enum SnmpDeviceTypeEnum
    {
        Unknown = 0,
        Default = 1
    }

    public enum SnmpDeviceStateEnum
    {
        Unknown = 0,
        PowerUp = 1,
        PowerDown = 2
    }
}
