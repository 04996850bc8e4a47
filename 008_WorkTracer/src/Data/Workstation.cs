/*
 * Enumerates workstation kinds, login states and power states. Several names are aliases that
 * share a value, such as Workstation and Computer with PC. Comparing by value treats them as
 * equal, and Enum.ToString may return either name.
 */
namespace WorkTracer.Data
{
    public enum WorkstationTypeEnum
    {
        Unknown = 0,
        Server = 1,
        PC = 2,
        Notebook = 3,
        PDA = 4,

        // the names the plugins compare with: the same kinds under other names, then the other kinds
        None = Unknown,
        server = Server,
        Computer = PC,
        Workstation = PC,
        laptop = Notebook,
        /// <summary>
        /// client starts the extra kinds at 5, one past PDA, so they never collide with the values
        /// 0 to 4.
        /// </summary>
        client = 5,
        userDefined = 6,
        WebBrowser = 7,
        Terminal = 8,
        ThinClient = 9,
        Windows = 10,
        MacOS = 11,
        Unix = 12,
        Others = 13,
        Scaner = 14,
        Slave = 15,
        UserStation = 16,
        WorkTracer = 17,
        Cluster = 18,
        SQLServer = 19,
        LinuxMac = 20,
        iPhone = 21,
        Android = 22,
        Console = 23,
        Virtual = 24,
        Domain = 25,
        RemoteExtranet = 26,
        DC = 27,
        TestMachine = 28,
        AbnormalMachine = 29
    }

    public enum WorkstationStateEnum
    {
        Unknown = 0,
        PowerDown = 1,
        PowerUp = 2,
        Logon = 3,
        Lock = 4,

        // the names 001's Workstation compares with
        Logined = Logon,
        /// <summary>
        /// Using takes 5, the next free value after Lock, while Logined shares 3 with Logon.
        /// </summary>
        Using = 5
    }

    public enum WorkstationPowerStateEnum
    {
        Unknown = 0,
        Shutdown = 1,
        PowerUp = 2
    }
}
