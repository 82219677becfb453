using System;

namespace Syranex.Logging.Basic
{
    /// <summary>
    /// Logger factory that produce <see cref="NoOpLogger"/> instances.
    /// </summary>
    public class NoOpLoggerFactory : ILoggerFactory
    {
        /// <summary>
        /// One shared instance, since it holds no state; every name and type gets the same object.
        /// </summary>
        private static readonly ILog Logger = new NoOpLogger();

        #region ILoggerFactory Members

        /// <inheritdoc />
        public ILog GetLogger(Type type)
        {
            return Logger;
        }

        /// <inheritdoc />
        public ILog GetLogger(string key)
        {
            return Logger;
        }

        #endregion
    }
}
