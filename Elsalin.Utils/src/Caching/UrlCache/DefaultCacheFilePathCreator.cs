/*
 * Names the cache file from the executing page's file name without extension, the selected query
 * values (URL-encoded) and ".html", replacing characters that are not allowed in file names with
 * '_'. Example: "/shop/item.aspx?id=5&c=a/b" with names {"id","c"} gives "item_c=a%2fb_id=5.html"
 * under cacheFileLocation.
 */
using System;
using System.Text;
using System.Web;
using System.IO;

namespace Elsalin.Utils.Caching.UrlCache
{
    public class DefaultCacheFilePathCreator : ICacheFilePathCreator
    {
        #region ICacheFilePathCreator 成员

        public string CreateCacheFilePath(string cacheFileLocation, HttpRequest httpRequest, string[] queryParamNames)
        {
            string[] executePathArray = httpRequest.CurrentExecutionFilePath.Split(new char[] { '/' });
            // Keeps the text before the first dot, so "list.en.aspx" yields "list".
            string itemName = executePathArray[executePathArray.Length - 1].Split(new char[] { '.' })[0];

            StringBuilder cacheItemName = new StringBuilder(itemName);
            string paramKey = UrlCacheHelper.CreateRequestParamKey(httpRequest, queryParamNames);
            // With no selected names the file is just "item.html".
            if (!string.IsNullOrEmpty(paramKey))
            {
                cacheItemName.Append("_");
                cacheItemName.Append(paramKey);
            }
            cacheItemName.Append(".html");
            return Path.Combine(cacheFileLocation, ToFileName(cacheItemName.ToString()));
        }

        private static string ToFileName(string name)
        {
            StringBuilder fileName = new StringBuilder(name);
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                fileName.Replace(invalidChar, '_');
            }
            return fileName.ToString();
        }

        #endregion
    }
}
