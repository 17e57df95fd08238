/*
 * Checks, rewrites or highlights text against a list of regular expressions read from an XML
 * document whose location is fixed once in the static constructor. Abuse, AbuseReplace and
 * AbuseReplaceWithColor each load that document through the same ASP.NET cache entry, inside a
 * request or not, and walk its /abuses/abuse elements, treating each element's text as a pattern.
 * An unreachable file or an invalid pattern throws ApplicationException, so no input is passed as
 * clean or as censored when the list could not be applied. The alert methods call
 * ScriptHelper.ShowAlertScript only when a check succeeds. The ByPattern pair uses a
 * caller-supplied pattern instead of the list.
 */
using System;

using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Elsalin.Utils.Config.Politics;

namespace Elsalin.Utils {
    /// <summary>
    /// 政治开发类
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// 1. 逻辑关联
    /// if(PoliticsHelper.abuse(txtName.Text,False))
    /// ResponseScript("errorClientAlert(""你输入的内容与网站要求不符，请重新输入！"")")
    /// 2. 逻辑关联
    /// if(PoliticsHelper.abuse(txtName.Text,False,btnDel))
    /// 
    /// 
    /// if(PoliticsHelper.abuse(txtName.Text,True))
    /// ResponseScript("errorClientAlert(""你输入的内容与网站要求不符，请重新输入！"")")
    /// 
    /// if(PoliticsHelper.abuse(txtName.Text,True,btnDel))
    /// 
    /// '1:客户端检测,阻止用户输入非法字符
    /// '2:服务器端检测,加载一个验证控件
    /// '3:替换非法字符
    /// ]]>
    /// </example>
    public class PoliticsHelper {
        /// <summary>
        /// 提示消息
        /// </summary>
        private const string ABUSE_MESSAGE = "你输入的内容与网站要求不符，请重新输入！";
        /// <summary>
        /// 敏感词插入缓存键值
        /// </summary>
        private const string CACHEKEY = "POLITICSHELPER_ABUSE";
        /// <summary>
        /// 设置存放敏感词的文件的地址
        /// </summary>
        private static string SENSITIVEWORDFILEURL;

        /// <summary>
        /// Runs once before first use: the built-in location stays unless configuration supplies a
        /// non-empty ConfigFile. Any exception while reading configuration is ignored, which also
        /// keeps the built-in location.
        /// </summary>
        static PoliticsHelper() {
            SENSITIVEWORDFILEURL = "http://admin.sample.example/config/abuse.xml";
            try {
                PoliticsConfig politicsConfig = Elsalin.Utils.Config.CommonPlatformConfiguration.GetPoliticsConfig();
                if (politicsConfig.ConfigFile.Length > 0) {
                    SENSITIVEWORDFILEURL = politicsConfig.ConfigFile;
                }
            } catch {
            }

        }

        /// <summary>
        /// 读取敏感词文件. The parsed document is cached under CACHEKEY with an absolute expiry one
        /// hour after loading and no sliding expiry, so edits to the file appear only after that
        /// hour runs out. The cache is read once, so an entry that expires meanwhile is not
        /// returned as null.
        /// </summary>
        private static XPathDocument GetAbuseDocument() {
            Cache cache = HttpRuntime.Cache;
            XPathDocument doc = (XPathDocument)cache.Get(CACHEKEY);
            if (doc == null) {
                doc = new XPathDocument(SENSITIVEWORDFILEURL);
                cache.Insert(CACHEKEY, doc, null, System.DateTime.Now.AddHours(1), System.TimeSpan.Zero);
            }
            return doc;
        }

        /// <summary>
        /// 匹配敏感词，不区分大小写
        /// </summary>
        /// <param name="sentence">要匹配的语句</param>
        /// <returns>是否包含敏感词</returns>
        public static bool Abuse(string sentence) {
            return Abuse(sentence, true);
        }
        /// <summary>
        /// 匹配敏感词
        /// </summary>
        /// <param name="sentence">要匹配的语句</param>
        /// <param name="ignoreCase">是否忽略大小写</param>
        /// <returns>是否包含敏感词</returns>
        public static bool Abuse(string sentence, bool ignoreCase) {
            try {
                XPathNavigator nav = GetAbuseDocument().CreateNavigator();
                // Each abuse element's string value is used as a regular expression, not as a
                // literal word, so characters such as . or * carry regex meaning; an empty element
                // matches any sentence.
                XPathNodeIterator myIter = nav.Select("/abuses/abuse");
                while (myIter.MoveNext()) {
                    Match m;
                    if (ignoreCase)
                        m = Regex.Match(sentence, myIter.Current.Value, RegexOptions.IgnoreCase);
                    else
                        m = Regex.Match(sentence, myIter.Current.Value);
                    // The scan stops at the first matching pattern. A pattern that fails to
                    // compile throws to the caller.
                    if (m.Success)
                        return true;
                }

            } catch (Exception ex) {
                throw new ApplicationException("敏感词文件读取或匹配失败：" + SENSITIVEWORDFILEURL, ex);
            }
            return false;
        }
        /// <summary>
        ///  匹配敏感词 并做出相应的提示,不区分大小写
        /// </summary>
        /// <param name="sentence">要匹配的语句</param>
        public static void AbuseAlert(string sentence) {
            AbuseAlert(sentence, ABUSE_MESSAGE, true);
        }
        /// <summary>
        /// 匹配敏感词并做出相应的提示
        /// </summary>
        /// <param name="sentence">要匹配的语句</param>
        /// <param name="message">要提示的提示语</param>
        /// <param name="ignoreCase">是否忽略大小写</param>
        public static void AbuseAlert(string sentence, string message, bool ignoreCase) {
            // Nothing is shown when Abuse returns false; a list that could not be loaded throws.
            if (Abuse(sentence, ignoreCase)) {
                ScriptHelper.ShowAlertScript(message);
            }
        }

        /// <summary>
        /// 替换文字中的敏感词
        /// </summary>
        /// <param name="sentence">需要处理语句</param>
        /// <param name="replacement">替换成的字符串</param>
        /// <param name="ignoreCase">是否忽略大小写</param>
        /// <returns>替换后的字符串</returns>
        public static string AbuseReplace(string sentence, string replacement, bool ignoreCase) {
            try {
                XPathNavigator nav = GetAbuseDocument().CreateNavigator();
                XPathNodeIterator myIter = nav.Select("/abuses/abuse");
                while (myIter.MoveNext()) {
                    if (ignoreCase) {
                        // Patterns apply in document order, each to the output of the one before,
                        // so a replacement can be matched again by a later pattern. Regex.Replace
                        // also reads $ sequences in replacement as substitutions, such as $0 for
                        // the matched text.
                        sentence = Regex.Replace(sentence, myIter.Current.Value, replacement, RegexOptions.IgnoreCase);
                    } else {
                        sentence = Regex.Replace(sentence, myIter.Current.Value, replacement);
                    }
                }
            } catch (Exception ex) {
                throw new ApplicationException("敏感词文件读取或匹配失败：" + SENSITIVEWORDFILEURL, ex);
            }
            // An exception partway through throws, so text with only the earlier patterns applied
            // is never returned.
            return sentence;
        }

        /// <summary>
        /// 替换文字中的敏感词，使敏感词显示为不同的颜色
        /// </summary>
        /// <param name="sentence">需要处理语句</param>
        /// <param name="color">替换成的字符串的颜色</param>
        /// <param name="ignoreCase">是否忽略大小写</param>
        /// <returns>替换后的字符串</returns>
        public static string AbuseReplaceWithColor(string sentence, Color color, bool ignoreCase) {
            string replacement = "";
            string htmlColorString = "";
            // ColorTranslator.ToHtml yields a name for known colors (Color.Red gives "Red") and a
            // #RRGGBB string otherwise, such as "#FF8000".
            htmlColorString = ColorTranslator.ToHtml(color);

            try {
                XPathNavigator nav = GetAbuseDocument().CreateNavigator();
                XPathNodeIterator myIter = nav.Select("/abuses/abuse");
                Match m;

                while (myIter.MoveNext()) {
                    if (ignoreCase) {
                        m = Regex.Match(sentence, myIter.Current.Value, RegexOptions.IgnoreCase);
                        if (m.Success) {
                            // $0 puts each match's own text in its wrapper: with ignoreCase and
                            // pattern "abc", the sentence "Abc abc" becomes two font elements that
                            // contain "Abc" and "abc".
                            replacement = "<font color=\"" + htmlColorString + "\">$0</font>";
                            sentence = Regex.Replace(sentence, myIter.Current.Value, replacement, RegexOptions.IgnoreCase);
                        }
                    } else {
                        m = Regex.Match(sentence, myIter.Current.Value);
                        if (m.Success) {
                            replacement = "<font color=\"" + htmlColorString + "\">$0</font>";
                            sentence = Regex.Replace(sentence, myIter.Current.Value, replacement);
                        }
                    }
                }
            } catch (Exception ex) {
                throw new ApplicationException("敏感词文件读取或匹配失败：" + SENSITIVEWORDFILEURL, ex);
            }
            return sentence;
        }
        /// <summary>
        /// 匹配特定模板
        /// </summary>
        /// <param name="sentence">要匹配的字符串</param>
        /// <param name="Pattern">正则表达式（比如写超链接的<a>标签）</param>
        /// <returns>是否匹配</returns>
        public static bool AbuseByPattern(string sentence, string Pattern) {
            // Unlike Abuse, this call has no surrounding try, so a null sentence or an invalid
            // Pattern throws to the caller; matching is always case-insensitive.
            Match m = Regex.Match(sentence, Pattern, RegexOptions.IgnoreCase);
            if (m.Success)
                return true;
            return false;
        }
        /// <summary>
        /// 匹配正则表达式，符合正则表达式，返出一消息框提示
        /// </summary>
        /// <param name="sentence">要匹配的字符串</param>
        /// <param name="Pattern">正则表达式（比如写超链接的<a>标签）</param>
        /// <param name="message">要返回的提示信息</param>
        public static void AbuseAlertByPattern(string sentence, string Pattern, string message) {
            // Exceptions from AbuseByPattern propagate from here as well, and message is passed to
            // ScriptHelper.ShowAlertScript unchanged.
            if (AbuseByPattern(sentence, Pattern)) {
                ScriptHelper.ShowAlertScript(message);
            }
        }
    }
}
