using System;

namespace LormeNex.RFID.Services
{
    /// <summary>
    /// Event arguments containing text scanned from a bar code or EPC number.
    /// </summary>
    public class TextEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextEventArgs"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="expectResultsFromMoreTagsScanned">Whether to expect results from more tags scanned</param>
        public TextEventArgs(string text, bool expectResultsFromMoreTagsScanned)
        {
            // The text is stored exactly as passed, with no check, so a handler may receive null
            // or an empty string and should test for them before use.
            this.Text = text;
            // Both properties have private setters and are set only here, so the values stay the
            // same across every handler of one event.
            this.ExpectResultsFromMoreTagsScanned = expectResultsFromMoreTagsScanned;
        }

        /// <summary>
        /// Gets whether to expect results from more tags scanned.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expecting more tags; otherwise, <c>false</c>.
        /// </value>
        public bool ExpectResultsFromMoreTagsScanned { get; private set; }

        /// <summary>
        /// Gets the text scanned from a bar code or EPC number.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; private set; }
    }
}
