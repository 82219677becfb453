using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Syranex.Ata.Spec.Exceptions;

namespace Syranex.Ata.Spec.Extensions
{
	/// <summary>
	/// Contains convenience methods for XLinq to allow for reading XML values with type conversions.
	/// </summary>
	public static class XLinqExtensions
	{
		/// <summary>
		/// Gets the line number of the current XObject.
		/// </summary>
		/// <param name="element">The xobject.</param>
		/// <returns></returns>
		public static int GetLineNumber(this XObject element)
		{
			// Returns -1 when the object has no line info. An XObject only carries line info when
			// the document was loaded with line info kept.
			return element is IXmlLineInfo info
				  ? info.LineNumber
				  : -1;
		}

		/// <summary>
		/// Retrieves the value of an attribute of an xml element.
		/// </summary>
		/// <typeparam name="T">The type of attribute value to retrieve.</typeparam>
		/// <param name="element">The element.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		/// <exception cref="XmlParsingException"></exception>
		public static T GetAttributeValue<T>(this XElement element, XName name)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			// A missing required attribute throws XmlParsingException with the element's line.
			// Conversion failures are wrapped the same way below.
			var attribute = element.Attribute(name) ?? throw new XmlParsingException($"{element.Name} doesn't have required attribute [{name}].", element.GetLineNumber());
			try
			{
				return Parse<T>(attribute.Value);
			}
			catch (Exception ex)
			{
				throw new XmlParsingException($"Unable to convert value of attribute [{name}] to {typeof(T)}.", element.GetLineNumber(), ex);
			}
		}

		/// <summary>
		/// Gets the value of an attribute of an xml element.
		/// </summary>
		/// <typeparam name="T">The type of value to retrieve from the atttribute.</typeparam>
		/// <param name="element">The element.</param>
		/// <param name="name">The name of the attrbute.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException">
		/// element
		/// or
		/// name
		/// </exception>
		public static T GetAttributeValueOrDefault<T>(this XElement element, XName name, T defaultValue = default(T))
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			var attribute = element.Attribute(name);
			if (attribute == null)
			{
				// The default is used only when the attribute is absent. An attribute that is
				// present but cannot be converted still throws.
				return defaultValue;
			}

			try
			{
				return Parse<T>(attribute.Value);
			}
			catch (Exception ex)
			{
				throw new XmlParsingException($"Unable to convert value of attribute [{name}] to {typeof(T)}.", element.GetLineNumber(), ex);
			}
		}

		/// <summary>
		/// Gets the value of an xml element.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">element</exception>
		/// <exception cref="XmlParsingException"></exception>
		public static T GetValue<T>(this XElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			try
			{
				// Value joins all the descendant text of the element, not just its own direct
				// text.
				return Parse<T>(element.Value);
			}
			catch (Exception ex)
			{
				throw new XmlParsingException($"Unable to convert value of tag [{element.Name}] to {typeof(T)}.", element.GetLineNumber(), ex);
			}
		}

		/// <summary>
		/// Checks to see if the xml elements name matches the XName provided.
		/// </summary>
		/// <param name="element">The element to look at.</param>
		/// <param name="name">The name to compare with.</param>
		/// <exception cref="ArgumentNullException">
		/// element
		/// or
		/// name
		/// </exception>
		/// <exception cref="XmlParsingException">Element name doesn't match expected value of {name}.</exception>
		/// <exception cref="XmlParsingException"></exception>
		public static void CheckName(this XElement element, XName name)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			if (element.Name != name)
			{
				throw new XmlParsingException($"Element name doesn't match expected value of {name}.", element.GetLineNumber());
			}
		}

		/// <summary>
		/// Converts a string representation of a value to the specified type.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static T Parse<T>(string value)
		{
			if (typeof(T).GetTypeInfo().IsEnum)
			{
				// Enum.Parse is case-sensitive here and also accepts numeric strings.
				return (T) Enum.Parse(typeof(T), value);
			}

			// XML values are read in the invariant culture, whatever the machine settings.
			return (T) Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
