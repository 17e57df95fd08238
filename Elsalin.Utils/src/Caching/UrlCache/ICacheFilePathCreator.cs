/*
 * Contract that builds a cache file path from location, request and query parameter names.
 */
using System.Web;

namespace Elsalin.Utils.Caching.UrlCache
{
    public interface ICacheFilePathCreator
    {
        string CreateCacheFilePath(string cacheFileLocation, HttpRequest httpRequest, string[] queryParamNames);
    }
}
