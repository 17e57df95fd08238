/*
 * String checks shared by the cache wrapper and the single sign-on processor.
 */
namespace Elsalin.Utils
{
    public class StringHelper
    {
        /// <summary>
        /// null, "" and white space alone all count as empty.
        /// </summary>
        public static bool IsEmptyString(string str)
        {
            return str == null || str.Trim().Length == 0;
        }
    }
}
