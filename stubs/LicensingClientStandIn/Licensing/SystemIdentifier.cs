// Stand-in for the licensing client's system identifiers (stubs/LicensingClientStandIn): identifiers of
// this machine, the algorithms that read them, and the activation data made from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Win32;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// One identifier of a machine: the kind of value and the value.
    /// </summary>
    public class SystemIdentifier
    {
        internal SystemIdentifier(string identifierType, string value)
        {
            IdentifierType = identifierType;
            Value = value;
        }

        /// <summary>
        /// Gets the kind of identifier.
        /// </summary>
        public string IdentifierType { get; }

        /// <summary>
        /// Gets the value read from the machine.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Builds the activation data sent with an activation request: one element per identifier.
        /// </summary>
        /// <param name="identifiers">The identifiers of this machine.</param>
        /// <returns>The activation data XML.</returns>
        public static string GenerateActivationDataXml(IEnumerable<SystemIdentifier> identifiers)
        {
            return new XElement("ActivationData",
                identifiers.Select(id => new XElement("SystemIdentifier",
                    new XAttribute("Type", id.IdentifierType),
                    new XAttribute("Value", id.Value)))).ToString(SaveOptions.DisableFormatting);
        }

        internal bool Matches(SystemIdentifier other)
        {
            return other != null && IdentifierType == other.IdentifierType &&
                   string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The form a licence file stores: type, a colon, the value.
        /// </summary>
        public override string ToString() => $"{IdentifierType}:{Value}";

        internal static SystemIdentifier Parse(string text)
        {
            var at = text.IndexOf(':');
            if(at <= 0)
                return null;
            return new SystemIdentifier(text.Substring(0, at), text.Substring(at + 1));
        }
    }

    /// <summary>
    /// Reads identifiers of the machine it runs on.
    /// </summary>
    public abstract class SystemIdentifierAlgorithm
    {
        internal abstract IEnumerable<SystemIdentifier> GetIdentifiers();
    }

    /// <summary>
    /// The BIOS (SMBIOS system) UUID: on Windows from the hardware configuration the system records in
    /// the registry, on Linux from /sys/class/dmi/id/product_uuid. Where neither can be read, no identifier.
    /// </summary>
    public class BiosUuidIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        internal override IEnumerable<SystemIdentifier> GetIdentifiers()
        {
            string uuid = null;
            try
            {
                if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    using(var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\HardwareConfig"))
                    {
                        uuid = key?.GetValue("LastConfig") as string;
                    }
                }
                else if(File.Exists("/sys/class/dmi/id/product_uuid"))
                {
                    uuid = File.ReadAllText("/sys/class/dmi/id/product_uuid");
                }
            }
            catch(Exception ex) when(ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
                uuid = null;
            }

            uuid = uuid?.Trim().Trim('{', '}');
            if(!string.IsNullOrEmpty(uuid))
                yield return new SystemIdentifier("BiosUuid", uuid);
        }
    }
}
