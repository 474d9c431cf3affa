using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// An action of an action set, with its variables.
    /// </summary>
    public class ActionItem
    {
        public Guid Id { get; set; }

        public Guid ActionSetId { get; set; }

        public bool Enabled { get; set; }

        public string Name { get; set; }

        public int OrderNumber { get; set; }

        public string Description { get; set; }

        public List<Variable> Variables { get; set; } = new List<Variable>();
    }
}
