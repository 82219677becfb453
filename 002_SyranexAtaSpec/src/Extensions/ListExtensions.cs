using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;

namespace Syranex.Ata.Spec.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Generates a TEI string for Records.
		/// </summary>
		/// <param name="entries">The list of entries to convert.</param>
		/// <returns>A string representation of the TEI entries.</returns>
		internal static string AsTeiString(this List<RecordEntry> entries)
		{
			// Entries are joined with "*" and end with a NUL terminator, so the length counts one
			// extra character. For example [A 1] gives "A 1*" without the star, plus "\0", which
			// is 4 characters.
			return string.Join("*", entries.Select(e => $"{e.Tei} {e.Value}")) + "\0";
		}

		public static TagProfile Find(this IEnumerable<TagProfile> profiles, TidData tid)
		{
			// Returns the first matching profile, or null if none match.
			return profiles.FirstOrDefault(p => p.Matches(tid));
		}

		/// <summary>
		/// Splits the specified collection with the supplied delimiter.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="self">The collection to split.</param>
		/// <param name="delimiter">The delimiter.</param>
		/// <returns></returns>
		public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> self, System.Predicate<T> delimiter)
		{
			// An empty input still yields one empty group.
			if (!self.Any())
			{
				yield return Enumerable.Empty<T>();
				yield break;
			}

			var offset = 0;
			foreach (var (x, index) in self.Select((x, i) => (x, i)))
			{
				// Each delimiter element starts a new group and is kept as its first item. A
				// delimiter at index 0 does not make an empty group. For example [d,a,d,b] gives
				// [d,a],[d,b].
				if (!delimiter(x) || index - offset <= 0)
					continue;
				// Skip and Take enumerate self again for every group, so self must be enumerable
				// more than once and give the same items each time.
				yield return self.Skip(offset).Take(index - offset);
				offset = index;
			}

			if (offset < self.Count())
			{
				yield return self.Skip(offset);
			}
		}
	}
}
