/*
 * Callback that takes a string key and returns nothing.
 */
namespace Elsalin.Utils.FileSystem.FileWatcher
{
    public delegate void Completed(string key);
}
