/*
 * CacheUpdateLock keeps a process-wide set of string keys, so only one caller at a time holds a
 * given key; RawDataEventArgs carries captured response HTML to an event handler.
 */
using System;
using System.Web;
using Elsalin.Utils.Config.UrlCache;
using System.Collections;

namespace Elsalin.Utils.Caching.UrlCache
{
    /// <summary>
    /// 缓存更新锁
    /// </summary>
    public class CacheUpdateLock
    {
        private static Hashtable m_HashtableLocks = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 这个Key只有需要更新Cache时才创建
        /// </summary>
        /// <param name="key"></param>
        public static bool Lock(string key)
        {
            // Locking SyncRoot makes the check and the add one step. Exactly one concurrent caller
            // gets true, and the others get false at once, without waiting, until Unlock removes
            // the key.
            lock (m_HashtableLocks.SyncRoot)
            {
                if (m_HashtableLocks.ContainsKey(key))
                {
                    return false;
                }
                m_HashtableLocks.Add(key, true);
                return true;
            }
        }

        /// <summary>
        /// 解将，这个方法的调用时更新Cache文件完成后调用该方法解除对Key的控制
        /// </summary>
        /// <param name="key"></param>
        public static void Unlock(string key)
        {
            // Removing a key that is not held does nothing.
            m_HashtableLocks.Remove(key);
        }

        /// <summary>
        /// 清除所有缓存锁
        /// </summary>
        public static void Clear()
        {
            m_HashtableLocks.Clear();
        }
    }


    public class RawDataEventArgs : EventArgs
    {
        private string m_ResponseHtml;

        public RawDataEventArgs(string responseHtml)
        {
            m_ResponseHtml = responseHtml;
        }
        public string ResponseHtml
        {
            get { return m_ResponseHtml; }
            set { m_ResponseHtml = value; }
        }
    }
}
