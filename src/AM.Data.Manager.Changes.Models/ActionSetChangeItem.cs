using System;
using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// An action set as compared, with its actions; <see cref="ActionSetChangeItemComparer"/>
    /// tells two of them apart.
    /// </summary>
    public class ActionSetChangeItem
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public int OrderNumber { get; set; }

        public Guid PluginId { get; set; }

        public string FilterExpression { get; set; }

        public List<ActionChangeItem> Actions { get; set; }
    }
}
