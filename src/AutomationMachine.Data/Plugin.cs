using System;

namespace AutomationMachine.Data
{
    /// <summary>
    /// A plugin, which owns settings and action sets.
    /// </summary>
    public class Plugin
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
