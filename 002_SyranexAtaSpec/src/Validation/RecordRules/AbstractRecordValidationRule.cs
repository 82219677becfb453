/*
 * Validates a record by cutting its entries into groups chosen by scope and running a subclass
 * check on each group. The body scope takes the first group produced by splitting the content at
 * ELP entries, and the ELP scope takes every later group. Validate gathers the entry errors of all
 * groups into one RecordValidation for the whole record.
 */
using Syranex.Ata.Spec.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public abstract class AbstractRecordValidationRule : IRecordValidationRule
    {
        /// <summary>
        /// Defaults to Body alone when the constructor gets null; an empty sequence stays empty, so
        /// no group is checked and no error can arise.
        /// </summary>
        private readonly RecordValidationScope[] _scopes;

        public IEnumerable<RecordValidationScope> Scopes => _scopes.AsEnumerable();

        protected AbstractRecordValidationRule(IEnumerable<RecordValidationScope> scopes)
        {
            _scopes = scopes?.ToArray() ?? new[] { RecordValidationScope.Body };
        }

        private static IEnumerable<Data.RecordEntry> GetBodyEntries(Data.RecordData recordData)
        {
            return recordData.Content.Split(r => r.Tei == "ELP").First();
        }

        private static IEnumerable<IEnumerable<Data.RecordEntry>> GetElps(Data.RecordData recordData)
        {
            return recordData.Content.Split(r => r.Tei == "ELP").Skip(1);
        }

        private static IEnumerable<IEnumerable<Data.RecordEntry>> GetScopedRecords(Data.RecordData recordData, RecordValidationScope scope)
        {
            switch (scope)
            {
                case RecordValidationScope.Body:
                    return new[] { GetBodyEntries(recordData) };
                case RecordValidationScope.ELP:
                    return GetElps(recordData);
            }
            return null;
        }

        private IEnumerable<IEnumerable<Data.RecordEntry>> GetScopedRecords(Data.RecordData recordData)
        {
            // Groups from each scope are concatenated in scope order, so listing Body then ELP
            // checks the body first and then each ELP group.
            return Scopes.SelectMany(s => GetScopedRecords(recordData, s));
        }

        protected abstract RecordValidation Validate(Data.RecordData recordData, IEnumerable<Data.RecordEntry> entries);

        public RecordValidation Validate(Data.RecordData recordData)
        {
            var entryGroups = GetScopedRecords(recordData).ToArray();
            var errors = entryGroups.SelectMany(g => Validate(recordData, g).RecordEntryErrorsList ?? Enumerable.Empty<RecordEntryErrors>());

            return new RecordValidation(recordData, errors);
        }

        public abstract IRecordValidationRule Clone();
    }
}
