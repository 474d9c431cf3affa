namespace AutomationMachine.Data
{
    /// <summary>
    /// A package in a collection, at its place in order.
    /// </summary>
    public class CollectionPackage
    {
        public Package Package { get; set; }

        public int OrderNumber { get; set; }
    }
}
