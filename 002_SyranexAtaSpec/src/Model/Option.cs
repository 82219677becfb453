namespace Syranex.Ata.Spec.Model
{
    /// <summary>
    /// Represents a value that can be selected from a list of many
    /// </summary>
    public class Option
    {
        /// <summary>
        /// Create an instance of an <see cref="Option"/>
        /// </summary>
        /// <param name="value">The actual value</param>
        /// <param name="display">The text to be displayed to the user</param>
        public Option(string value, string display)
        {
            Value = value;
            Display = display;
        }

        public string Value { get; }
        public string Display { get; }
    }
}
