/*
 * Lists files that the label says were not encrypted because their paths were too long. Worker
 * threads add paths through addMsg, which marshals each addition onto the thread that created the
 * form's handle.
 */
using System;
using System.Windows.Forms;

namespace ViewerAllUser.Forms
{
    /// <summary>
    /// 暗号化対象外ファイル一覧画面
    /// </summary>
    public class frmEncriptFailList : System.Windows.Forms.Form
    {
        #region 画面部品
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.ListBox lstFailList;
        #endregion

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public frmEncriptFailList()
        {
            InitializeComponent();
            // 表示するスレッドでハンドルを作り、他スレッドからのaddMsgをこのスレッドへ渡せるようにする
            this.CreateHandle();
        }

        /// <summary>
        /// 一覧にファイルパスを追加します。(他スレッドからも呼び出し可)
        /// </summary>
        /// <param name="strMsg">ファイルパス</param>
        public void addMsg(string strMsg)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the worker until the item is added. The re-entered addMsg runs on
                // the owning thread, where InvokeRequired is false, so it takes the direct branch.
                this.Invoke(new MethodInvoker(delegate() { addMsg(strMsg); }));
                return;
            }
            lstFailList.Items.Add(strMsg);
        }

        #region 画面部品の初期化処理
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.lstFailList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(12, 9);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Text = "パスが長すぎるため、次のファイルは暗号化しませんでした。";
            // 
            // lstFailList
            // 
            this.lstFailList.HorizontalScrollbar = true;
            this.lstFailList.ItemHeight = 12;
            this.lstFailList.Location = new System.Drawing.Point(12, 28);
            this.lstFailList.Name = "lstFailList";
            this.lstFailList.Size = new System.Drawing.Size(460, 220);
            // 
            // frmEncriptFailList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 262);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lstFailList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmEncriptFailList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "発見伝Select - 暗号化失敗リスト";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
