/*
 * Builds sitemap XML as text from a SiteMapConfigModel, writes it to model.XmlPath through
 * FileHelper.UpdateFile and returns the same text. CreateSiteMap emits a urlset with one url
 * element per data item. CreateMuliSiteMap emits a sitemapindex that uses only each item's loc and
 * lastmod. The encoding named in the XML declaration also picks the encoding of the written file.
 */
using System;
using System.Text;

namespace Elsalin.Utils.SiteMap
{
    public class SiteMap
    {
        /// <summary>
        /// 生成网站地图
        /// </summary>
        public static string CreateSiteMap(SiteMapConfigModel model)
        {
            StringBuilder siteMapSB = new StringBuilder();
            // Version and Encoding are placed into the declaration without escaping.
            siteMapSB.AppendFormat("<?xml version=\"{0}\" encoding=\"{1}\"?>\r\n", model.Version, model.Encoding);
            siteMapSB.AppendFormat("<urlset xmlns=\"{0}\">\r\n", model.Xmlns);


            // SiteMapData is null by default, so it must be set before calling; an empty list
            // yields a urlset with no url elements.
            foreach (SiteMapDataModel smdModel in model.SiteMapData)
            {
                siteMapSB.Append("   <url>\r\n");
                // Only loc is escaped, e.g. "a=1&b=2" becomes "a=1&amp;b=2"; lastmod, changefreq
                // and priority are written exactly as given.
                siteMapSB.AppendFormat( "      <loc>{0}</loc>\r\n", System.Security.SecurityElement.Escape(smdModel.loc));
                siteMapSB.AppendFormat("      <lastmod>{0}</lastmod>\r\n", smdModel.lastmod);
                siteMapSB.AppendFormat("      <changefreq>{0}</changefreq>\r\n", smdModel.changefreq);
                siteMapSB.AppendFormat("      <priority>{0}</priority>\r\n", smdModel.priority);
                siteMapSB.Append("   </url>\r\n");
            }

            siteMapSB.Append("</urlset> \r\n");


            // The file is written before the text is returned; "utf-8" in any letter case selects
            // UTF-8, and any other name falls back to the system default encoding whatever the
            // declaration says.
            Elsalin.Utils.FileSystem.FileHelper.UpdateFile(siteMapSB.ToString(), model.XmlPath, 
                                         model.Encoding.ToUpper().Equals("UTF-8") ? Encoding.UTF8 : Encoding.Default);

            return siteMapSB.ToString();
        }

        /// <summary>
        /// Follows the same output path and encoding rules as CreateSiteMap, but each item names a
        /// sitemap file rather than a page.
        /// </summary>
        public static string CreateMuliSiteMap(SiteMapConfigModel model)
        {
            StringBuilder siteMapSB = new StringBuilder();
            siteMapSB.AppendFormat("<?xml version=\"{0}\" encoding=\"{1}\"?>\r\n", model.Version, model.Encoding);
            siteMapSB.AppendFormat("<sitemapindex xmlns=\"{0}\">\r\n", model.Xmlns);

            foreach (SiteMapDataModel smdModel in model.SiteMapData)
            {
                siteMapSB.Append("   <sitemap>\r\n");
                siteMapSB.AppendFormat("      <loc>{0}</loc>\r\n", System.Security.SecurityElement.Escape(smdModel.loc));
                siteMapSB.AppendFormat("      <lastmod>{0}</lastmod>\r\n", smdModel.lastmod);
                siteMapSB.Append("   </sitemap>\r\n");
            }

            siteMapSB.Append("</sitemapindex> \r\n");


            Elsalin.Utils.FileSystem.FileHelper.UpdateFile(siteMapSB.ToString(), model.XmlPath,
                                         model.Encoding.ToUpper().Equals("UTF-8") ? Encoding.UTF8 : Encoding.Default);

            return siteMapSB.ToString();
        }
    }
}
