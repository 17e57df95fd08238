/*
 * Plain holder for the URL, keyword and parameter involved in one detected injection. The
 * constructor sets all three, and each has a matching get and set property with no validation or
 * trimming.
 */
namespace Elsalin.Utils.Security
{
    /// <summary>
    /// SQLInjectionInfo 的摘要说明。
    /// </summary>
    public class SQLInjectionInfo
    {
        /// <summary>
        /// Fields start as empty strings, but the constructor always overwrites them, so a null
        /// argument leaves the property null.
        /// </summary>
        private string _url = "";
        private string _keyword = "";
        private string _parameter = "";

        /// <summary>
        /// 构造函数
        /// 参数：url－引发SQL注入攻击的url；keyword－引发SQL注入攻击的关键词；parameter－引发SQL注入攻击的参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="keyword"></param>
        /// <param name="parameter"></param>
        public SQLInjectionInfo(string url, string keyword, string parameter)
        {
            _url = url;
            _keyword = keyword;
            _parameter = parameter;
        }

        #region 属性

        /// <summary>
        /// 引发SQL注入攻击的url
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// 引发SQL注入攻击的参数
        /// </summary>
        public string Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                _parameter = value;
            }
        }

        /// <summary>
        /// 引发SQL注入攻击的关键词
        /// </summary>
        public string Keyword
        {
            get
            {
                return _keyword;
            }
            set
            {
                _keyword = value;
            }
        }

        #endregion
    }
}
