using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A package: its private settings, its plugin setting overrides and its action sets.
    /// </summary>
    public class Package : IAMVersionObject
    {
        public Guid Id { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Comments { get; set; }

        public List<Variable> PrivateVariables { get; set; } = new List<Variable>();

        public List<OverriddenVariable> OverriddenVariables { get; set; } = new List<OverriddenVariable>();

        public List<ActionSet> ActionSets { get; set; } = new List<ActionSet>();
    }
}
