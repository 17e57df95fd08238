/*
 * Contract for objects that report a cache version as an unsigned 64-bit number.
 */
namespace Elsalin.Utils.Caching
{
    /// <summary>
    /// 版本类
    /// </summary>
    public interface ICacheVersion
    {
        ulong GetCacheVersion();
    }
}
