namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// How an item or an entry differs between the source and the destination environment.
    /// </summary>
    public enum ChangeType
    {
        None,
        New,
        Added,
        Modified,
        Deleted
    }
}
