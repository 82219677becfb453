/*
 * Provides the shared run loop for RFID operations: a list of actions runs one by one, each action
 * is attempted again until it completes, and a callback reports every attempt with its place in
 * the list. FaultTolerance bounds how many faults an action may collect; at zero only fatal
 * exceptions end the retries. The async wrappers put the same synchronous loop on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Rfid;
using Syranex.Logging;

namespace Syranex.Ata.Spec.Operations
{
    public abstract class OperationBase
    {
        protected OperationBase(IRfidClient client)
            : this(client, 0, null)
        {
        }

        /// <summary>
        /// The logger is named after the concrete subclass; LogManager.Default is used when none is
        /// given.
        /// </summary>
        protected OperationBase(IRfidClient client, int faultTolerance, ILogManager logManager)
        {
            Client = client ?? throw new ArgumentNullException(nameof(client));
            FaultTolerance = faultTolerance;

            logManager = logManager ?? LogManager.Default;

            Log = logManager.GetLogger(GetType());
        }

        protected ILog Log { get; }
        
        protected IRfidClient Client { get; }

        /// <summary>
        /// Zero disables the limit, so a non-fatal fault is retried until the action completes,
        /// faults fatally or the token is cancelled.
        /// </summary>
        protected bool EnforceFaultTolerance => FaultTolerance > 0;

        public int FaultTolerance { get; }

        protected Task RunActionsAsync(IEnumerable<IRfidAction> actions, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            // Materializing first means a lazy sequence is evaluated once and the total count is
            // known for progress reports.
            return Task.Run(() => RunActions(actions.ToList(), callback, cancellationToken), cancellationToken);
        }

        protected virtual void RunActions(ICollection<IRfidAction> actions, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            // Numbering is 1-based; cancellation is checked before each action and again before
            // each attempt.
            var actionCount = 0;
            foreach (var action in actions)
            {
                actionCount++;

                cancellationToken.ThrowIfCancellationRequested();

                Log.Debug(action);

                RunAction(action, callback, cancellationToken, actionCount, actions.Count);
            }
        }

        protected Task RunActionAsync(IRfidAction action, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            return Task.Run(() => RunAction(action, callback, cancellationToken), cancellationToken);
        }

        protected void RunAction(IRfidAction action, Action<RfidActionInfo> callback, CancellationToken cancellationToken)
        {
            Log.Debug(action);

            RunAction(action, callback, cancellationToken, 1, 1);
        }

        private void RunAction(IRfidAction action, Action<RfidActionInfo> callback, CancellationToken cancellationToken, int currentActionNumber, int totalNumberOfActions)
        {
            // Any state other than Completed repeats Run, so an action that is neither completed
            // nor faulted is simply attempted again.
            while (action.State != RfidActionState.Completed)
            {
                cancellationToken.ThrowIfCancellationRequested();

                action.Run();

                // The callback fires after every attempt, faulted ones included.
                callback?.Invoke(new RfidActionInfo(action)
                {
                    Message = action.Description,
                    ActionNumber = currentActionNumber,
                    TotalNumberOfActions = totalNumberOfActions
                });

                if (action.State != RfidActionState.Faulted)
                {
                    continue;
                }

                Log.Trace($"RFID Action failed. Attempt #{action.FaultCount}", action.Result.Exception);

                // With FaultTolerance 5 this throws once FaultCount reaches 5; the limit is
                // checked before the fatal test, so reaching it wins even for a fatal exception.
                if (EnforceFaultTolerance && action.FaultCount == FaultTolerance)
                {
                    throw new RfidTimeoutException("Action failed to complete in allowed number of tries.", action.Result.Exception);
                }

                if (action.Result.Exception.IsFatal)
                {
                    throw action.Result.Exception;
                }
            }
        }
    }
}
