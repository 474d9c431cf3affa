using System;
using System.Collections.Generic;
using System.Linq;

namespace AutomationMachine.Data.Domain.Persistence
{
    /// <summary>
    /// Finds a data manager by environment id among those it is given; null when none has the id.
    /// </summary>
    public class DataManagerContainer : IDataManagerContainer
    {
        private readonly List<DataManager> _dataManagers;

        public DataManagerContainer(params DataManager[] dataManagers)
        {
            _dataManagers = dataManagers.ToList();
        }

        public DataManager GetById(Guid id)
        {
            return _dataManagers.FirstOrDefault(d => d.Id == id);
        }
    }
}
