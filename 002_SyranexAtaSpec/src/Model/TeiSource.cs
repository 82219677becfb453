/*
 * Dictionary of Teis by key that also carries an Id, which must not be null, empty or
 * whitespace-only.
 */
using System;
using System.Collections.Generic;

namespace Syranex.Ata.Spec.Model
{
    public class TeiSource : Dictionary<string, Tei>
    {
        public TeiSource(string id)
        {
            if(string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            Id = id;
        }

        public string Id { get; }
    }
}
