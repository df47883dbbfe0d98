using System;
using System.Configuration;
using System.Reflection;

namespace SelteFen.Tests.Start
{
    /// <summary>
    /// Under Mono, the first use of System.Web (HttpUtility in the shop imports) swaps the process's
    /// configuration system for its web one, which does not read the test's App.config, so the
    /// connection string "DbDal" vanishes from ConfigurationManager. The tests that switch the
    /// connection string (as DbHelpers does) put Mono's client configuration system back first.
    /// </summary>
    internal static class ClientConfiguration
    {
        public static void Ensure()
        {
            if (ConfigurationManager.ConnectionStrings["DbDal"] != null)
                return;
            var vClient = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem", true);
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new[] { Activator.CreateInstance(vClient, true) });
        }
    }
}
