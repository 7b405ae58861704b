using System.Collections.Generic;
using System.Linq;

namespace MelveVia.ADSync.Data.EF.Helpers
{
    public static class QueueRecordEntityHelper
    {
        /// <summary>
        /// Returns the keys of the largest records whose cumulative size stays within sizeBytes,
        /// and always includes the largest record. Empty input yields nothing.
        /// </summary>
        public static IEnumerable<long> GetKeysWithinSizeBounds(
            IDictionary<long, int> sizes,
            int sizeBytes)
        {
            long count = 0;
            long runningSize = 0;

            // Determine the number of entries to take in order to produce maximum page size without
            // exceeding the page size. Always take the first one, even if it is above that size, to be
            // certain that some record will always be returned by this method.
            return sizes.OrderByDescending(x => x.Value)
                .Select(x =>
                {
                    // The running totals never decrease, so once the limit is passed every later,
                    // smaller record is excluded too. For example, sizes 500, 300 and 200 with a
                    // limit of 700 give 500 and then 800, so only the first key is kept.
                    count++;
                    runningSize += x.Value;

                    return new
                    {
                        RunningCount = count,
                        RunningSize = runningSize,
                        x.Key
                    };
                })
                .Where(t => t.RunningCount == 1 || t.RunningSize <= sizeBytes)
                .Select(t => t.Key)
                .ToList();

        }
    }
}
