/*
 * Reads an ATA tag in two steps: the TID bank is read to pick a matching TagProfile, then the user
 * bank is read with that profile's block size. The EPC is either parsed from the tag's own EPC or
 * supplied by the caller, and all pieces are bundled into a ReadAtaTagResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Rfid;
using Syranex.Ata.Spec.Serialization;

namespace Syranex.Ata.Spec.Operations
{
    public class ReadAtaTag : OperationBase
    {
        private readonly IReadOnlyCollection<TagProfile> _tagProfiles;

        public ReadAtaTag(IRfidClient client, IEnumerable<TagProfile> tagProfiles)
            : base(client)
        {
            // Profiles are copied once into a list, so later changes to the caller's sequence have
            // no effect; a null sequence throws.
            var profiles = tagProfiles?.ToList();
            if (profiles == null)
            {
                throw new ArgumentNullException(nameof(tagProfiles));
            }

            _tagProfiles = profiles;
        }

        public ReadAtaTagResult Invoke(EpcTidData epcTidData, bool verifyEpcFormat, Action<RfidActionInfo> callback, CancellationToken cancellationToken = default(CancellationToken), bool useEpc = false)
        {
            var serializer = new EpcSerializer();
            var parsedEpc = serializer.Deserialize(epcTidData.Epc.AsBytes());
            // The non-short-circuit & evaluates both sides; with verification off, an unparsable
            // EPC continues as null.
            if (parsedEpc == null & verifyEpcFormat)
            {
                throw new RfidOperationException("EPC does not conform to ATA specification.", true);
            }

            return InvokeInternal(epcTidData, parsedEpc, callback, cancellationToken, useEpc);
        }
        
        public ReadAtaTagResult Invoke(EpcTidData epcTidData, EpcData epc, Action<RfidActionInfo> callback, CancellationToken cancellationToken = default(CancellationToken), bool useEpc = false)
        {
            if (epc == null)
            {
                throw new ArgumentNullException(nameof(epc));
            }

            return InvokeInternal(epcTidData, epc, callback, cancellationToken, useEpc);
        }

        private ReadAtaTagResult InvokeInternal(EpcTidData epcTidData, EpcData parsedEpc, Action<RfidActionInfo> callback, CancellationToken cancellationToken, bool useEpc)
        {
            var tidBankReader = new ReadTidBank(Client, _tagProfiles, 5, null);
            var tidData = tidBankReader.Invoke(epcTidData, callback, cancellationToken, useEpc);

            // No matching profile means the chip is unsupported; its designer ID and model number
            // go into the message.
            var tagProfile = _tagProfiles.Find(tidData);
            
            if (tagProfile == null)
            {
                throw new RfidOperationException("RFID transponder not supported by current configuration. Designer ID: " + tidData.MaskDesignerId + "; Model Number: " + tidData.ModelNumber, true);
            }

            var readUserOp = new ReadUserBankOperation(Client, 5, null);
            // The user bank is read only after a profile is found, using that profile's BlockSize.
            var readUserBankData = readUserOp.Invoke(epcTidData, tagProfile.BlockSize, callback, cancellationToken);

            return new ReadAtaTagResult(parsedEpc, tidData, readUserBankData, tagProfile);
        }
    }
}
