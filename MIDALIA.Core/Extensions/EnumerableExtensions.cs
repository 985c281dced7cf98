using System.Collections.Generic;
using System.Linq;

namespace MIDALIA.Core.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for null and for no items; a string is empty when it has no characters.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();
    }
}
