namespace AutomationMachine.Data
{
    /// <summary>
    /// A layer in a collection, at its place in processing order.
    /// </summary>
    public class CollectionLayer
    {
        public Layer Layer { get; set; }

        public int ProcessOrderNumber { get; set; }
    }
}
