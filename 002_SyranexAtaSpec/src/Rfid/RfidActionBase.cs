using System;
using Syranex.Ata.Spec.Exceptions;

namespace Syranex.Ata.Spec.Rfid
{
    /// <summary>
    /// Base class for RFID actions.
    /// </summary>
    /// <seealso cref="Syranex.Ata.Spec.Rfid.IRfidAction" />
    public abstract class RfidActionBase : IRfidAction
    {
        protected RfidActionBase(IRfidClient client)
        {
            Client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        protected IRfidClient Client { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public RfidActionState State { get; private set; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public RfidActionResult Result { get; private set; }

        /// <summary>
        /// Gets the fault count.
        /// </summary>
        /// <value>
        /// The fault count.
        /// </value>
        public int FaultCount { get; private set; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Runs this instance.
        /// This does not throw RFID exceptions, it packages them in the result class.
        /// </summary>
        public void Run()
        {
            // Locking on the shared client serializes all actions that use the same reader, even
            // across threads.
            lock (Client)
            {
                // A completed action is never re-run, so repeated calls keep the earlier result.
                if (State == RfidActionState.Completed)
                {
                    return;
                }

                State = RfidActionState.Running;
                var result = new RfidActionResult();

                try
                {
                    // Only RfidException is caught. Other exceptions pass through and leave State
                    // as Running.
                    PerformAction(ref result);
                    result.IsSuccess = true;
                    State = RfidActionState.Completed;
                }
                catch (RfidException ex)
                {
                    // Each failure increments FaultCount. There is no limit here, and retries are
                    // up to the caller.
                    FaultCount++;
                    State = RfidActionState.Faulted;
                    result.Exception = ex;
                }

                // A new result object replaces the old one on every run, so Result always reflects
                // the latest attempt.
                Result = result;
            }
        }

        protected abstract void PerformAction(ref RfidActionResult result);
    }

    /// <summary>
    /// Results object for a <see cref="IRfidAction"/>.
    /// </summary>
    public class RfidActionResult
    {
        /// <summary>
        /// Gets a value indicating whether this instance is success.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is success; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuccess { get; internal set; }

        /// <summary>
        /// Gets the data returned from the action.
        /// Only applicable for <see cref="ReadAction"/>.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public byte[] Data { get; internal set; }

        /// <summary>
        /// Gets the RFID exception, if the action did not complete successfully.
        /// </summary>
        /// <value>
        /// The exception.
        /// </value>
        public RfidException Exception { get; internal set; }
    }
}
