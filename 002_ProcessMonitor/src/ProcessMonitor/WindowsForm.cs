using System;
using System.ComponentModel;
using System.Windows.Forms;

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
        
        public WindowsForm()
        {
            
        }

        private void InitSkin()
        {
        }

        private void btn_EditProcess_Click(object sender, EventArgs e)
        {            
        }

        private void btn_DelProcess_Click(object sender, EventArgs e)
        {
            
        }

        private void btn_EditService_Click(object sender, EventArgs e)
        {            
        }

        private void btn_DelService_Click(object sender, EventArgs e)
        {            
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {            
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void DataLoader()
        {
            
        }

        /// <summary>
        /// e.RowIndex is -1 when header content is clicked, so row-based lookups must guard against
        /// it.
        /// </summary>
        private void Grd_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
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
        }
    }
}
