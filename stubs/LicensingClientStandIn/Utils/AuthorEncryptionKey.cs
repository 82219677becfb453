// Stand-in for the licensing client's author encryption key (stubs/LicensingClientStandIn).
// It holds the two key parts as given; the stand-in signs licence files with them and encrypts nothing.
namespace com.softwarekey.Client.Utils
{
    /// <summary>
    /// The author's key parts, kept opaque.
    /// </summary>
    public class AuthorEncryptionKey
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorEncryptionKey"/> class.
        /// </summary>
        /// <param name="key">The key part.</param>
        /// <param name="envelope">The envelope part.</param>
        /// <param name="useMachineKeyStore">Whether the key would live in the machine key store.</param>
        public AuthorEncryptionKey(string key, string envelope, bool useMachineKeyStore)
        {
            Key = key;
            Envelope = envelope;
            UseMachineKeyStore = useMachineKeyStore;
        }

        internal string Key { get; }

        internal string Envelope { get; }

        internal bool UseMachineKeyStore { get; }
    }
}
