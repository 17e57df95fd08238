/*
 * Stores log records in a SQL Server table whose name is held in DBTable, and creates that table
 * on demand. Each public operation first calls CreateDbTable, which asks IsExistDBTable; an
 * appSettings flag answers directly, otherwise sysobjects is queried. When the table is missing, a
 * CREATE TABLE script with column descriptions runs and the flag is then saved into web.config.
 * Add, Update, Delete, GetModel and GetModelList build SQL around DBTable and run it through
 * SqlHelper with DataConfig.ConnectionString. Rows are mapped back to LogModel by
 * ReaderToModelHelper, and Delete only marks rows through IsDel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Elsalin.Utils;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
using Elsalin.Utils.Data;
using Elsalin.Utils.Config;
namespace Elsalin.Utils.LogHelper
{
    /// <summary>
    /// 说明：日志的数据库存储
    /// </summary>
    public class Log
    {
        #region 变量
        /// <summary>
        /// Public and mutable: changing it redirects every statement below, including the creation
        /// script and the existence lookup. The web.config flag does not record a table name, so
        /// once it is set, any name is reported as existing.
        /// </summary>
        public static string DBTable = "Log";//数据表
        /// <summary>
        /// appSettings key whose value "1" means the table has been created; CreateWebConfigNote
        /// writes it.
        /// </summary>
        private static string WebConfigNoteKey = "IsLogExistDBTable_ByElsalinUtil";//webconfig中的键
        //是否已经存在表了
        private static bool IsExistDBTable
        {
            get
            {
                string WebConfigNote = string.Empty;
                // Any exception while reading the setting is swallowed, which leaves WebConfigNote
                // empty so the database lookup runs instead.
                try
                {
                    WebConfigNote = ConfigurationUtil.GetAppSettingValue(WebConfigNoteKey, true);
                }
                catch (Exception)
                { }
                // 没有记录或记录不为1时，到数据库中查找该表
                if (!WebConfigNote.Equals("1"))
                {
                    // sysobjects rows with type 'U' are user tables, so the scalar holds the table
                    // name only when such a table exists.
                    string s = "select name from sysobjects where name=@name and type='U'";
                    SqlParameter[] parameters = {
				new SqlParameter("@name", SqlDbType.NVarChar,128)};
                    parameters[0].Value = DBTable;
                    // The scalar is converted to a string and compared with DBTable; the property
                    // is true only on an exact match.
                    return ConvertHelper.GetString(SqlHelper.ExecuteScalar(DataConfig.ConnectionString, CommandType.Text, s, parameters)).Equals(DBTable);
                }
                else
                    return true;
            }
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 创建webconfig的值
        /// </summary>
        private static void CreateWebConfigNote()
        {
            // This needs a current HttpContext with a request, so creating the table through
            // CreateDbTable can only finish inside an ASP.NET request. Save writes the added key
            // into the application's web.config on disk.
            Configuration objConfiguration = WebConfigurationManager.OpenWebConfiguration(System.Web.HttpContext.Current.Request.ApplicationPath);
            AppSettingsSection _aup = objConfiguration.AppSettings;
            _aup.Settings.Add(WebConfigNoteKey, "1");
            objConfiguration.Save();
        }
        #endregion

        #region  成员方法

        /// <summary>
        /// 创建日志表
        /// </summary>
        public static void CreateDbTable()
        {
            // The guard stops the script from running again once the table exists; a second CREATE
            // TABLE for the same name would fail.
            if (!IsExistDBTable)
            {
                StringBuilder s = new StringBuilder();
                // Builds one batch: the table with an identity primary key on ID, followed by one
                // sp_addextendedproperty call per column that stores its description.
                s.Append("CREATE TABLE [" + DBTable + "](\r\n");
                s.Append("	[ID] [int] IDENTITY(1,1) NOT NULL,\r\n");
                s.Append("	[Title] [nvarchar](100) COLLATE Chinese_PRC_CI_AS NOT NULL,\r\n");
                s.Append("	[LogContent] [nvarchar](max) COLLATE Chinese_PRC_CI_AS NOT NULL,\r\n");
                s.Append("	[FromModuleID] [int] NOT NULL,\r\n");
                s.Append("	[FromModuleName] [nvarchar](50) COLLATE Chinese_PRC_CI_AS NOT NULL,\r\n");
                s.Append("	[FromItemID] [int] NOT NULL,\r\n");
                s.Append("	[FromItemName] [nvarchar](50) COLLATE Chinese_PRC_CI_AS NOT NULL,\r\n");
                s.Append("	[IsDel] [int] NOT NULL,\r\n");
                s.Append("	[UserIP] [varchar](20) COLLATE Chinese_PRC_CI_AS NOT NULL,\r\n");
                s.Append("	[CreateTime] [datetime] NOT NULL,\r\n");
                s.Append(" CONSTRAINT [PK_" + DBTable + "] PRIMARY KEY CLUSTERED \r\n");
                s.Append("(\r\n");
                s.Append("	[ID] ASC\r\n");
                s.Append(")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n");
                s.Append(") ON [PRIMARY]\r\n");
                //列说明
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'日志编号 Add it by Elsalin.Utils  at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'ID'\r\n");
                // Each description embeds DateTime.Now as formatted when the script is built.
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'日志标题add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'Title'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'日志正文add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'LogContent'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'来源模块ID  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'FromModuleID'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'来源模块名称  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'FromModuleName'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'来源模块中的项ID  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'FromItemID'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'来源模块中的项名称  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'FromItemName'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'删除 0-否 1-是  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'IsDel'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'用户IP  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'UserIP'\r\n");
                s.Append("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'创建时间  add it by Elsalin.Utils at " + DateTime.Now + "' , @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + DBTable + "', @level2type=N'COLUMN',@level2name=N'CreateTime'\r\n");
                // The flag is written only after this call returns, so if the script throws,
                // nothing is recorded and the next call checks and tries again.
                SqlHelper.ExecuteNonQuery(DataConfig.ConnectionString, CommandType.Text, s.ToString());
                CreateWebConfigNote();
            }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(LogModel model)
        {
            // Makes sure the table exists before inserting; unless the web.config flag is set,
            // this means a sysobjects query on every call.
            CreateDbTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into " + DBTable + "(");
            strSql.Append("Title,LogContent,FromModuleID,FromModuleName,FromItemID,FromItemName,IsDel,UserIP,CreateTime)");
            strSql.Append(" values (");
            strSql.Append("@Title,@LogContent,@FromModuleID,@FromModuleName,@FromItemID,@FromItemName,@IsDel,@UserIP,@CreateTime)");
            // A second statement in the same batch returns the identity value, and
            // ConvertHelper.GetInteger turns it into the int that Add returns.
            strSql.Append(";select @@IDENTITY");
            // The order of the parameters must match the index assignments below; sizes follow the
            // column widths in the creation script, e.g. Title 100 and UserIP 20.
            SqlParameter[] parameters = {
					new SqlParameter("@Title", SqlDbType.NVarChar,100),
					new SqlParameter("@LogContent", SqlDbType.NVarChar),
					new SqlParameter("@FromModuleID", SqlDbType.Int,4),
					new SqlParameter("@FromModuleName", SqlDbType.NVarChar,50),
					new SqlParameter("@FromItemID", SqlDbType.Int,4),
					new SqlParameter("@FromItemName", SqlDbType.NVarChar,50),
					new SqlParameter("@IsDel", SqlDbType.Int,4),
					new SqlParameter("@UserIP", SqlDbType.VarChar,20),
					new SqlParameter("@CreateTime", SqlDbType.DateTime)};
            parameters[0].Value = model.Title;
            parameters[1].Value = model.LogContent;
            parameters[2].Value = model.FromModuleID;
            parameters[3].Value = model.FromModuleName;
            parameters[4].Value = model.FromItemID;
            parameters[5].Value = model.FromItemName;
            parameters[6].Value = model.IsDel;
            parameters[7].Value = model.UserIP;
            parameters[8].Value = model.CreateTime;
            return ConvertHelper.GetInteger(SqlHelper.ExecuteScalar(DataConfig.ConnectionString, CommandType.Text, strSql.ToString(), parameters));
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static void Update(LogModel model)
        {
            // Overwrites every column of the row, so the model must carry all current values, not
            // only the changed ones.
            CreateDbTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + DBTable + " set ");
            strSql.Append("Title=@Title,");
            strSql.Append("LogContent=@LogContent,");
            strSql.Append("FromModuleID=@FromModuleID,");
            strSql.Append("FromModuleName=@FromModuleName,");
            strSql.Append("FromItemID=@FromItemID,");
            strSql.Append("FromItemName=@FromItemName,");
            strSql.Append("IsDel=@IsDel,");
            strSql.Append("UserIP=@UserIP,");
            strSql.Append("CreateTime=@CreateTime");
            strSql.Append(" where ID=@ID ");
            // ID sits at index 0 here, so every later index is one higher than in Add.
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,100),
					new SqlParameter("@LogContent", SqlDbType.NVarChar),
					new SqlParameter("@FromModuleID", SqlDbType.Int,4),
					new SqlParameter("@FromModuleName", SqlDbType.NVarChar,50),
					new SqlParameter("@FromItemID", SqlDbType.Int,4),
					new SqlParameter("@FromItemName", SqlDbType.NVarChar,50),
					new SqlParameter("@IsDel", SqlDbType.Int,4),
					new SqlParameter("@UserIP", SqlDbType.VarChar,20),
					new SqlParameter("@CreateTime", SqlDbType.DateTime)};
            parameters[0].Value = model.ID;
            parameters[1].Value = model.Title;
            parameters[2].Value = model.LogContent;
            parameters[3].Value = model.FromModuleID;
            parameters[4].Value = model.FromModuleName;
            parameters[5].Value = model.FromItemID;
            parameters[6].Value = model.FromItemName;
            parameters[7].Value = model.IsDel;
            parameters[8].Value = model.UserIP;
            parameters[9].Value = model.CreateTime;
            // An ID with no matching row updates nothing; the affected-row count is not checked.
            SqlHelper.ExecuteNonQuery(DataConfig.ConnectionString, CommandType.Text, strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static void Delete(int ID)
        {
            CreateDbTable();
            StringBuilder strSql = new StringBuilder();
            // Soft delete: the row stays and IsDel becomes 1. GetModel and GetModelList do not
            // filter on IsDel, so callers add that condition themselves.
            strSql.Append("update " + DBTable + " set IsDel=1 ");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4)			};
            parameters[0].Value = ID;

            SqlHelper.ExecuteNonQuery(DataConfig.ConnectionString, CommandType.Text, strSql.ToString(), parameters);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static LogModel GetModel(int ID)
        {
            CreateDbTable();
            StringBuilder strSql = new StringBuilder();
            // top 1 limits the read to a single row.
            strSql.Append("select  top 1 ID,Title,LogContent,FromModuleID,FromModuleName,FromItemID,FromItemName,IsDel,UserIP,CreateTime from " + DBTable + " ");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4)			};
            parameters[0].Value = ID;

            // Stays null when no row matches ID, which is the caller's not-found signal.
            LogModel model = null;
            using (SqlDataReader dataReader = SqlHelper.ExecuteReader(DataConfig.ConnectionString, CommandType.Text, strSql.ToString(), parameters))
            {
                if (dataReader.Read())
                {
                    model = ReaderToModelHelper.GetModel<LogModel>(dataReader);
                }
            }
            return model;
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static List<LogModel> GetModelList(int top, string where)
        {
            CreateDbTable();
            List<LogModel> lstLogModel = null;
            StringBuilder strSql = new StringBuilder();
            // A top of zero or less means no row limit; a positive value is written in as TOP n,
            // e.g. top=20 gives "select top 20 ...".
            if (top > 0)
            {
                strSql.AppendFormat("select  top {0} ID,Title,LogContent,FromModuleID,FromModuleName,FromItemID,FromItemName,IsDel,UserIP,CreateTime from " + DBTable + " ", top);
            }
            else
            {
                strSql.Append("select ID,Title,LogContent,FromModuleID,FromModuleName,FromItemID,FromItemName,IsDel,UserIP,CreateTime from " + DBTable + " ");
            }
            // where is appended as given, so it must bring its own keyword and may also carry
            // ordering, e.g. "where IsDel=0 order by ID desc".
            if (!string.IsNullOrEmpty(where))
            {
                strSql.AppendFormat(" {0} ", where);
            }
            using (SqlDataReader dataReader = SqlHelper.ExecuteReader(DataConfig.ConnectionString, CommandType.Text, strSql.ToString()))
            {
                // The list is created once the reader is open, so a query with no rows returns an
                // empty list rather than null.
                lstLogModel = new List<LogModel>();
                while (dataReader.Read())
                {
                    LogModel model = ReaderToModelHelper.GetModel<LogModel>(dataReader);
                    // Rows that the helper maps to null are skipped, so the list can hold fewer
                    // items than rows read.
                    if (model != null)
                        lstLogModel.Add(model);
                }
            }
            return lstLogModel;
        }

        #endregion  成员方法
    }
}
