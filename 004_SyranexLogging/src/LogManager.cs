using System;

namespace Syranex.Logging
{
    /// <summary>
    ///     Manaages creation of named <see cref="ILog" />.
    /// </summary>
    public class LogManager : ILogManager
    {
        /// <summary>
        /// Built on first use only, so no debug factory is created when an override is set before
        /// any logger is requested.
        /// </summary>
        private static readonly Lazy<ILogManager> LazyManager = new Lazy<ILogManager>(() => new LogManager(new Basic.DebugLoggerFactory(LogLevel.All, true, true, true)));
        /// <summary>
        /// Null means no override; setting it back to null restores the lazy default.
        /// </summary>
        private static ILogManager _defaultManagerOverride;

        private readonly ILoggerFactory _adapter;

        /// <summary>
        ///     Gets or sets override value to replace the default <see cref="LogManager" />.
        /// </summary>
        public static ILogManager Default
        {
            // The override is read on every call, so loggers fetched earlier keep coming from
            // whichever manager supplied them.
            get => _defaultManagerOverride ?? LazyManager.Value;
            set => _defaultManagerOverride = value;
        }

        /// <summary>
        ///     Creates and initializes a new instance of  <see cref="LogManager" />.
        /// </summary>
        /// <param name="adapter">Delegate responsible for creating named loggers.</param>
        public LogManager(ILoggerFactory adapter)
        {
            // Fails at construction so a missing factory surfaces here rather than on the first
            // GetLogger call.
            _adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
        }

        #region ILogManager Members

        /// <inheritdoc />
        public ILog GetLogger<T>()
        {
            // Same result as GetLogger(typeof(T)), so generic and Type requests share one logger.
            return GetLogger(typeof(T));
        }

        /// <inheritdoc />
        public ILog GetLogger(Type type)
        {
            return _adapter.GetLogger(type);
        }

        /// <inheritdoc />
        public ILog GetLogger(string key)
        {
            return _adapter.GetLogger(key);
        }

        #endregion
    }
}
