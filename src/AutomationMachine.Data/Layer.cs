using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A layer (package group) and its packages in order.
    /// </summary>
    public class Layer : IAMVersionObject
    {
        public Guid Id { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public List<LayerPackage> Packages { get; set; } = new List<LayerPackage>();
    }
}
