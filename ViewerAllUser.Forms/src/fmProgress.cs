/*
 * Progress window with no control box or taskbar entry. It starts at a manual position, so the
 * caller places it, and the caller drives it by setting pMsg for the label text and pValue for the
 * bar.
 */
using System;
using System.Windows.Forms;

namespace ViewerAllUser.Forms
{
    /// <summary>
    /// 進捗画面
    /// </summary>
    public class fmProgress : System.Windows.Forms.Form
    {
        #region 画面部品
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.ProgressBar prgValue;
        #endregion

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public fmProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 進捗メッセージ
        /// </summary>
        public string pMsg
        {
            get { return lblMsg.Text; }
            set { lblMsg.Text = value; }
        }

        /// <summary>
        /// 進捗率(0～100)
        /// </summary>
        public int pValue
        {
            get { return prgValue.Value; }
            // The bar's Maximum is 100 and its Minimum stays at the default 0. ProgressBar.Value
            // throws ArgumentOutOfRangeException outside that range, so callers must clamp what
            // they pass.
            set { prgValue.Value = value; }
        }

        #region 画面部品の初期化処理
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.prgValue = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.AutoEllipsis = true;
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(360, 24);
            // 
            // prgValue
            // 
            this.prgValue.Location = new System.Drawing.Point(12, 40);
            this.prgValue.Maximum = 100;
            this.prgValue.Name = "prgValue";
            this.prgValue.Size = new System.Drawing.Size(360, 20);
            // 
            // fmProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 72);
            this.ControlBox = false;
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.prgValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "fmProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "発見伝Select - 処理中";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
