using System;
using System.Linq;
using AutomationMachine.Data;
using AutomationMachine.Data.BusinessObjects.Dependencies;
using AutomationMachine.Data.Domain.Persistence;

namespace AM.Data.Comparer
{
    /// <summary>
    /// Lookup helpers shared by the comparers. Each finder returns null when no element has the id,
    /// and the first match when several share it.
    /// </summary>
    public static class AmEnvironmentHelper
    {
        /// <summary>
        /// Get environment by <see cref="Id"/>
        /// </summary>
        /// <param name="id">Environment id</param>
        /// <returns>Environment</returns>
        public static AutomationMachine.Data.Environment GetEnvironment(Guid id)
        {
                                     // The environment is read through the current application
                                     // context, so this works only after that context has
                                     // registered an IDataManagerContainer.
                                     return ApplicationContext
                                           .Current
                                           .GetContext<IDataManagerContainer>()
                                           .GetById(id)
                                           .Repository
                                           .GetEnvironment();


        }

        /// <summary>
        /// Get collection by <see cref="id"/>
        /// </summary>
        /// <param name="environment">Source <see cref="AutomationMachine.Data.Environment"/></param>
        /// <param name="id">Collection id</param>
        /// <returns>Return <see cref="AutomationMachine.Data.Collection"/> which has <see cref="Id"/> property equal to <see cref="id"/></returns>
        public static AutomationMachine.Data.Collection GetCollection(this AutomationMachine.Data.Environment environment, Guid id)
        {
            // A null result means the collection does not exist in this environment; callers must
            // handle it with null-conditional access.
            return environment.Collections.FirstOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Get layer by <see cref="id"/>
        /// </summary>
        /// <param name="environment">Source <see cref="AutomationMachine.Data.Environment"/></param>
        /// <param name="id">Layer id</param>
        /// <returns>Return <see cref="Layer"/> which has <see cref="Id"/> property equal to <see cref="id"/></returns>
        public static Layer GetLayer(this AutomationMachine.Data.Environment environment, Guid id)
        {
            // Matches on Layer.Id only, so a renamed layer still counts as the same item.
            return environment.Layers.FirstOrDefault(l => l.Id == id);
        }

        /// <summary>
        /// Get package by <see cref="id"/>
        /// </summary>
        /// <param name="environment">Source <see cref="AutomationMachine.Data.Environment"/></param>
        /// <param name="id">Package id</param>
        /// <returns>Return <see cref="Package"/> which has <see cref="Id"/> property equal to <see cref="id"/></returns>
        public static Package GetPackage(this AutomationMachine.Data.Environment environment, Guid id)
        {
            // Uses the same first-match rule as the other finders, so a duplicated id resolves to
            // the earliest package in the sequence.
            return environment.Packages.FirstOrDefault(p => p.Id == id);
        }
        /// <summary>
        /// Get plugin by <see cref="id"/>
        /// </summary>
        /// <param name="environment">Source <see cref="AutomationMachine.Data.Environment"/></param>
        /// <param name="id">Plugin id</param>
        /// <returns>Return <see cref="Plugin"/> which has <see cref="Id"/> property equal to <see cref="id"/></returns>
        public static Plugin GetPlugin(this AutomationMachine.Data.Environment environment, Guid id)
        {
            // Returns null for an unknown id rather than throwing.
            return environment.Plugins.FirstOrDefault(p => p.Id == id);
        }

    }
}
