using System;

namespace Syranex.Logging
{
    /// <summary>
    /// Responsible for creation named <see cref="ILog"/>.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Creates a named logger for the  type param.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        ILog GetLogger(Type type);

        /// <summary>
        /// Creates a named logger for the key param.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        ILog GetLogger(string key);
    }
}
