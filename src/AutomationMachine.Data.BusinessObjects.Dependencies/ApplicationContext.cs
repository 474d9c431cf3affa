using System;
using System.Collections.Generic;

namespace AutomationMachine.Data.BusinessObjects.Dependencies
{
    /// <summary>
    /// The process-wide registry of contexts, such as the data managers, kept by type.
    /// </summary>
    public class ApplicationContext
    {
        private readonly Dictionary<Type, object> _contexts = new Dictionary<Type, object>();

        public static ApplicationContext Current { get; } = new ApplicationContext();

        /// <summary>
        /// Registers the context of type T, in place of any registered before.
        /// </summary>
        public void RegisterContext<T>(T context)
        {
            _contexts[typeof(T)] = context;
        }

        public T GetContext<T>()
        {
            return (T)_contexts[typeof(T)];
        }
    }
}
