/*
 * Modal password prompt: OK and Cancel set DialogResult, and Enter and Esc press them through
 * AcceptButton and CancelButton, so a caller shows the dialog, checks the result, then reads the
 * typed text through GetInputPassWord.
 */
using System;
using System.Windows.Forms;

namespace ViewerAllUser.Forms
{
    /// <summary>
    /// パスワード入力画面
    /// </summary>
    public class fmPassWord : System.Windows.Forms.Form
    {
        #region 画面部品
        private System.Windows.Forms.Label lblPassWord;
        private System.Windows.Forms.TextBox txtPassWord;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        #endregion

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public fmPassWord()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 入力したパスワードを返します。
        /// </summary>
        /// <returns>パスワード</returns>
        public string GetInputPassWord()
        {
            // Returns whatever was typed even after Cancel, so callers check DialogResult before
            // using it.
            return txtPassWord.Text;
        }

        #region 画面部品の初期化処理
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPassWord = new System.Windows.Forms.Label();
            this.txtPassWord = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPassWord
            // 
            this.lblPassWord.AutoSize = true;
            this.lblPassWord.Location = new System.Drawing.Point(12, 15);
            this.lblPassWord.Name = "lblPassWord";
            this.lblPassWord.Text = "パスワードを入力してください";
            // 
            // txtPassWord
            // 
            this.txtPassWord.Location = new System.Drawing.Point(14, 36);
            this.txtPassWord.Name = "txtPassWord";
            this.txtPassWord.PasswordChar = '*';
            this.txtPassWord.Size = new System.Drawing.Size(250, 19);
            this.txtPassWord.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(78, 68);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 24);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(174, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // fmPassWord
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(278, 104);
            this.Controls.Add(this.lblPassWord);
            this.Controls.Add(this.txtPassWord);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fmPassWord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "発見伝Select - パスワード入力";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
