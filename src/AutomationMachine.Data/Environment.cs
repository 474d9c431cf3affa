/*
 * Holds one environment's top-level lists. Each list starts out empty, so builders can fill it
 * with collection initializers.
 */
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// One environment of the deployment configuration and everything it holds.
    /// </summary>
    public class Environment
    {
        public List<Collection> Collections { get; set; } = new List<Collection>();

        public List<Layer> Layers { get; set; } = new List<Layer>();

        public List<Package> Packages { get; set; } = new List<Package>();

        public List<Plugin> Plugins { get; set; } = new List<Plugin>();

        /// <summary>
        /// A collection's EventMapId is looked up here, and the entry's name gives the collection
        /// type.
        /// </summary>
        public List<EventMap> EventMap { get; set; } = new List<EventMap>();

        public List<Variable> Variables { get; set; } = new List<Variable>();
    }
}
