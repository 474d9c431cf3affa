namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// The kind of entry that an <see cref="ItemGroupModel"/> describes.
    /// </summary>
    public enum ItemGroupType
    {
        ActionSet,
        Action,
        Variable,
        VariableOverride
    }
}
