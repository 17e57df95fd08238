/*
 * Stores objects in the ASP.NET application cache, optionally bound to a SQL Server table through
 * SqlCacheDependency so the entry is dropped when that table changes. GetSqlCacheDependency first
 * enables change notifications on the database and table when they are not yet enabled, then
 * builds the dependency.
 */
using System.Web;
using System.Web.Caching;
using Elsalin.Utils.Data;

namespace Elsalin.Utils.Caching.SqlCache
{
    public class SqlCacheHelper
    {
        /// <summary>
        /// 通过key获取缓存对象
        /// </summary>
        /// <param name="key">缓存的键</param>
        /// <returns></returns>
        public static object GetCacheByKey(string key)
        {
            // Cache.Get returns null for a missing or evicted key, so callers must treat null as a
            // miss.
            return System.Web.HttpContext.Current.Cache.Get(key);
        }
        /// <summary>
        /// 创建普通缓存对象
        /// </summary>
        /// <param name="key">要缓存数据的对象的唯一标示</param>
        /// <param name="obj">需要缓存的对象</param>
        /// <returns></returns>
        public static void SetCache(string key, object obj)
        {
            // Insert replaces any entry already stored under the same key.
            HttpContext.Current.Cache.Insert(key, obj);
        }
        /// <summary>
        /// 创建SQl缓存依赖
        /// </summary>
        ///<param name="key">缓存键</param>
        /// <param name="obj">需要缓存的数据</param>
        /// <param name="scd">SQL缓存依赖</param>
        /// <returns></returns>
        public static void SetCache(string key, object obj, SqlCacheDependency scd)
        {
            HttpContext.Current.Cache.Insert(key, obj, scd);
        }

        /// <summary>
        /// 获取SQl缓存依赖
        /// </summary>
        /// <param name="tableName">需要关联的数据库表名</param>
        /// <returns></returns>
        public static SqlCacheDependency GetSqlCacheDependency(string tableName)
        {
            return GetSqlCacheDependency(DataConfig.ConnectionStringName,DataConfig.ConnectionString,tableName);
        }

        /// <summary>
        /// The name must match a database entry configured for SQL cache dependency, while the
        /// connection string is what SqlCacheDependencyAdmin uses to enable notifications. If the
        /// second attempt still fails, its exception reaches the caller.
        /// </summary>
        public static SqlCacheDependency GetSqlCacheDependency(string ConnectionStringName,string ConnectionString,string tableName)
        {
            SqlCacheDependency scd = null;
            try
            {
                scd = new SqlCacheDependency(ConnectionStringName, tableName);
            }
            catch (DatabaseNotEnabledForNotificationException)
            {
                SqlCacheDependencyAdmin.EnableNotifications(ConnectionString);
                SqlCacheDependencyAdmin.EnableTableForNotifications(ConnectionString, tableName);
            }
            catch (TableNotEnabledForNotificationException)
            {
                SqlCacheDependencyAdmin.EnableTableForNotifications(ConnectionString, tableName);
            }
            // Reached with scd null only after a catch has enabled notifications, so construction
            // is tried once more.
            if (scd == null)
            {
                scd = new SqlCacheDependency(ConnectionStringName, tableName);
            }
            return scd;
        }
    }
}
