using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRMSync.Common.Extensions
{
    public static class CommonExtension
    {
        /// <summary>
        /// Splits a sequence into consecutive lists of at most size items; 7 items in parts of 3
        /// give 3, 3 and 1.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int size)
        {
            var partitions = new List<IEnumerable<T>>();
            var current = new List<T>(size);
            foreach (var item in source)
            {
                current.Add(item);
                if (current.Count == size)
                {
                    partitions.Add(current);
                    current = new List<T>(size);
                }
            }
            if (current.Count > 0)
                partitions.Add(current);
            return partitions;
        }

        /// <summary>
        /// Blocks until the task ends and returns its result, rethrowing its own exception (not an
        /// AggregateException).
        /// </summary>
        public static T WaitResult<T>(this Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        public static void WaitExecution(this Task task)
        {
            task.GetAwaiter().GetResult();
        }
    }
}
