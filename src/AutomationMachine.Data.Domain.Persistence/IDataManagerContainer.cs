using System;

namespace AutomationMachine.Data.Domain.Persistence
{
    /// <summary>
    /// Holds the data manager of each environment.
    /// </summary>
    public interface IDataManagerContainer
    {
        /// <summary>
        /// Returns the data manager of the environment with the given id.
        /// </summary>
        DataManager GetById(Guid id);
    }
}
