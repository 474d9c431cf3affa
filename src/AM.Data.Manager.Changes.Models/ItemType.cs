namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// The kinds of item that can be compared between two environments.
    /// </summary>
    public enum ItemType
    {
        Package,
        Layer,
        Collection,
        Plugin
    }
}
