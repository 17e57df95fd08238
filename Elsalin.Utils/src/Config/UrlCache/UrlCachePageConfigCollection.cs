/*
 * The UrlCachePages element: one add element a page, keyed by PageUrl.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.UrlCache
{
    public class UrlCachePageConfigCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new UrlCachePageConfig();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((UrlCachePageConfig)element).PageUrl;
        }
    }
}
