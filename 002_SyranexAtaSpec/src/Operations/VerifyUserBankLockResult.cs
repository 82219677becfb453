/*
 * Collects per-word lock results grouped by the model object they came from. It answers whether
 * any word anywhere mismatched, and which words of a given object did.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Operations
{
    public class VerifyUserBankLockResult
    {
        /// <summary>
        /// Keys are the model objects, compared with their default equality.
        /// </summary>
        private readonly IDictionary<object, List<VerifyUserBankLock.LockTestResult>> _testResults = new Dictionary<object, List<VerifyUserBankLock.LockTestResult>>();

        public bool HasErrors => _testResults.SelectMany(kvp => kvp.Value).Any(r => !r.IsSuccess);

        /// <summary>
        /// An unknown source yields an empty sequence. The filter is lazy and reads the list at
        /// enumeration time.
        /// </summary>
        public IEnumerable<VerifyUserBankLock.LockTestResult> GetErrors(object source)
        {
            if (!_testResults.ContainsKey(source))
            {
                return Enumerable.Empty<VerifyUserBankLock.LockTestResult>();
            }

            return _testResults[source].Where(r => !r.IsSuccess);
        }

        /// <summary>
        /// The list for a source is created on its first result, and results keep their insertion
        /// order.
        /// </summary>
        internal void AddResult(object source, VerifyUserBankLock.LockTestResult result)
        {
            if (!_testResults.ContainsKey(source))
            {
                _testResults.Add(source, new List<VerifyUserBankLock.LockTestResult>());
            }

            _testResults[source].Add(result);
        }
    }
}
