using System.Collections.Generic;

namespace AM.Data.Manager.Changes.Models
{
    /// <summary>
    /// A named group of changes, such as "Package settings" or "&lt;plugin name&gt; actions".
    /// </summary>
    public class MainItemGroupModel
    {
        public string Name { get; set; }

        public List<ItemGroupModel> ItemGroups { get; set; }
    }
}
