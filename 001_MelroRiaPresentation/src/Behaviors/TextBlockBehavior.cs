/*
 * Fills a TextBlock from a string of XAML inline markup held in the attached property
 * FormattedText. Two StringBuilder extensions build such strings by serializing a Run, optionally
 * styled by a callback, or a LineBreak with XamlWriter. On each change the handler wraps the
 * string in a TextBlock element and parses it with the WPF presentation namespace as the default
 * and prefix "w" mapped to this assembly's namespace. It then adds the parsed inlines to the
 * target.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace MelroRia.Presentation.Behaviors
{
    [Serializable]
    public static class TextBlockBehavior
    {
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached("FormattedText",
                typeof(string), typeof(TextBlockBehavior),
                new PropertyMetadata(HandleFormattedTextChanged));

        public static string GetFormattedText(DependencyObject obj)
        {
            return (string)obj.GetValue(FormattedTextProperty);
        }

        public static void SetFormattedText(DependencyObject obj, string value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }

        /// <summary>
        /// The formatter runs before serialization, so the properties it sets appear in the saved
        /// XAML. A null formatter gives a plain Run. The builder is returned for chaining.
        /// </summary>
        public static StringBuilder AppendFormattedRun(this StringBuilder builder, string text, Action<Run> formatter = null)
        {
            var run = new Run(text);
            if (formatter != null)
            {
                formatter(run);
            }

            builder.Append(XamlWriter.Save(run));
            return builder;
        }
        public static StringBuilder AppendFormattedNewLine(this StringBuilder builder)
        {
            builder.Append(XamlWriter.Save(new LineBreak()));
            return builder;
        }

        private static void HandleFormattedTextChanged(DependencyObject d,
                                                       DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (TextBlock)d;
            // A null value converts to an empty string, which parses to an empty TextBlock, so
            // clearing the property leaves the target empty.
            var newValue = Convert.ToString(e.NewValue);

            // The inlines are cleared before parsing, so if the parse throws, the TextBlock stays
            // empty.
            textBlock.Inlines.Clear();

            // The value is inserted without escaping, so it must be well-formed inline XAML. Plain
            // text containing '<' or '&' makes the parse fail.
            var xaml = string.Format("<TextBlock>{0}</TextBlock>", newValue);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
            {
                var parserContext = new ParserContext();
                // Preserve keeps the spaces between and inside runs instead of collapsing them.
                parserContext.XmlSpace = "preserve";
                parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                parserContext.XmlnsDictionary.Add("w", "clr-namespace:MelroRia.Presentation;assembly=MelroRia.Presentation");

                var textBlockFromFormattedString = (TextBlock)XamlReader.Load(stream, parserContext);
                foreach (var inline in textBlockFromFormattedString.Inlines.ToArray())
                {
                    textBlock.Inlines.Add(inline);
                }
            }
        }
    }
}
