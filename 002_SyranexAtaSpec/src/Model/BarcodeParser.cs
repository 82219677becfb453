/*
 * Splits a scanned barcode string into TEI/value record entries. Parse strips the header and
 * trailer, splits on the Major delimiter, and cuts each piece at its first Minor delimiter.
 * Configured input transformers can then suppress an entry or add derived entries. CreateFromXml
 * runs the token replacers over the delimiter, header and trailer text before the constructor
 * validates it.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class BarcodeParser
    {
        public string Name { get; }

        public string Minor { get; }

        public string Major { get; }

        public string Trailer { get; }

        public string Header { get; }

        private IReadOnlyCollection<IInputTransformer> InputTransforms { get; }

        public BarcodeParser(string minor, string major, string header = null, string trailer = null, string name = null, IEnumerable<IInputTransformer> inputTransforms = null)
        {
            if (string.IsNullOrEmpty(minor))
            {
                throw new ArgumentException("The Minor Delimiter cannot be null or empty.");
            }

            if (string.IsNullOrEmpty(major))
            {
                throw new ArgumentException("The Major Delimiter cannot be null or empty.");
            }

            // After the Major split has removed every occurrence of a delimiter, an equal Minor
            // could never be found, so every entry would be dropped.
            if (minor.Equals(major))
            {
                throw new ArgumentException("The Minor and Major Delimiters cannot be equal.");
            }

            Name = name;
            Minor = minor;
            Major = major;
            Header = header;
            Trailer = trailer;

            inputTransforms = inputTransforms ?? Enumerable.Empty<ForwardTei>();
            InputTransforms = new ReadOnlyCollection<IInputTransformer>(inputTransforms.ToList());
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is parsed until enumeration, and every enumeration
        /// parses again. A null input throws NullReferenceException once enumeration starts.
        /// </summary>
        public IEnumerable<RecordEntry> Parse(string inputString)
        {
            inputString = StripHeaderAndTrailer(inputString);

            // StringSplitOptions.None keeps the empty pieces that come from leading, trailing or
            // doubled delimiters. The whitespace check below discards them.
            var entryStrings = inputString.Split(new [] {Major}, StringSplitOptions.None);
            foreach (string entryString in entryStrings)
            {
                if (String.IsNullOrWhiteSpace(entryString))
                    continue;

                // Only the first Minor splits the piece, so the value may contain further Minor
                // text. With Major "*" and Minor " ", "*MFR 123*SER A B" yields (MFR, "123") and
                // (SER, "A B"). A piece without Minor is dropped.
                int delimiterIndex = entryString.IndexOf(Minor, StringComparison.Ordinal);
                if (delimiterIndex == -1)
                    continue;

                string tei = entryString.Substring(0, delimiterIndex);

                string value = entryString.Substring(delimiterIndex + Minor.Length, entryString.Length - delimiterIndex - Minor.Length);

                var entry = new RecordEntry(tei, value);
                // The original entry is emitted unless some transformer suppresses it. Applicable
                // transforms are emitted independently, so suppressing and transforming together
                // replace the entry.
                if (!InputTransforms.Any(t => t.ShouldSuppress(entry)))
                {
                    yield return entry;
                }

                // Each applicable transformer contributes one extra entry, in the order the
                // transformers were supplied.
                var applicableTransforms = InputTransforms.Where(t => t.IsApplicableTo(entry));
                foreach (var transform in applicableTransforms)
                {
                    yield return transform.Transform(entry);
                }
            }
        }

        /// <summary>
        /// Everything up to and including the first Header is removed. Then everything from the
        /// first Trailer in the remaining text is cut. For example, Header "[)&gt;" and Trailer
        /// "EOT" turn "x[)&gt;A B*EOTy" into "A B*". A marker that is not found leaves the text
        /// unchanged.
        /// </summary>
        private string StripHeaderAndTrailer(string inputString)
        {
            if (!String.IsNullOrEmpty(Header))
            {
                var headerIndex = inputString.IndexOf(Header, StringComparison.Ordinal);
                if(headerIndex != -1)
                    inputString = inputString.Substring(headerIndex + Header.Length, inputString.Length - headerIndex - Header.Length);
            }

            if (!String.IsNullOrEmpty(Trailer))
            {
                var trailerIndex = inputString.IndexOf(Trailer, StringComparison.Ordinal);
                if (trailerIndex != -1)
                    inputString = inputString.Substring(0, trailerIndex);
            }

            return inputString;
        }

        /// <summary>
        /// Replacers run in order, and each one receives the previous one's output for all four
        /// strings. AsciiReplacement passes a null header or trailer through as null. The
        /// constructor's checks run on the replaced values, so a delimiter that ends up empty, or
        /// equal to the other one, is rejected there.
        /// </summary>
        internal static BarcodeParser CreateFromXml(XElement element, IEnumerable<ITokenReplacer> replacers, IEnumerable<IInputTransformer> inputTransformers)
        {
            element.CheckName("BarcodeParser");

            var name = element.GetAttributeValueOrDefault<string>("Name");

            var major = element.GetAttributeValue<string>("Major");
            var minor = element.GetAttributeValue<string>("Minor");
            var header = element.GetAttributeValueOrDefault<string>("Header");
            var trailer = element.GetAttributeValueOrDefault<string>("Trailer");

            foreach (var replacer in replacers)
            {
                major = replacer.ReplaceTokens(major);
                minor = replacer.ReplaceTokens(minor);
                header = replacer.ReplaceTokens(header);
                trailer = replacer.ReplaceTokens(trailer);
            }

            return new BarcodeParser(minor, major, header, trailer, name, inputTransformers);
        }
    }
}
