/*
 * The SpecialPages element: one add element a page, keyed by PageUrl, read in config order.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.SQLSecurity
{
    public class SpecialPageCollection : ConfigurationElementCollection
    {
        public SpecialPage this[int index]
        {
            get { return (SpecialPage)BaseGet(index); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SpecialPage();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SpecialPage)element).PageUrl;
        }
    }
}
