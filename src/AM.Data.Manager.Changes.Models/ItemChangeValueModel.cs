using System;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// One changed value. Each side holds a string, or a sequence of strings when IsList is set.
    /// </summary>
    public class ItemChangeValueModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public object SourceValue { get; set; }

        public object DestinationValue { get; set; }

        public bool IsList { get; set; }

        public bool isOrdered { get; set; }
    }
}
