using AutomationMachine.Data.Types;

namespace AutomationMachine.Data
{
    /// <summary>
    /// An object that carries a version number.
    /// </summary>
    public interface IAMVersionObject : IAMObject
    {
        int Version { get; }
    }
}
