/*
 * Holds one sitemap entry. All fields are strings that SiteMap writes into the XML as given,
 * escaping only loc. A new instance starts with a placeholder loc, lastmod set to the local date
 * at construction, changefreq "always" and priority "0.5".
 */
using System;

namespace Elsalin.Utils.SiteMap
{
    [Serializable]
    public class SiteMapDataModel
    {
        /// <summary>
        /// 网站地图URL
        /// </summary>
        private string _loc = "http://www.sitehost.example/ad/ad.html";
        public string loc
        {
            get
            {
                return _loc;
            }
            set
            {
                _loc = value;
            }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        private string _lastmod = System.DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// The default uses a four-digit year, a two-digit month and a two-digit day joined by
        /// hyphens, the date form that sitemap lastmod accepts.
        /// </summary>
        public string lastmod
        {
            get
            {
                return _lastmod;
            }
            set
            {
                _lastmod = value;
            }
        }

        /// <summary>
        /// 修改频率 
        /// always（经常）
        ///hourly（每小时）
        ///daily（每天）
        ///weekly（每周）
        ///monthly（每月）
        ///yearly（每年）
        ///never（从不）
        /// </summary>
        private string _changefreq = "always";
        public string  changefreq
        {
            get
            {
                return _changefreq;
            }
            set
            {
                _changefreq = value;
            }
        }


        private string _priority = "0.5";
        /// <summary>
        /// Kept as text, so no range or number check happens; whatever is set appears verbatim in
        /// the priority element.
        /// </summary>
        public string priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }

    }

    
}
