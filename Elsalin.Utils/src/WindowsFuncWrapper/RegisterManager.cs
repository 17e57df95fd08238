/*
 * Reads and writes one value under a registry sub key of a chosen root.
 */
using Microsoft.Win32;

namespace Elsalin.Utils.WindowsFuncWrapper
{
    /// <summary>
    /// The root and sub key are fixed when the object is built, and the value name is set through
    /// RegeditKey. Every method opens the key anew and disposes it before returning.
    /// </summary>
    public class RegisterManager
    {
        /// <summary>
        /// 注册表根键
        /// </summary>
        public enum RegDomain
        {
            ClassesRoot,
            CurrentUser,
            LocalMachine,
            Users,
            CurrentConfig
        }

        private string subKey;
        private RegDomain domain;
        private string regeditKey;

        /// <summary>
        /// RegeditKey is not set here and stays null until it is assigned; with a null name,
        /// GetValue and SetValue act on the key's default (unnamed) value.
        /// </summary>
        public RegisterManager(string subKey, RegDomain domain)
        {
            this.subKey = subKey;
            this.domain = domain;
        }

        /// <summary>
        /// 要读写的值的名称
        /// </summary>
        public string RegeditKey
        {
            get { return regeditKey; }
            set { regeditKey = value; }
        }

        /// <summary>
        /// OpenSubKey opens read-only and gives null when the path is missing, so no exception is
        /// thrown for an absent key.
        /// </summary>
        public bool IsSubKeyExist()
        {
            using (RegistryKey key = OpenSubKey())
            {
                return key != null;
            }
        }

        public bool IsRegeditKeyExist()
        {
            using (RegistryKey key = OpenSubKey())
            {
                // GetValue gives null for a missing value name, so both a missing key and a
                // missing value count as absent.
                return key != null && key.GetValue(regeditKey) != null;
            }
        }

        /// <summary>
        /// null when the sub key or the value is missing.
        /// </summary>
        public object ReadRegeditKey()
        {
            using (RegistryKey key = OpenSubKey())
            {
                return key == null ? null : key.GetValue(regeditKey);
            }
        }

        /// <summary>
        /// Creates the sub key when it is missing.
        /// </summary>
        public void WriteRegeditKey(object value)
        {
            // CreateSubKey opens for writing and creates any missing levels of the path. SetValue
            // picks the registry type from the .NET type: int becomes DWORD, string becomes a
            // string, and byte[] becomes binary.
            using (RegistryKey key = GetRoot().CreateSubKey(subKey))
            {
                key.SetValue(regeditKey, value);
            }
        }

        private RegistryKey OpenSubKey()
        {
            return GetRoot().OpenSubKey(subKey);
        }

        private RegistryKey GetRoot()
        {
            switch (domain)
            {
                case RegDomain.ClassesRoot:
                    return Registry.ClassesRoot;
                case RegDomain.CurrentUser:
                    return Registry.CurrentUser;
                case RegDomain.Users:
                    return Registry.Users;
                case RegDomain.CurrentConfig:
                    return Registry.CurrentConfig;
                // Covers LocalMachine and also any number outside the enum, such as (RegDomain)9.
                default:
                    return Registry.LocalMachine;
            }
        }
    }
}
