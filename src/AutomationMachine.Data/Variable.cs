using System;
using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A setting. ParentId is the id of the package or plugin that owns it.
    /// </summary>
    public class Variable : IVariable
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public string Name { get; set; }

        public string FriendlyName { get; set; }

        public string Description { get; set; }

        public object Value { get; set; }

        public List<VariableFilter> VariableFilters { get; set; } = new List<VariableFilter>();
    }
}
