/*
 * Resolves a path creator from an assembly-qualified type name found in config. Each type is built
 * once through its parameterless constructor and then kept in a static dictionary, which returns
 * the same instance for all later requests; every read and add of the dictionary is under its lock.
 */
using System;
using System.Collections.Generic;

namespace Elsalin.Utils.Caching.UrlCache
{
    public class CacheFilePathCreatorManager
    {
        private static Dictionary<string, ICacheFilePathCreator> m_Dictionary = new Dictionary<string, ICacheFilePathCreator>();

        public static ICacheFilePathCreator GetCacheFilePathCreator(string typeName)
        {
            lock (m_Dictionary)
            {
                // Checked inside the lock so that two threads missing together add only one
                // instance, and no read runs while another thread adds.
                if (!m_Dictionary.ContainsKey(typeName))
                {
                    m_Dictionary.Add(typeName, CreateCacheFileCreator(typeName));
                }
                return m_Dictionary[typeName];
            }
        }

        private static ICacheFilePathCreator CreateCacheFileCreator(string typeName)
        {
            try
            {
                if (string.IsNullOrEmpty(typeName))
                {
                    // An empty name from config selects the default creator.
                    typeName = "Elsalin.Utils.Caching.UrlCache.DefaultCacheFilePathCreator, Elsalin.Utils";
                }

                // A type that fails to load, lacks a parameterless constructor or does not
                // implement the interface ends up in the catch, which wraps the cause.
                return (ICacheFilePathCreator)Type.GetType(typeName, true).GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("配置文件中UrlCache——>UrlCachePages中的元素的CacheFilePathCreatorImple配置的接口实现类不正确。", ex);
            }
        }
    }
}
