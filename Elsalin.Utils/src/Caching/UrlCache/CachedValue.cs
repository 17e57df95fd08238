/*
 * Holds a cached page's HTML and the time its file was last written. The constructor's createdTime
 * becomes LastModifiedTime, from which the URL cache module measures Duration and MaxDuration.
 */
using System;

namespace Elsalin.Utils.Caching.UrlCache
{
    public class CachedValue
    {
        private string m_ResponseHtml = null;
        private DateTime m_LastModifiedTime = DateTime.MinValue;

        public string ResponseHtml
        {
            get { return m_ResponseHtml; }
            set { m_ResponseHtml = value; }
        }

        public DateTime LastModifiedTime
        {
            get { return m_LastModifiedTime; }
            set { m_LastModifiedTime = value; }
        }



        public CachedValue(string responseHtml, DateTime createdTime)
        {
            m_ResponseHtml = responseHtml;
            m_LastModifiedTime = createdTime;
        }

    }
}
