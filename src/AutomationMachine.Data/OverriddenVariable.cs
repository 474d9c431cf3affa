namespace AutomationMachine.Data
{
    /// <summary>
    /// A package's or collection's override of a plugin setting; ParentId is the plugin's id.
    /// </summary>
    public class OverriddenVariable : Variable
    {
    }
}
