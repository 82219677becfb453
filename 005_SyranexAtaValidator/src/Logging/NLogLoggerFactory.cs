/*
 * Creates each named ILog by wrapping the NLog logger that LogManager returns for that name.
 */
using Syranex.Logging;
using NLog;

namespace Syranex.Ata.Validator.Logging
{
    public class NLogLoggerFactory : CachingLoggerFactoryBase
    {
        protected override ILog CreateLogger(string name)
        {
            return new NLogLoggerAdapter(NLog.LogManager.GetLogger(name));
        }
    }
}
