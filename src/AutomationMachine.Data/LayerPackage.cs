namespace AutomationMachine.Data
{
    /// <summary>
    /// A package in a layer, at its place in order.
    /// </summary>
    public class LayerPackage
    {
        public Package Package { get; set; }

        public int OrderNumber { get; set; }
    }
}
