/*
 * Holds one visitor record (client IP, area text and creation time) and appends it as an IPInfo
 * element to an XML string. A new IPInfoModel fills in its IP and time when it is constructed, so
 * it already describes the current request. AddIPForXml then inserts the formatted element in
 * front of the closing IPInfos tag by plain string replacement, without parsing the XML.
 */
using System;
using Elsalin.Utils;

namespace Elsalin.Utils.IPHelper
{
    [Serializable]
    public class IPInfoModel
    {
        /// <summary>
        /// The field initializer runs at construction, so the IP comes from WebUtil.GetClientIP at
        /// that moment; assigning IP afterwards replaces it.
        /// </summary>
        private string _ip = WebUtil.GetClientIP();
        /// <summary>
        /// 访问ip
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }
        private string _iparea = string.Empty;
        /// <summary>
        /// 所在城市，由ip转换得来
        /// </summary>
        public string IPArea
        {
            get { return _iparea; }
            set { _iparea = value; }
        }

        /// <summary>
        /// Local server time at the moment the model is constructed.
        /// </summary>
        private DateTime _createtime = DateTime.Now;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }
    }

    public class IPInfo
    {
        /// <summary>
        /// 获取客户端当前ip
        /// </summary>
        public static string CurrentClinetIP
        {
            get { return WebUtil.GetClientIP(); }
        }
        /// <summary>
        /// 添加一个IPInfo对象到xml中，返回组装后的xml字符串<请确保传入的Xml是可解析的>
        /// </summary>
        /// <param name="OldXml">已经存在的xml,这个用户使用SiteContext.Ips拼装</param>
        /// <param name="model">本次需要添加的对象</param>
        /// <returns>新的xml字符串</returns>
        public static string AddIPForXml(string OldXml, IPInfoModel model)
        {
            string x = OldXml;//原有的xml
            if (string.IsNullOrEmpty(OldXml))
            {
                // Null or empty input starts from an empty root element, so the Replace below has
                // a closing tag to insert before.
                x = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><IPInfos></IPInfos>";
            }
            // Values are written in as they are; CreateTime goes through DateTime's default
            // formatting for the current culture.
            string newEle = string.Format("<IPInfo><IP>{0}</IP><IPArea>{1}</IPArea><CreateTime>{2}</CreateTime></IPInfo>", model.IP, model.IPArea, model.CreateTime);
            // Inserts before every occurrence of the closing tag; if the input has no </IPInfos>,
            // the string comes back unchanged and the new record is not added.
            x = x.Replace("</IPInfos>", newEle + "</IPInfos>");
            return x;
        }//Eof AddIPForXml
    }
}
