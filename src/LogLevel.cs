namespace Rmcd
{
    /// <summary>
    /// Only Error is written by this program; the numbers carry no ordering logic.
    /// </summary>
    public enum LogLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Fatal = 3,
        Debug = 4,
    }
}
