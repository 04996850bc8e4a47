namespace WorkTracer.Data
{
    public enum WorkstationTypeEnum
    {
        Unknown = 0,
        Server = 1,
        PC = 2,
        Notebook = 3,
        PDA = 4
    }

    /// <summary>
    /// Unknown is 0, so an unset field reads as Unknown; PowerUp here is 2, and PowerDown is 1, not
    /// Shutdown.
    /// </summary>
    public enum WorkstationStateEnum
    {
        Unknown = 0,
        PowerDown = 1,
        PowerUp = 2,
        Logon = 3,
        Lock = 4
    }

    public enum WorkstationPowerStateEnum
    {
        Unknown = 0,
        Shutdown = 1,
        PowerUp = 2
    }
}
