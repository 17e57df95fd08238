/*
 * Serves configured ASP.NET pages from HTML files on disk and keeps those files current. After the
 * output cache step, each request is matched to a page entry. A fresh or stale file is written
 * straight to the response with Last-Modified and Expires headers. A missing or too-old file lets
 * the page run under a filter that captures its HTML and writes it to disk on a pool thread. A
 * stale hit also sends a background copy of the same request marked with the reserved parameter,
 * which regenerates the file; CacheUpdateLock is taken per file path before sending and released
 * when that request completes.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using Elsalin.Utils.Config;
using Elsalin.Utils.Config.UrlCache;

namespace Elsalin.Utils.Caching.UrlCache
{
    public class UrlCacheHttpModule : IHttpModule
    {
        /// <summary>
        /// Read-only view of the query parameter that marks a request as a background refresh;
        /// SendUpdateRequest appends it with the value true.
        /// </summary>
        public static string ReservedParamName
        {
            get 
            {
                return UrlCacheHelper.ReservedParamName;
            }
        }

        #region IHttpModule Members        
        /// <summary>
        /// CacheUpdateLock is static, so this clears its state for every module instance, not only
        /// this one.
        /// </summary>
        public void Dispose()
        {
            CacheUpdateLock.Clear();
        }

        public void Init(HttpApplication context)
        {
            // PostResolveRequestCache fires after the output cache module has looked up the
            // request, so pages served from the output cache never reach this handler.
            context.PostResolveRequestCache += new EventHandler(context_PostResolveRequestCache);
        }

        #endregion

        private void context_PostResolveRequestCache(object sender, EventArgs e)
        {
            // Null means caching is off, the page has no entry, or its entry is disabled; the
            // request then runs untouched.
            UrlCachePageConfig urlCacheCfgOfCurrentRequest = GetCfgOfCurrentRequest();
            if (urlCacheCfgOfCurrentRequest == null)
            {
                return;
            }

            // A request carrying the reserved parameter is a refresh sent by SendUpdateRequest. It
            // skips both CanBeCached and the file, and always regenerates the file through the
            // filter.
            if (UrlCacheHelper.IsInRequestParamNames(UrlCacheHelper.ReservedParamName, HttpContext.Current.Request.QueryString.AllKeys))
            {
                AttachCustomResponseFilter();
            }
            else
            {
                UrlCacheHelper urlCacheHelper = new UrlCacheHelper(HttpContext.Current.Request,urlCacheCfgOfCurrentRequest);
                if (!urlCacheHelper.CanBeCached())
                {
                    return;
                }

                //Write from cache
                WriteFromCache(urlCacheHelper);
            }
        }

        #region Write from cache

        /// <summary>
        /// Chooses between three cases by file age. Example with Duration 60 and MaxDuration 600
        /// for a file written at 10:00:00: at 10:00:30 it is served with Expires 10:01:00; at
        /// 10:05:00 it is still served but a refresh is sent; after 10:10:00 it counts as missing,
        /// and the page runs normally so the filter can rewrite it.
        /// </summary>
        private void WriteFromCache(UrlCacheHelper urlCacheHelper)
        {
            CachedValue cachedValue = GetHtmlFromFileSystem(urlCacheHelper);
            
            //maxDuration validation
            if(cachedValue!=null)
            {
                DateTime maxCacheExpiryTime = cachedValue.LastModifiedTime.AddSeconds(urlCacheHelper.CfgOfCurrentRequest.MaxDuration);
                if(DateTime.Now.CompareTo(maxCacheExpiryTime)>0)
                {
                    cachedValue = null;
                }
            }


            if (cachedValue == null)
            {
                // On a miss the headers are based on the current time, since the page about to run
                // produces fresh output.
                SetResponseCacheHeaders(System.DateTime.Now, urlCacheHelper.CfgOfCurrentRequest.Duration,urlCacheHelper);

                AttachCustomResponseFilter();
                return;
            }
            else
            {
                //check for expiry
                DateTime cacheExpiryTime = cachedValue.LastModifiedTime.AddSeconds(urlCacheHelper.CfgOfCurrentRequest.Duration);
                if (DateTime.Now.CompareTo(cacheExpiryTime) > 0)
                {
                    //Send update request in a separate thread
                    SendUpdateRequest(urlCacheHelper.CacheFilePath);
                }

                //SetResponseCacheHeaders
                SetResponseCacheHeaders(cachedValue.LastModifiedTime, urlCacheHelper.CfgOfCurrentRequest.Duration,urlCacheHelper);

                // Clear drops anything already buffered, and End stops the request here, so the
                // page handler never runs on a cache hit.
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Write(cachedValue.ResponseHtml);
                HttpContext.Current.Response.End();
            }
        }



        /// <summary>
        /// Marks the response publicly cacheable, with Last-Modified at the given time and Expires
        /// at that time plus duration seconds. With file dependency on, the server output cache
        /// entry is also tied to the cache file, so rewriting the file evicts it.
        /// </summary>
        private void SetResponseCacheHeaders(DateTime lastModifiedTime, int duration,UrlCacheHelper urlCacheHelper)
        {
            if(urlCacheHelper.CfgOfCurrentRequest.UsingFileDependency)
            {
                HttpContext.Current.Response.AddFileDependency(urlCacheHelper.CacheFilePath);
            }
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.Public);
            HttpContext.Current.Response.Cache.SetLastModified(lastModifiedTime);                
            HttpContext.Current.Response.Cache.SetExpires(lastModifiedTime.AddSeconds(duration));                
        }
        #endregion        

        #region Create or update cache
        /// <summary>
        /// Write response html to file system
        /// </summary>
        private void AttachCustomResponseFilter()
        {
            // Runs the page output through CustomResponseFilter; its raw-data event delivers the
            // HTML that becomes the cache file.
            CustomResponseFilter filter = new CustomResponseFilter(HttpContext.Current.Response.Filter);
            filter.OnRawDataRecordedEvent += new EventHandler<RawDataEventArgs>(filter_OnRawDataRecordedEvent);
            HttpContext.Current.Response.Filter = filter;
        }

        void filter_OnRawDataRecordedEvent(object sender, RawDataEventArgs e)
        {
            // Everything the worker needs is read here, inside the request, because pool threads
            // have no HttpContext.Current. The encoding is captured so the file is written in the
            // same encoding that GetHtmlFromFileSystem later reads it with.
            UrlCacheHelper urlCacheHelper = new UrlCacheHelper(HttpContext.Current.Request, GetCfgOfCurrentRequest(),e.ResponseHtml);
            urlCacheHelper.ResponseEncoding = HttpContext.Current.Response.ContentEncoding;
            // The path is made from the request, so it is made here; the helper keeps it.
            string cacheFilePath = urlCacheHelper.CacheFilePath;
            ThreadPool.QueueUserWorkItem(this.CreateOrUpdateCachedFile, urlCacheHelper);
        }

        /// <summary>
        /// Runs on a thread pool thread and creates the folder if needed. The page is written to a
        /// file of its own and then moved over any earlier file, so a reader sees the old or the new
        /// page whole; the new file's last write time restarts the age checks in WriteFromCache.
        /// When another writer or a reader holds the file, this write is dropped and a later miss
        /// writes it again.
        /// </summary>
        private void CreateOrUpdateCachedFile(object objParam)
        {
            UrlCacheHelper urlCacheHelper = (UrlCacheHelper)objParam;
            string cacheFilePath = urlCacheHelper.CacheFilePath;
            string cacheFileFolder = Path.GetDirectoryName(cacheFilePath);
            if (!Directory.Exists(cacheFileFolder))
            {
                Directory.CreateDirectory(cacheFileFolder);
            }
            string tempFilePath = cacheFilePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try
            {
                using (FileStream fs = new FileStream(tempFilePath, FileMode.Create))
                {
                    byte[] htmlByteArr = urlCacheHelper.ResponseEncoding.GetBytes(urlCacheHelper.ResponseHtml);
                    fs.Write(htmlByteArr, 0, htmlByteArr.Length);
                }
                if (File.Exists(cacheFilePath))
                {
                    File.Replace(tempFilePath, cacheFilePath, null);
                }
                else
                {
                    File.Move(tempFilePath, cacheFilePath);
                }
            }
            catch (IOException)
            {
                File.Delete(tempFilePath);
            }
        }

        #endregion

        #region Send update request

        private void SendUpdateRequest(string cacheFilePath)
        {
            // When CacheUpdateLock.Lock returns false nothing is sent. The path is the lock key
            // and also travels as UserState, so the completion handler unlocks the same key.
            if (!CacheUpdateLock.Lock(cacheFilePath))
            {
                return;
            }

            string updateRequestUrl = HttpContext.Current.Request.Url.AbsoluteUri;
            // Example: /news/list.aspx?id=7 becomes /news/list.aspx?id=7&<reserved>=true, and
            // /news/list.aspx becomes /news/list.aspx?<reserved>=true.
            if (updateRequestUrl.IndexOf("?") >= 0)
            {
                updateRequestUrl += "&" + UrlCacheHelper.ReservedParamName + "=true";
            }
            else
            {
                updateRequestUrl += "?" + UrlCacheHelper.ReservedParamName + "=true";
            }

            WebClient webClient = new WebClient();
            // The refresh goes back to this same application with the process identity's default
            // credentials and runs asynchronously, so the current response is not delayed.
            webClient.Credentials = CredentialCache.DefaultCredentials;
            webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(webclient_DownloadDataCompleted);
            webClient.DownloadDataAsync(new Uri(updateRequestUrl), cacheFilePath);
        }

        /// <summary>
        /// DownloadDataCompleted fires on success, error or cancel alike, so the lock is released
        /// in every case.
        /// </summary>
        static void webclient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            CacheUpdateLock.Unlock((string)e.UserState);
        }

        #endregion

        #region utility functions
        /// <summary>
        /// Returns the whole file as text with its last write time, or null when the file does not
        /// exist; that time drives every expiry check and header.
        /// </summary>
        private CachedValue GetHtmlFromFileSystem(UrlCacheHelper urlCacheHelper)
        {
            string cacheFilePath = urlCacheHelper.CacheFilePath;
            if (File.Exists(cacheFilePath))
            {
                FileInfo fileInfo = new FileInfo(cacheFilePath);
                // Shared so that a writer can still move a new page over the file.
                using (StreamReader reader = new StreamReader(new FileStream(cacheFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete), HttpContext.Current.Response.ContentEncoding))
                {
                    return new CachedValue(reader.ReadToEnd(),fileInfo.LastWriteTime);
                }
            }
            return null;
        }


        /// <summary>
        /// Finds the page entry for this request. It returns null when the section is disabled,
        /// when no PageUrl is a case-insensitive suffix of the execution path, or when the first
        /// matching entry is disabled. Example: /shop/Default.aspx matches an entry for
        /// default.aspx, and only the first match in config order counts.
        /// </summary>
        private UrlCachePageConfig GetCfgOfCurrentRequest()
        {
            UrlCacheConfig urlCacheConfigSection = CommonPlatformConfiguration.GetUrlCacheConfig();
            if (!urlCacheConfigSection.Enabled)
            {
                return null;
            }

            
            string currentExecutionFilePath = HttpContext.Current.Request.CurrentExecutionFilePath;
            UrlCachePageConfig urlCachePageCfg =null;
            foreach(UrlCachePageConfig cfg in urlCacheConfigSection.UrlCachePages)
            {
                if(currentExecutionFilePath.EndsWith(cfg.PageUrl,StringComparison.InvariantCultureIgnoreCase))
                {
                    urlCachePageCfg = cfg;
                    break;
                }
            }
            
            if (urlCachePageCfg != null && !urlCachePageCfg.Enabled)
            {
                return null;
            }

            return urlCachePageCfg;
            
        }

        #endregion

    }
}
