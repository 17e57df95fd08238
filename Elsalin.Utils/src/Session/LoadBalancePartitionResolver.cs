/*
 * Spreads ASP.NET sessions over several state servers named in the platform's session
 * configuration. Initialize splits the semicolon-separated LoadServers value, trims each entry and
 * rejects any that is not "tcpip=" followed by an IPv4 address and port. ResolvePartition then
 * hashes the session key to pick one entry. Initialize must run first, because the server array
 * stays null until it does.
 */
using System;
using System.Text.RegularExpressions;

namespace Elsalin.Utils.Session
{
    /// <summary>
    /// 负载均衡Seesion分区基类
    /// </summary>
    public class LoadBalancePartitionResolver : System.Web.IPartitionResolver
    {
        private string[] m_StateServers = null;

        public void Initialize()
        {
            string loadServers = Elsalin.Utils.Config.CommonPlatformConfiguration.GetSessionConfig().LoadServers;

            if (string.IsNullOrEmpty(loadServers))
            {
                throw new System.ApplicationException("公用平台配置中SessionConfig的LoadServers属性不能为空！");
            }

            m_StateServers = Regex.Split(loadServers, ";");

            for (int i = 0; i < m_StateServers.Length; i++)
            {
                m_StateServers[i] = m_StateServers[i].Trim();

                // Each octet must be 0–255 and the port 2 to 6 digits, so an empty entry left by a
                // trailing ";" also fails this check and throws.
                if (!System.Text.RegularExpressions.Regex.IsMatch(m_StateServers[i],
                    @"^tcpip=(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5]):\d{2,6}$"))
                    throw new System.ApplicationException(m_StateServers[i] + " 不是有效的Session State Server 地址，请修改配置");
            }
        }

        public string ResolvePartition(object key)
        {
            string myKey = key as string;

            // long, so that Math.Abs of int.MinValue does not overflow
            int iHash = (int)(Math.Abs((long)myKey.GetHashCode()) % m_StateServers.Length);

            // Worked case: a hash of -7 with three servers gives 7 % 3 = 1, the second entry; a
            // given key keeps mapping to the same server while its hash and the server list stay
            // the same.
            return m_StateServers[iHash];
        }
    }
}
