/*
 * Holds one log entry as a serializable object. Its fields start at zero or empty strings, except
 * the client IP and the creation time, which field initializers fill in each time an instance is
 * constructed.
 */
using System;

namespace Elsalin.Utils.LogHelper
{
    /// <summary>
    /// 日志记录
    /// </summary>
    [Serializable]
    public class LogModel
    {
        public LogModel()
        { }

        #region Model
        private int _id = 0;

        private string _title = string.Empty;
        private string _logcontent = string.Empty;
        private int _frommoduleid = 0;
        private string _frommodulename = string.Empty;
        private int _fromitemid = 0;
        private string _fromitemname = string.Empty;
        private int _isdel = 0;
        /// <summary>
        /// Runs WebUtil.GetClientIP during construction, so the IP belongs to whatever request is
        /// current when the model is created, not when it is later stored. Setting UserIP overrides
        /// it.
        /// </summary>
        private string _userip = WebUtil.GetClientIP();
        /// <summary>
        /// Local time from DateTime.Now at construction, not UTC; assign CreateTime to record a
        /// different moment.
        /// </summary>
        private DateTime _createtime = DateTime.Now;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        public string LogContent
        {
            get { return _logcontent; }
            set { _logcontent = value; }
        }

        public int FromModuleID
        {
            get { return _frommoduleid; }
            set { _frommoduleid = value; }
        }

        public string FromModuleName
        {
            set { _frommodulename = value; }
            get { return _frommodulename; }
        }

        public int FromItemID
        {
            set { _fromitemid = value; }
            get { return _fromitemid; }
        }

        public string FromItemName
        {
            set { _fromitemname = value; }
            get { return _fromitemname; }
        }

        public int IsDel
        {
            set { _isdel = value; }
            get { return _isdel; }
        }

        public string UserIP
        {
            set { _userip = value; }
            get { return _userip; }
        }

        public DateTime CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }

        #endregion Model

    }
}
