namespace AutomationMachine.Data.Domain.Persistence
{
    /// <summary>
    /// Holds one environment in memory and hands it out.
    /// </summary>
    public class Repository
    {
        private readonly Environment _environment;

        public Repository(Environment environment)
        {
            _environment = environment;
        }

        public Environment GetEnvironment()
        {
            return _environment;
        }
    }
}
