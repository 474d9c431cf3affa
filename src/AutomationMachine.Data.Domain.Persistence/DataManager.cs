using System;

namespace AutomationMachine.Data.Domain.Persistence
{
    /// <summary>
    /// The data access of one environment; Id is the environment's id.
    /// </summary>
    public class DataManager
    {
        public Guid Id { get; set; }

        public Repository Repository { get; set; }
    }
}
