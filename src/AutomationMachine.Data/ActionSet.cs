using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A package's action set, run by the plugin that PluginId names.
    /// </summary>
    public class ActionSet
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public int OrderNumber { get; set; }

        public Guid PluginId { get; set; }

        public string FilterExpression { get; set; }

        public List<ActionItem> ActionItems { get; set; } = new List<ActionItem>();
    }
}
