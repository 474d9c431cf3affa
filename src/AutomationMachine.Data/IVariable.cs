using System.Collections.Generic;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A variable whose value can be set apart by filters.
    /// </summary>
    public interface IVariable
    {
        List<VariableFilter> VariableFilters { get; }
    }
}
