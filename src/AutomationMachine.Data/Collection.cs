using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A collection: its package groups and packages in order, and its plugin setting overrides.
    /// EventMapId names the event map that gives the collection type.
    /// </summary>
    public class Collection : IAMVersionObject
    {
        public Guid Id { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid EventMapId { get; set; }

        public string AutoAddRule { get; set; }

        public List<CollectionLayer> Layers { get; set; } = new List<CollectionLayer>();

        public List<CollectionPackage> Packages { get; set; } = new List<CollectionPackage>();

        public List<OverriddenVariable> OverriddenVariables { get; set; } = new List<OverriddenVariable>();
    }
}
