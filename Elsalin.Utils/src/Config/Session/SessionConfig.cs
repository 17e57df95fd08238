/*
 * CommonPlatform/SessionConfig: the state servers that LoadBalancePartitionResolver spreads
 * sessions over, as "tcpip=a.b.c.d:port" entries separated by ';'.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.Session
{
    public class SessionConfig : ConfigurationSection
    {
        [ConfigurationProperty("LoadServers", DefaultValue = "")]
        public string LoadServers
        {
            get { return (string)this["LoadServers"]; }
        }
    }
}
