// Stand-in for the licensing client's phone activation codes (stubs/LicensingClientStandIn): it makes a
// session code and a computer id for the user to read out, and never accepts an activation code: the
// stand-in holds no trigger code algorithm, so TCode yields no trigger code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.softwarekey.Client.Licensing;

namespace com.softwarekey.Client.Compatibility.ProtectionPLUS4
{
    /// <summary>
    /// The codes of a phone activation.
    /// </summary>
    public static class PLUS4Methods
    {
        /// <summary>
        /// Makes a new random session code (1 to 999,999,999).
        /// </summary>
        /// <returns>The session code.</returns>
        public static int GenerateUserCode1Value()
        {
            var bytes = new byte[4];
            using(var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            return (int)(BitConverter.ToUInt32(bytes, 0) % 999999999) + 1;
        }

        /// <summary>
        /// Makes the computer id of a machine from its identifiers (FNV-1a of their text), so it stays
        /// the same on one machine.
        /// </summary>
        /// <param name="identifiers">The identifiers of the machine.</param>
        /// <returns>The computer id.</returns>
        public static int GenerateUserCode2Value(IEnumerable<SystemIdentifier> identifiers)
        {
            var hash = 2166136261;
            foreach(var b in Encoding.UTF8.GetBytes(string.Join(";", identifiers.Select(id => id.ToString()))))
            {
                hash = unchecked((hash ^ b) * 16777619);
            }

            return (int)(hash % 999999999) + 1;
        }

        /// <summary>
        /// Gives the trigger code of an activation code. The stand-in has no trigger code algorithm, so no
        /// activation code yields one: the result is always 0, which is no trigger code (they run 1 to 99).
        /// </summary>
        /// <param name="activationCode">The activation code the user was given.</param>
        /// <param name="userCode1">The session code.</param>
        /// <param name="userCode2">The computer id.</param>
        /// <param name="seed">The author's trigger code seed.</param>
        /// <returns>0: no trigger code.</returns>
        public static int TCode(int activationCode, int userCode1, int userCode2, int seed)
        {
            return 0;
        }
    }
}
