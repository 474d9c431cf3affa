using System;
using System.Collections.Generic;
using System.Linq;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// An action as compared. Two actions are equal when all their members match, their variables
    /// in the same order.
    /// </summary>
    public class ActionChangeItem
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public bool Enabled { get; set; }

        public string Name { get; set; }

        public int OrderNumber { get; set; }

        public string Description { get; set; }

        public List<VariableItem> Variables { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ActionChangeItem other && Id == other.Id && ParentId == other.ParentId && Enabled == other.Enabled && Name == other.Name
                   && OrderNumber == other.OrderNumber && Description == other.Description && Variables.SequenceEqual(other.Variables);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Id, ParentId, Enabled, Name, OrderNumber, Description);
        }
    }
}
