namespace JalnoVioEntities.Enums
{
    public enum DriveType
    {
        LocalComputer,
        Device,
        Partition
    }

    public enum CopyType
    {
        IMG,
        DeviceToDevice
    }

    /// <summary>
    /// Task states: a task waits, runs, then finishes, is stopped or fails.
    /// </summary>
    public enum States
    {
        Waiting,
        Running,
        Finished,
        Stopped,
        Error
    }
}
