/*
 * Token replacer that swaps each occurrence of a literal text for the single character with the
 * given code. BarcodeParser uses it to turn readable tokens in delimiter attributes into control
 * characters.
 */
using Syranex.Ata.Spec.Extensions;
using System;
using System.Xml.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class AsciiReplacement : ITokenReplacer
    {
        public string Replace { get; }

        public int Code { get; }

        public AsciiReplacement(string replace, int code)
        {
            // The cast to char below maps codes 128–255 to U+0080–U+00FF.
            if (code < 0 || code > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(code), $"Code {code} is not a valid ASCII character");
            }

            Replace = replace ?? throw new ArgumentNullException(nameof(replace));
            Code = code;
        }

        public string ReplaceTokens(string input)
        {
            if (input == null)
            {
                return null;
            }

            char character = (char) Code;
            var replacement = character.ToString();
            return input.Replace(Replace, replacement);
        }

        internal static AsciiReplacement CreateFromXml(XElement element)
        {
            element.CheckName("AsciiReplacement");
            string replace = element.GetAttributeValue<string>("Replace");
            int code = element.GetAttributeValue<int>("Code");
            return new AsciiReplacement(replace, code);
        }
    }
}
