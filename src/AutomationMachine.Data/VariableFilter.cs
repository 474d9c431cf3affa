using System;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A filter of a variable: the value that applies where the expression holds, by priority.
    /// </summary>
    public class VariableFilter
    {
        public Guid Id { get; set; }

        public string FilterExpression { get; set; }

        public object Value { get; set; }

        public int Priority { get; set; }
    }
}
