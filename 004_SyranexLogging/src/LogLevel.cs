namespace Syranex.Logging
{
    /// <summary>
    ///     Log levels, rising with severity; <see cref="All" /> is the lowest and lets every message through.
    /// </summary>
    public enum LogLevel
    {
        All,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
