namespace TortaNor
{
    /// <summary>What one start of the program does, from the command line.</summary>
    internal enum RunMode
    {
        Gui,
        Probe,
        SelfTest,
        Help,
        Version,
        Snapshot,
        Pack,
        Install,
        List,
        Enable,
        Reinforce,
        CompatCheck,
        Pak,
        Entries,
        GameLog,
        AuditRead,
        TestMission,
        Preflight
    }
}
