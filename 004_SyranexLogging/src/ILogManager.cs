using System;

namespace Syranex.Logging
{
    /// <summary>
    ///     Represents and manaages creation <see cref="ILog" /> of named loggers.
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        ///     Creates a named logger for the type param.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        ILog GetLogger<T>();

        /// <summary>
        ///     Creates a named logger for the <see cref="Type" /> param.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        ILog GetLogger(Type type);

        /// <summary>
        ///     Creates a named logger for the key param.
        /// </summary>
        /// <param name="key">unique key to identify the logger</param>
        /// <returns></returns>
        ILog GetLogger(string key);
    }
}
