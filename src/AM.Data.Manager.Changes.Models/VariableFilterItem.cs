using System;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A variable filter as compared: its expression and the value it gives.
    /// </summary>
    public class VariableFilterItem
    {
        public Guid Id { get; set; }

        public string FilterExpression { get; set; }

        public string Value { get; set; }

        public int Priority { get; set; }
    }
}
