using System;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A variable as compared. Two items are equal when they are of the same type and all their
    /// members match.
    /// </summary>
    public class VariableItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public override bool Equals(object obj)
        {
            return obj is VariableItem other && other.GetType() == GetType() && Id == other.Id && Name == other.Name && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Id, Name, Value);
        }
    }
}
