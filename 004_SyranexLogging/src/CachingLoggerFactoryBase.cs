using System;
using System.Collections.Concurrent;

namespace Syranex.Logging
{
    /// <summary>
    ///     Base class for custom logger factory.
    /// </summary>
    public abstract class CachingLoggerFactoryBase : ILoggerFactory
    {
        /// <summary>
        /// Keyed by logger name, so every request for the same name gets the same instance until
        /// ClearCache runs; concurrent callers may each run CreateLogger, but only one result is
        /// kept.
        /// </summary>
        private readonly ConcurrentDictionary<string, ILog> _cachedLoggers;

        /// <summary>
        ///     Creates and initializes a new instance of the <see cref="CachingLoggerFactoryBase" /> class.
        /// </summary>
        protected CachingLoggerFactoryBase()
        {
            _cachedLoggers = new ConcurrentDictionary<string, ILog>();
        }

        /// <summary>
        ///     Removes all cached loggers.
        /// </summary>
        protected void ClearCache()
        {
            // Loggers already handed out stay usable; only later requests get fresh instances from
            // CreateLogger.
            _cachedLoggers.Clear();
        }

        #region ILoggerFactory Members

        /// <inheritdoc />
        public ILog GetLogger(Type type)
        {
            // Type loggers are keyed by full name, so a type and a string key equal to that name
            // share one logger.
            return GetLoggerInternal(type.FullName);
        }

        /// <inheritdoc />
        public ILog GetLogger(string key)
        {
            return GetLoggerInternal(key);
        }

        #endregion

        private ILog GetLoggerInternal(string key)
        {
            // A null key makes the dictionary throw ArgumentNullException.
            return _cachedLoggers.GetOrAdd(key, CreateLogger);
        }

        /// <summary>
        ///     Inherit classes must implement this functionality to created loggers.
        /// </summary>
        /// <param name="name">Name of the logger to create.</param>
        /// <returns></returns>
        protected abstract ILog CreateLogger(string name);
    }
}
