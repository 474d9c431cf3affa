using System;
using AM.Data.Manager.Changes.Models;

namespace AM.Data.Comparer
{
    /// <summary>
    /// Describes the behavior of data generic entity comparer
    /// </summary>
    public interface IAmObjectComparer
    {
        /// <summary>
        /// Returns the changes to the source data object for preview
        /// </summary>
        /// <param name="itemId">data element Id</param>
        /// <param name="environmentId">source environment Id</param>
        /// <param name="destinationEnvironmentId">destination environment Id</param>
        /// <returns>Details of the changes</returns>
        ItemChangeDetails GetChangeDetails(Guid itemId, Guid environmentId, Guid destinationEnvironmentId);
    }
}
