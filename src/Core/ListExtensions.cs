/*
 * Adds an intersection over sequences that keeps duplicates as many times as they occur in both.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public static class ListExtensions
    {
        public static IEnumerable<T> Intersect2<T>(this IEnumerable<T> source, IEnumerable<T> target)
        {
            // Each match is removed from a copy of target, so source [a, a, b] with target [a, b,
            // b] yields a, b. The work is lazy and starts on enumeration.
            var targetList = target.ToList();
            foreach (var item in source)
            {
                if (targetList.Contains(item))
                {
                    targetList.Remove(item);
                    yield return item;
                }
            }
        }
    }
}
