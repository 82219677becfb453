using Syranex.Ata.Spec.Rfid;

namespace Syranex.Ata.Spec.Operations
{
    /// <summary>
    /// Encapsulates information about a tag related to its processing.
    /// </summary>
    public class RfidActionInfo
    {
        /// <summary>
        /// State and Result are read live from this action, so they change as the action runs.
        /// </summary>
        private readonly IRfidAction _action;

        /// <summary>
        /// Progress message 
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Progress in terms of actions.
        /// </summary>
        public int ActionNumber { get; set; }

        /// <summary>
        /// The total number of actions.
        /// </summary>
        public int TotalNumberOfActions { get; set; }

        /// <summary>
        /// State of the currently processed action.
        /// </summary>
        public RfidActionState State => _action.State;

        /// <summary>
        /// Result of the last processed action.
        /// </summary>
        public RfidActionResult Result => _action.Result;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Tag that is currently being processed.</param>
        public RfidActionInfo(IRfidAction action)
        {
            _action = action;
        }
    }
}
