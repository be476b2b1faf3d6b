/*
 * Keeps only the most recent items, up to the limit, by trimming the oldest after each Enqueue,
 * and counts the items that match a predicate.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Utils
{
    public class FixedSizedQueue<T>
    {
        readonly ConcurrentQueue<T> q = new ConcurrentQueue<T>();
        readonly object lockObject = new object();

        private int Limit { get; set; }

        public FixedSizedQueue(int limit)
        {
            Limit = limit;
        }

        public void Enqueue(T obj)
        {
            q.Enqueue(obj);
            // Trimming happens under the lock, so concurrent Enqueue calls cannot both trim at
            // once and dequeue past the limit. With limit 3, adding a fourth item removes exactly
            // the oldest one.
            lock (lockObject)
            {
                T overflow;
                while (q.Count > Limit && q.TryDequeue(out overflow));
            }
        }

        public int Count(Func<T, bool> predicate)
        {
            // LINQ enumerates a moment-in-time snapshot of the ConcurrentQueue, so concurrent
            // enqueues during the count do not throw.
            return q.Count(predicate);
        }
    }
}
