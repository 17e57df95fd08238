/*
 * Decides, for one request and its page config, whether the response may be cached and which file
 * holds it. The query names that shape the file name come from VaryByParams: either a list split
 * on ',' or ';', or "*" for every query name except ReservedParamName. The creator class named in
 * config builds the path on the first read of CacheFilePath, under the page's storage folder or
 * the global one. ResponseHtml and ResponseEncoding simply hold the captured page text and its
 * encoding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Elsalin.Utils.Config;
using Elsalin.Utils.Config.UrlCache;
using System.Web;

namespace Elsalin.Utils.Caching.UrlCache
{
    /// <summary>
    /// 1. 判断当前请求是否可以进行缓存
    /// 2. 生成在本地硬盘中保存该页面的文件路径
    /// </summary>
    public class UrlCacheHelper
    {
        /// <summary>
        /// Never used in file names under "*"; compared ignoring case.
        /// </summary>
        public static readonly string ReservedParamName = "ParamNameUsedForCacheUpdate_DKSF:LSJasdfw";

        private HttpRequest m_Request;
        private UrlCachePageConfig m_CfgOfCurrentRequest;

        /// <summary>
        /// Parsed once in the constructor with empty entries dropped, so "id,,page;" gives
        /// {"id","page"}.
        /// </summary>
        private string[] m_varyByParamNames = null;

        public UrlCachePageConfig CfgOfCurrentRequest
        {
            get { return m_CfgOfCurrentRequest; }
        }

        private string m_ResponseHtml = null;

        public string ResponseHtml
        {
            get { return m_ResponseHtml; }
            set { m_ResponseHtml = value; }
        }

        private Encoding m_ResponseEncoding = null;

        public Encoding ResponseEncoding
        {
            get { return m_ResponseEncoding; }
            set { m_ResponseEncoding = value; }
        }

        private string m_CacheFilePath = null;
        public string CacheFilePath
        {
            get
            {
                // Computed on first read and then kept; an empty result is computed again on the
                // next read.
                if (string.IsNullOrEmpty(m_CacheFilePath))
                {
                    m_CacheFilePath = CreateCacheFilePath();
                }
                return m_CacheFilePath;
            }
        }

        public UrlCacheHelper(HttpRequest request, UrlCachePageConfig cfgOfCurrentRequest)
            : this(request, cfgOfCurrentRequest, null)
        {

        }

        public UrlCacheHelper(HttpRequest request, UrlCachePageConfig cfgOfCurrentRequest, string responseHtml)
        {
            m_CfgOfCurrentRequest = cfgOfCurrentRequest;
            m_Request = request;
            m_varyByParamNames = cfgOfCurrentRequest.VaryByParams.Split(new string[] { ",", ";" }, StringSplitOptions.RemoveEmptyEntries);
            m_ResponseHtml = responseHtml;
        }

        private string CreateCacheFilePath()
        {
            //首先看使用的哪些请求参数加入文件名的形成过程
            //如果配置的是VaryByParams="*"，则除了Url中保存了供更新Cache使用的参数外，其他的参数都要加入形成文件名                        
            string[] paramNames = null;
            // An empty VaryByParams leaves paramNames null, so the file name carries no query
            // part.
            if (!string.IsNullOrEmpty(m_CfgOfCurrentRequest.VaryByParams))
            {
                if (m_CfgOfCurrentRequest.VaryByParams.Equals("*"))
                {
                    // AllKeys lists every distinct query name; a value given without a name shows
                    // up as a null key, which is kept.
                    paramNames = RemoveReservedParamName(m_Request.QueryString.AllKeys);
                }
                else
                {
                    paramNames = m_varyByParamNames;
                }
            }

            // The creator comes from CacheFilePathCreatorManager, which builds it once per
            // configured type name.
            return CacheFilePathCreatorManager.GetCacheFilePathCreator(m_CfgOfCurrentRequest.CacheFilePathCreatorImpl).CreateCacheFilePath(GetCacheFileLocation(), m_Request, paramNames);
        }

        private string[] RemoveReservedParamName(string[] queryParamNames)
        {
            List<string> paramList = new List<string>();
            foreach (string paramName in queryParamNames)
            {
                if (paramName != null && paramName.Equals(ReservedParamName, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                paramList.Add(paramName);
            }
            // Returns null instead of an empty array, e.g. when the only query name is the
            // reserved one, so the creator adds no query part.
            if (paramList.Count == 0)
            {
                return null;
            }
            else
            {
                return paramList.ToArray();
            }

        }

        private string GetCacheFileLocation()
        {
            // A page-level HtmlStoragePath takes precedence over the global UrlCache folder.
            if (string.IsNullOrEmpty(m_CfgOfCurrentRequest.HtmlStoragePath))
            {
                return CommonPlatformConfiguration.GetUrlCacheConfig().HtmlStoragePath;
            }
            else
            {
                return m_CfgOfCurrentRequest.HtmlStoragePath;
            }
        }

        /// <summary>
        /// 判断当前请求是否可以缓存
        /// </summary>
        /// <returns></returns>
        public bool CanBeCached()
        {
            //如果配置了忽略其他参数，则配置的缓存参数不管
            if (m_CfgOfCurrentRequest.IgnoreOtherParams)
            {
                // Allows caching whatever the query holds; with a listed VaryByParams, other names
                // simply do not affect the file name.
                return true;
            }

            //如果配置了允许所有的参数做为缓存的key，则不管传过来的是什么参数，都考虑作为key
            if (!string.IsNullOrEmpty(m_CfgOfCurrentRequest.VaryByParams) && m_CfgOfCurrentRequest.VaryByParams.Equals("*"))
            {
                return true;
            }

            //判断请求的参数名称是否是配置的参数名称的子集                                    
            string[]  requestParamNames = m_Request.QueryString.AllKeys;
            // Every query name must appear in VaryByParams, ignoring case. For example,
            // VaryByParams "id,page" with ?id=1&sort=x returns false because of sort. A nameless
            // value gives a null key that never matches, and an empty query returns true.
            foreach (string requestParamName in requestParamNames)
            {
                if (!IsInRequestParamNames(requestParamName, m_varyByParamNames))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsInRequestParamNames(string aRequestParamName, string[] requestParamNames)
        {
            foreach (string anArrayItem in requestParamNames)
            {
                // Null on either side never matches.
                if (anArrayItem != null && aRequestParamName != null && aRequestParamName.Equals(anArrayItem, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public static string CreateRequestParamKey(HttpRequest httpRequest, string[] queryParamNames)
        {
            if (queryParamNames == null || queryParamNames.Length == 0)
            {
                return "";
            }
            else
            {
                // Sorting makes the key independent of the order of names in config or URL. The
                // caller's array is sorted in place, so m_varyByParamNames stays sorted
                // afterwards.
                Array.Sort(queryParamNames);

                StringBuilder builder = new StringBuilder("");

                foreach (string arrayItem in queryParamNames)
                {
                    // Names and values are URL-encoded, so a '=' or '_' inside them, or a
                    // character the file name replaces, cannot make two queries share one key.
                    builder.Append(HttpUtility.UrlEncode(arrayItem));
                    builder.Append("=");
                    // A name missing from the query yields null, which appends nothing, giving
                    // e.g. "id=".
                    builder.Append(HttpUtility.UrlEncode(httpRequest.QueryString[arrayItem]));
                    builder.Append("_");
                }

                if (builder.Length > 0)
                {
                    // Drops the trailing '_': names {"page","id"} with ?id=7&page=2 give
                    // "id=7_page=2".
                    builder.Remove(builder.Length - 1, 1);
                }

                return builder.ToString();
            }

        }
    }
}
