using com.softwarekey.Client.Utils;
using System;


namespace Syranex.Licensing
{
    /// <summary>
    /// An encryption key used for protecting licenses.
    /// </summary>
    public class EncryptionKey
    {
        /// <summary>
        /// Gets the encryption key.
        /// </summary>
        public string EnvelopeKey { get; }

        /// <summary>
        /// Gets the encryption envelope.
        /// </summary>
        public string Envelope { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionKey"/> class.
        /// </summary>
        /// <param name="envelopeKey">The encryption key.</param>
        /// <param name="envelope">The encryption envelope.</param>
        public EncryptionKey(string envelopeKey, string envelope)
        {
            // Both parts are required up front so that AsAuthorEncryptionKey never builds a key
            // from a null value; an empty string still passes this check.
            EnvelopeKey = envelopeKey ?? throw new ArgumentNullException(nameof(envelopeKey));
            // The envelope is checked separately so the exception names exactly which of the two
            // arguments was null.
            Envelope = envelope ?? throw new ArgumentNullException(nameof(envelope));
        }

        /// <summary>
        /// Constructs an <see cref="AuthorEncryptionKey"/> from this <see cref="EncryptionKey"/>.
        /// </summary>
        /// <param name="useMachineKeyStore">Whether the <see cref="AuthorEncryptionKey"/> should use the machine key store.</param>
        /// <returns></returns>
        internal AuthorEncryptionKey AsAuthorEncryptionKey(bool useMachineKeyStore = false)
            => new AuthorEncryptionKey(EnvelopeKey, Envelope, useMachineKeyStore);
    }
}
