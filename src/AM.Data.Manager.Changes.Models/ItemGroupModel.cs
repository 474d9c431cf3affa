using System;
using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// One changed entry of a group, with its changed values and its changed children.
    /// </summary>
    public class ItemGroupModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ItemGroupType ItemGroupType { get; set; }

        public ChangeType ChangeType { get; set; }

        public List<ItemChangeValueModel> Values { get; set; } = new List<ItemChangeValueModel>();

        public List<ItemGroupModel> Children { get; set; } = new List<ItemGroupModel>();
    }
}
