using System;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A package setting as compared; it has the members and filters of an override, and no
    /// parent is set.
    /// </summary>
    public class PackageVariableItem : VariableOverrideItem
    {
        public string FriendlyName { get; set; }

        public string Description { get; set; }

        public bool IsGlobal { get; set; }

        public override bool Equals(object obj)
        {
            return base.Equals(obj) && obj is PackageVariableItem other && FriendlyName == other.FriendlyName && Description == other.Description && IsGlobal == other.IsGlobal;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), FriendlyName, Description, IsGlobal);
        }
    }
}
