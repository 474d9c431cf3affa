using System;

namespace AutomationMachine.Data.Types
{
    /// <summary>
    /// An object of the deployment configuration, known by its id.
    /// </summary>
    public interface IAMObject
    {
        Guid Id { get; }
    }
}
