using System;

namespace AutomationMachine.Data
{
    /// <summary>
    /// An event map entry; its name is a collection's type.
    /// </summary>
    public class EventMap
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
