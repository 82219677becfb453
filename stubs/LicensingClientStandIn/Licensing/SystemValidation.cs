// Stand-in for the licensing client's licence validations (stubs/LicensingClientStandIn): each compares
// a licence's stored values with this machine, today's date, the expected product or the licence's aliases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// One check of a licence; <see cref="LastError"/> tells why it failed.
    /// </summary>
    public abstract class SystemValidation
    {
        /// <summary>Gets the error of the last failed check.</summary>
        public LicenseError LastError { get; private set; }

        /// <summary>Runs the check.</summary>
        /// <returns>True if the licence passes.</returns>
        public abstract bool Validate();

        internal bool Fail(int number, string text)
        {
            LastError = new LicenseError(number, text);
            return false;
        }
    }

    /// <summary>
    /// Passes when no alias holds a copy of the licence, or the newest copy is this very licence, so an
    /// older licence put back in place of a newer one fails.
    /// </summary>
    public class LicenseAliasValidation : SystemValidation
    {
        private readonly WritableLicense _license;

        /// <summary>Initializes a new instance of the <see cref="LicenseAliasValidation"/> class.</summary>
        public LicenseAliasValidation(WritableLicense license)
        {
            _license = license;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            if(_license.Aliases.Count == 0)
                return true;

            _license.CheckAliases(out _, out _);
            var newest = LicenseAlias.GetMostCurrentAlias(_license.Aliases);
            if(newest.LastUpdated != DateTime.MinValue && newest.Contents != _license.ToText())
                return Fail(LicenseError.LicenseAliasValidationFailed, $"A licence alias written {newest.LastUpdated:u} holds another licence.");

            return true;
        }
    }

    /// <summary>
    /// Passes when enough of the licence's authorized identifiers are identifiers of this machine: at
    /// least one by default; with a negative count, every one of them.
    /// </summary>
    public class SystemIdentifierValidation : SystemValidation
    {
        private readonly List<SystemIdentifier> _authorized;
        private readonly List<SystemIdentifier> _current;
        private readonly int _requiredMatches;

        /// <summary>Initializes a new instance that needs at least one match.</summary>
        public SystemIdentifierValidation(IEnumerable<SystemIdentifier> authorized, IEnumerable<SystemIdentifier> current)
            : this(authorized, current, 1)
        {
        }

        /// <summary>Initializes a new instance that needs <paramref name="requiredMatches"/> matches (all when negative).</summary>
        public SystemIdentifierValidation(IEnumerable<SystemIdentifier> authorized, IEnumerable<SystemIdentifier> current, int requiredMatches)
        {
            _authorized = authorized.ToList();
            _current = current.ToList();
            _requiredMatches = requiredMatches;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            var matches = _authorized.Count(a => _current.Any(a.Matches));
            var required = _requiredMatches < 0 ? _authorized.Count : _requiredMatches;
            if(matches < required)
                return Fail(LicenseError.SystemIdentifiersDontMatch, $"{matches} of the licence's system identifiers match this machine; {required} needed.");

            return true;
        }
    }

    /// <summary>
    /// Passes when today (UTC) is on or after the start date and before the end date; an unset date
    /// sets no limit.
    /// </summary>
    public class LicenseEffectiveDateValidation : SystemValidation
    {
        private readonly License _license;

        /// <summary>Initializes a new instance of the <see cref="LicenseEffectiveDateValidation"/> class.</summary>
        public LicenseEffectiveDateValidation(License license)
        {
            _license = license;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            var now = DateTime.UtcNow;
            if(_license.EffectiveStartDate != DateTime.MinValue && now < _license.EffectiveStartDate)
                return Fail(LicenseError.LicenseNotEffectiveYet, $"The licence starts on {_license.EffectiveStartDate:d}.");

            if(_license.EffectiveEndDate != DateTime.MinValue && now >= _license.EffectiveEndDate)
                return Fail(LicenseError.LicenseExpired, $"The licence ended on {_license.EffectiveEndDate:d}.");

            return true;
        }
    }

    /// <summary>
    /// Passes when the licence is for the given product.
    /// </summary>
    public class LicenseProductValidation : SystemValidation
    {
        private readonly License _license;
        private readonly int _productId;

        /// <summary>Initializes a new instance of the <see cref="LicenseProductValidation"/> class.</summary>
        public LicenseProductValidation(License license, int productId)
        {
            _license = license;
            _productId = productId;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            if(_license.Product.ProductID != _productId)
                return Fail(LicenseError.InvalidData, $"The licence is for product {_license.Product.ProductID}, not {_productId}.");

            return true;
        }
    }
}
