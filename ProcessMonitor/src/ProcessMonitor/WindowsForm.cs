using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Elsalin.Utils.WindowsFuncWrapper;

namespace ProcessMonitor
{
    /// <summary>
    /// Main window listing the watch tasks in Grd, with buttons to add, edit and delete them.
    /// skinEngine1 applies the IrisSkin theme.
    /// </summary>
    public class WindowsForm : Form
    {
        private Sunisoft.IrisSkin.SkinEngine skinEngine1;
        /// <summary>
        /// skinPath and skinName select the skin file for skinEngine1.
        /// </summary>
        private string skinPath;
        private string skinName;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_EditProcess;
        private System.Windows.Forms.Button btn_DelProcess;
        private System.Windows.Forms.Button btn_EditService;
        private System.Windows.Forms.Button btn_DelService;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btn_Exit;
        /// <summary>
        /// Column7 is a button column. Its clicks arrive through Grd_CellContentClick.
        /// </summary>
        private System.Windows.Forms.DataGridView Grd;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewButtonColumn Column7;
        
        /// <summary>
        /// 监控服务的名称，与ProjectInstaller注册的一致
        /// </summary>
        private const string ServiceName = "One_ProcessMonitorService";

        public WindowsForm()
        {
            InitializeComponent();
            InitSkin();
            DataLoader();
        }

        private void InitSkin()
        {
            skinPath = System.IO.Path.Combine(Application.StartupPath, "Skins");
            skinName = "Default.ssk";
            skinEngine1.SkinFile = System.IO.Path.Combine(skinPath, skinName);
        }

        private void btn_EditProcess_Click(object sender, EventArgs e)
        {            
            new TaskEdit().Show(this);
        }

        private void btn_DelProcess_Click(object sender, EventArgs e)
        {
            if (Grd.CurrentRow == null)
            {
                return;
            }
            int taskID = Convert.ToInt32(Grd.CurrentRow.Cells[0].Value);
            List<Task> taskList = Common.GetTasks();
            taskList.RemoveAll(t => t.TaskID == taskID);
            Common.SaveTask(taskList);
            DataLoader();
        }

        private void btn_EditService_Click(object sender, EventArgs e)
        {            
            try
            {
                WindowServiceHelper.InstallService(null, Application.ExecutablePath, ServiceName, null, null, "-service");
                MessageBox.Show("服务已安装并启动");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btn_DelService_Click(object sender, EventArgs e)
        {            
            try
            {
                WindowServiceHelper.UnInstallService(Application.ExecutablePath, ServiceName);
                MessageBox.Show("服务已卸载");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {            
            Close();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void DataLoader()
        {
            Grd.Rows.Clear();
            foreach (Task t in Common.GetTasks())
            {
                Grd.Rows.Add(t.TaskID, t.TaskName, t.ProcessName, t.ProcessPath, t.IsActive == 1 ? "是" : "否", t.LastUpdateTime, "编辑");
            }
        }

        /// <summary>
        /// e.RowIndex is -1 when header content is clicked, so row-based lookups must guard against
        /// it.
        /// </summary>
        private void Grd_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != Column7.Index)
            {
                return;
            }
            new TaskEdit(Convert.ToInt32(Grd.Rows[e.RowIndex].Cells[0].Value)).Show(this);
        }

        /// <summary>
        /// components is null when the designer added no components. The base call always runs to
        /// release the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.skinEngine1 = new Sunisoft.IrisSkin.SkinEngine(((System.ComponentModel.Component)(this)));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_EditProcess = new System.Windows.Forms.Button();
            this.btn_DelProcess = new System.Windows.Forms.Button();
            this.btn_EditService = new System.Windows.Forms.Button();
            this.btn_DelService = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btn_Exit = new System.Windows.Forms.Button();
            this.Grd = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Grd)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_EditProcess);
            this.groupBox1.Controls.Add(this.btn_DelProcess);
            this.groupBox1.Controls.Add(this.btn_EditService);
            this.groupBox1.Controls.Add(this.btn_DelService);
            this.groupBox1.Controls.Add(this.btn_Exit);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(760, 56);
            this.groupBox1.Text = "操作";
            // 
            // btn_EditProcess
            // 
            this.btn_EditProcess.Location = new System.Drawing.Point(12, 20);
            this.btn_EditProcess.Name = "btn_EditProcess";
            this.btn_EditProcess.Size = new System.Drawing.Size(120, 26);
            this.btn_EditProcess.Text = "添加任务";
            this.btn_EditProcess.Click += new System.EventHandler(this.btn_EditProcess_Click);
            // 
            // btn_DelProcess
            // 
            this.btn_DelProcess.Location = new System.Drawing.Point(142, 20);
            this.btn_DelProcess.Name = "btn_DelProcess";
            this.btn_DelProcess.Size = new System.Drawing.Size(120, 26);
            this.btn_DelProcess.Text = "删除任务";
            this.btn_DelProcess.Click += new System.EventHandler(this.btn_DelProcess_Click);
            // 
            // btn_EditService
            // 
            this.btn_EditService.Location = new System.Drawing.Point(272, 20);
            this.btn_EditService.Name = "btn_EditService";
            this.btn_EditService.Size = new System.Drawing.Size(150, 26);
            this.btn_EditService.Text = "安装并启动服务";
            this.btn_EditService.Click += new System.EventHandler(this.btn_EditService_Click);
            // 
            // btn_DelService
            // 
            this.btn_DelService.Location = new System.Drawing.Point(432, 20);
            this.btn_DelService.Name = "btn_DelService";
            this.btn_DelService.Size = new System.Drawing.Size(120, 26);
            this.btn_DelService.Text = "卸载服务";
            this.btn_DelService.Click += new System.EventHandler(this.btn_DelService_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.Location = new System.Drawing.Point(628, 20);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new System.Drawing.Size(120, 26);
            this.btn_Exit.Text = "退出";
            this.btn_Exit.Click += new System.EventHandler(this.btn_Exit_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.Grd);
            this.groupBox2.Location = new System.Drawing.Point(12, 74);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(760, 376);
            this.groupBox2.Text = "监控任务";
            // 
            // Grd
            // 
            this.Grd.AllowUserToAddRows = false;
            this.Grd.AllowUserToDeleteRows = false;
            this.Grd.ReadOnly = true;
            this.Grd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.Grd.MultiSelect = false;
            this.Grd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7});
            this.Grd.Location = new System.Drawing.Point(6, 20);
            this.Grd.Size = new System.Drawing.Size(748, 350);
            this.Grd.Name = "Grd";
            this.Grd.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grd_CellContentClick);
            // 
            // Column1 - Column7
            // 
            this.Column1.HeaderText = "编号";
            this.Column1.Name = "Column1";
            this.Column1.Width = 50;
            this.Column2.HeaderText = "任务名称";
            this.Column2.Name = "Column2";
            this.Column3.HeaderText = "进程/服务名";
            this.Column3.Name = "Column3";
            this.Column4.HeaderText = "程序路径";
            this.Column4.Name = "Column4";
            this.Column4.Width = 200;
            this.Column5.HeaderText = "活动";
            this.Column5.Name = "Column5";
            this.Column5.Width = 50;
            this.Column6.HeaderText = "最后更新时间";
            this.Column6.Name = "Column6";
            this.Column6.Width = 140;
            this.Column7.HeaderText = "操作";
            this.Column7.Name = "Column7";
            this.Column7.Text = "编辑";
            this.Column7.UseColumnTextForButtonValue = true;
            this.Column7.Width = 60;
            // 
            // WindowsForm
            // 
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "WindowsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "进程监控";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Grd)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
