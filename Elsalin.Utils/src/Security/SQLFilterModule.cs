/*
 * Blocks requests whose query or form values contain configured keywords or characters by throwing
 * SQLInjectionException during AuthorizeRequest. GetConfig keeps the settings in the ASP.NET cache
 * tied to Web.Config, and Filter splits the global lists into cached arrays. Filter then finds the
 * first special page whose URL pattern matches the path; that page either disables checking or is
 * checked with its own lists, falling back to the global ones where its lists are blank. Other
 * requests use the global lists only while the global setting is enabled.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Elsalin.Utils.Security
{

    /// <summary>
	/// 过滤请求中的SQL注入关键字
	/// </summary>
	public class SQLFilterModule : IHttpModule
	{
		#region public
        public virtual void Init(HttpApplication app)
		{
            app.AuthorizeRequest+=new EventHandler(SQLFilterModule_AuthorizeRequest);
		}
		public virtual void Dispose()
		{
		}
		#endregion

		#region http event handler
        protected virtual void SQLFilterModule_AuthorizeRequest(object sender, EventArgs e)
		{
			HttpApplication app=(HttpApplication)sender;
			Config.SQLSecurity.SQLSecurityConfig configSec=GetConfig(app.Request);
			Filter(app.Request, configSec);
		}
		#endregion

		#region private
		/// <summary>
		/// 读取Web.config中的配置
		/// </summary>
		/// <param name="request">request</param>
		private Config.SQLSecurity.SQLSecurityConfig GetConfig(HttpRequest request)
		{
			string configPath=HttpContext.Current.Server.MapPath(request.ApplicationPath+"/Web.Config");
			Config.SQLSecurity.SQLSecurityConfig configData=null;

			try
			{
				// 检查缓存，只读一次，以免两次读取之间缓存过期
				configData=(Config.SQLSecurity.SQLSecurityConfig)HttpContext.Current.Cache["SQLFilterModule_Config"];
				if (configData==null)
				{
                    configData = Config.CommonPlatformConfiguration.GetSQLSecurityConfig();

					//把配置放入Cache
                    HttpContext.Current.Cache.Add("SQLFilterModule_Config", configData, new System.Web.Caching.CacheDependency(configPath),
						DateTime.Now.AddDays(1), TimeSpan.Zero,System.Web.Caching.CacheItemPriority.Normal,null);
				}
			}
			catch(Exception ex)
			{
				// Any failure while loading or caching the settings is rethrown wrapped, with the
				// original as the inner exception, so the request fails.
				throw new ApplicationException("从Web.Config读取配置SQLSecurityConfig错误!", ex);
			}

			return configData;
		}

		/// <summary>
		/// 过滤Request中的QueryString
		/// </summary>
		/// <param name="request">request</param>
		private void Filter(HttpRequest request, Config.SQLSecurity.SQLSecurityConfig config)
		{
			string formatHit="您所提交的信息中含有非法字符:{0}____{1}";
			string configPath=HttpContext.Current.Server.MapPath(request.ApplicationPath+"/Web.Config");

			#region 检查关键字、敏感字符及特例忽略列表
			string[] keywords=null;
			string[] keychars=null;
			string[] ignorePosts=null;
			// 关键字
			keywords=GetCachedList("SQLFilterModule_keywordsArray", config.Keywords, configPath);

			// 敏感字符
			keychars=GetCachedList("SQLFilterModule_keycharsArray", config.Keychars, configPath);

			// 特例忽略列表
			ignorePosts=GetCachedList("SQLFilterModule_ignorePostInputsArr", config.IgnorePostInputs, configPath);
			#endregion

			// 过滤所有提交信息中是否含有非法关键字符

			string keyWordHit="";
			#region 针对不同页过滤

			// Special pages are tried in configuration order, and the first whose pattern matches
			// the path decides the outcome.
			for (int i=0;i<config.SpecialPages.Count;i++)
			{
				Config.SQLSecurity.SpecialPage sp=config.SpecialPages[i];
				if (!HitUrl(request, sp.PageUrl)) continue;

				// 判断是否开启验证
				if (!sp.Enabled)
				{
					// A disabled matching page skips all checks, including the global lists.
					return;
				}

				if (HitUrl(request, sp.PageUrl))
				{
					string[] splKeywords;
					string[] splKeychars;
					if (sp.Keywords.Trim()==string.Empty)
					{
						splKeywords=keywords;
					}
					else 
					{
						// Leading and trailing pipes are stripped before splitting, so |a|b|
						// yields a and b.
						splKeywords=sp.Keywords.Trim().TrimStart('|').TrimEnd('|').Split('|');
					}

					// 判断敏感字符集合是否为空
					if (sp.Keychars.Trim()==string.Empty)
					{
						splKeychars=keychars;
					}
					else 
					{
						splKeychars=sp.Keychars.Trim().TrimStart('|').TrimEnd('|').Split('|');
					}

					if (HitKeyWords(request, splKeywords, splKeychars, ignorePosts, out keyWordHit))
					{
						throw new SQLInjectionException(string.Format(formatHit, request.Url.AbsoluteUri, keyWordHit));
					}
					// Returning here keeps the global check from also running on a special page.
					return;
				}
			}

			#endregion

			#region 如果是一般页面
			//非特殊页面
			if (config.Enabled && HitKeyWords(request, keywords, keychars, ignorePosts, out keyWordHit))
			{
                // Reached only when no special page matched the path; the global lists apply only
                // while config.Enabled is true.
                throw new SQLInjectionException(string.Format(formatHit, request.Url.AbsoluteUri, keyWordHit));
			}
			#endregion
		}

		/// <summary>
		/// 读取缓存中的列表；没有时把以|分隔的配置值拆开放入缓存，随Web.Config变化失效。
		/// 缓存只读一次，以免两次读取之间缓存过期
		/// </summary>
		private string[] GetCachedList(string cacheKey, string configValue, string configPath)
		{
			// Each list is cached under its own key, so configValue is split only when that key is
			// absent. A changed value takes effect only after Web.Config changes or the day-long
			// expiry passes.
			string[] list=(string[])HttpContext.Current.Cache[cacheKey];
			if (list==null)
			{
				list=configValue.Trim().TrimStart('|').TrimEnd('|').Split('|');
				HttpContext.Current.Cache.Add(cacheKey, list, new System.Web.Caching.CacheDependency(configPath),
					DateTime.Now.AddDays(1), TimeSpan.Zero,System.Web.Caching.CacheItemPriority.Normal,null);
			}
			return list;
		}

		/// <summary>
		/// 判断攻击是否发生在特殊页面
		/// </summary>
		/// <param name="request"></param>
		/// <param name="urlRegular"></param>
		private bool HitUrl(HttpRequest request, string urlRegular)
		{
			// The page URL becomes a regular expression anchored at both ends after tilde
			// resolution. With application path /shop, ~/admin/.* becomes ^/shop/admin/.*$ and
			// matches /SHOP/admin/x.aspx because case is ignored.
			string urlregular="^"+ResolveUrl(request.ApplicationPath, urlRegular)+"$";
            Match urlm = Regex.Match(request.Path, urlregular, RegexOptions.IgnoreCase);
			return urlm.Success;
		}

		/// <summary>
		/// 判断参数是否属于Post忽略参数列表
		/// </summary>
		/// <param name="keyPost"></param>
		/// <param name="IgnorePostInputs"></param>
		/// <returns></returns>
		private bool HitIngorePost(string keyPost, string[] IgnorePostInputs)
		{
			for (int i=0;i<IgnorePostInputs.Length;i++)
			{
				// Ignore patterns are unanchored regular expressions, so pwd also ignores a field
				// named oldpwd.
				if (Regex.Match(keyPost, IgnorePostInputs[i], RegexOptions.IgnoreCase).Success)
				{
					return true;
				}
			}
			return false;
		}


		private bool HitKeyWords(HttpRequest request, string[] keywords, string[] keychars, string[] IgnorePostInputs, out string keywordHit)
		{
			keywordHit="";
			StringBuilder sbRequest=new StringBuilder();

			// 获取参数字符串
			for (int i=0;i<request.QueryString.Count;i++)
			{
				// Empty query values are skipped; each non-empty value is followed by a pipe.
				if (!string.IsNullOrEmpty(request.QueryString[i]))
				{
					sbRequest.Append(request.QueryString[i])
                        .Append("|");
				}
			}

			//往参数串中添加表单内容
			for (int i=0;i<request.Form.Keys.Count;i++)
			{
				// A form value is included when its key is null or empty, or when its key matches
				// no ignore pattern and the value is non-empty.
				if (string.IsNullOrEmpty(request.Form.AllKeys[i]) || (!HitIngorePost(request.Form.AllKeys[i], IgnorePostInputs) && !string.IsNullOrEmpty(request.Form[i])))
				{
					sbRequest.Append(request.Form[i].ToString())
						.Append("|");
				}
			}

			string strRequest=sbRequest.ToString();

			if (strRequest==string.Empty) return false;

			Match m=null;
			// Keywords are tried before characters, and the first hit is reported. With keyword
			// select and query a=1&b=Select x, the joined text 1|Select x| matches and select is
			// returned.
			for (int i=0;i<keywords.Length;i++)
			{
				m=Regex.Match(strRequest, RegexCharToNormalChar(keywords[i]), RegexOptions.IgnoreCase);
				if (m.Success)
				{
					keywordHit=keywords[i];
					return true;
				}
			}

			for (int i=0;i<keychars.Length;i++)
			{
				m=Regex.Match(strRequest, RegexCharToNormalChar(keychars[i]), RegexOptions.IgnoreCase);
				if (m.Success)
				{
					keywordHit=keychars[i];
					return true;
				}
			}
			return false;

		}

        /// <summary>
        /// 处理Web下的特殊字符
        /// </summary>
		private string ResolveUrl(string appPath, string url)
		{
			if (url.Length==0 || url[0]!='~')
				return url; // there is no ~ in the first character position, just return the url

			if (url.Length==1)
				return appPath; // there is just the ~ in the URL, return the appPath

			// A root application path is a single slash, so no second slash is added. ~/a resolves
			// to /a at the root and to /app/a under /app.
			if (url[1]=='/' || url[1]=='\\')
			{
				// url looks like ~/ or ~\
				if (appPath.Length > 1)
					return appPath + "/" + url.Substring(2);
				else
					return "/" + url.Substring(2);
			}
			else
			{
				// url looks like ~something
				if (appPath.Length > 1)
					return appPath + "/" + url.Substring(1);
				else
					return appPath + url.Substring(1);
			}
		}

        /// <summary>
        /// 处理.()*等特殊字符，关键字按原文匹配
        /// </summary>
        /// <param name="regexChar"></param>
        /// <returns></returns>
		private string RegexCharToNormalChar(string regexChar)
		{
			return Regex.Escape(regexChar);
		}
		#endregion

	}

}
