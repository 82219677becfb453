/*
 * Runs a fixed list of RFID actions in order on a thread-pool task, retrying each until it reaches
 * Completed and reporting every attempt through a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Syranex.Ata.Spec.Exceptions;

namespace Syranex.Ata.Spec.Rfid
{
    public class RfidActionRunner
    {
        private readonly IList<IRfidAction> _actions;

        public RfidActionRunner(IEnumerable<IRfidAction> actions)
        {
            // ToList enumerates the input once, so a lazy sequence such as ActionHelper's yields a
            // single set of action objects whose State persists across retries.
            _actions = actions.ToList();
        }

        public IEnumerable<IRfidAction> Actions => _actions.AsEnumerable();

        public Task RunAsync(Action<IRfidAction> reportCallback, CancellationToken cancellationToken)
        {
            return Task.Run(() => { RunCommands(reportCallback, cancellationToken); }, cancellationToken);
        }

        private void RunCommands(Action<IRfidAction> reportCallback, CancellationToken cancellationToken)
        {
            foreach (IRfidAction action in _actions)
            {
                cancellationToken.ThrowIfCancellationRequested();
                RunCommand(action, reportCallback, cancellationToken);
            }
        }

        private static void RunCommand(
            IRfidAction action,
            Action<IRfidAction> reportCallback,
            CancellationToken cancellationToken)
        {
            // A Faulted action is run again with no limit or delay; only completion or
            // cancellation ends the loop, and the callback sees the action after every attempt,
            // failed ones included.
            while (action.State != RfidActionState.Completed)
            {
                cancellationToken.ThrowIfCancellationRequested();
                action.Run();
                reportCallback(action);
            }
        }
    }
}
