/*
 * Gives every caller the one process-wide HttpRuntime.Cache; the static constructor runs once and
 * keeps an HttpRuntime instance if no cache exists yet.
 */
using System.Web;
using System.Web.Caching;

namespace Elsalin.Utils.Caching
{
	public class SingletonCache
	{
		static private HttpRuntime _httpRuntime = null;

		static SingletonCache()
		{
			_httpRuntime = null;

			if (HttpRuntime.Cache == null)
			{
				// If the cache does not exist, create a static instance of the HttpRuntime object.
				_httpRuntime = new HttpRuntime();
			}
		}
		static public Cache Cache
		{
			get 
			{ 
				return HttpRuntime.Cache;
			}
		}
	}
}
