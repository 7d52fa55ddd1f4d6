/*
 * Lets the user pick source files and an output folder, then encrypts or decrypts those files with
 * the ccaCrypt.Net library under a password. Sources come from three places: the file dialog, the
 * folder dialog, or drag and drop. The two dialogs fill index-aligned arrays of short names and
 * full paths, and each source path sets a flag that dspFileListOnView shows as labels. A click on
 * the encrypt or decrypt button runs in a fixed order: blnInputCheck, then frmOpenPassWord, then
 * EncryptFile or DecryptFile, and finally a message chosen from the library's return value. During
 * a run the form is disabled and the library's progress event feeds a progress window. In
 * EncryptFile, paths that are too long are reported in a failure-list window that runs on its own
 * thread.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Threading;

namespace ViewerAllUser.Forms
{
    /// <summary>
    /// ファイルの暗号・複合クラス
    /// </summary>
	public class FileEncDecForm : System.Windows.Forms.Form //20120412 #2806 ファイル暗号化・復号化機能を追加
    {
        #region 定数
        /// <summary>
        /// Description text for the output-folder dialog opened by odOpenFalderDialog.
        /// </summary>
        private const string FOLDER_DIALOG_MSG = "フォルダを指定してください。";
        private const string DEFALUT_FILEPASS = @"C:\Windows";
        /// <summary>
        /// Start folder for the open-file dialog and first value of the remembered source folder;
        /// getInitialDirectory falls back to it when the remembered folder is gone or cannot be
        /// checked.
        /// </summary>
        private const string DLG_OPEN_INITIAL_DIR = @"C:\";                 // 20120612 万が一変換元ファイルがない時用
        private const string DLG_OPEN_FILTER = "すべてのファイル(*.*)|*.*";  // ファイルの種類
        private const int DLG_OPEN_FILTER_IDX = 1;                          // コントロールで最初に表示するフィルタの番号
        /// <summary>
        /// Compared with Path.GetExtension through string.Equals, which is case-sensitive, so
        /// blnChkExtension counts only an exact ".packed" ending as encrypted.
        /// </summary>
        private const string ENC_EXTENSION = ".packed";                     // 暗号化ファイルの拡張子
        /// <summary>
        /// Separates dropped paths while getDoitFilePass joins them into strBefAllFileList;
        /// setDragDropFile splits on it again.
        /// </summary>
        private const char FILE_DELIMITER = ';';                            // ファイル名の区切り文字
        #endregion

        #region 変数
        /// <summary>
        /// Set by frmOpenPassWord only when the password window returns OK, and passed unchanged to
        /// the library in EncryptFile and DecryptFile.
        /// </summary>
        private string strHkPassWord = String.Empty;                        // 入力したパスワード
        /// <summary>
        /// Parent folder of the first source chosen through a dialog; the open-file dialog starts
        /// there and the source-folder dialog preselects it.
        /// </summary>
        private string strBefInitialDirectory = DLG_OPEN_INITIAL_DIR;       // 変換元ファイルの初期ディレクトリ
        /// <summary>
        /// Set true by every selection path and false after a successful run or a failed check; it
        /// drives the source labels and is the first condition blnInputCheck tests.
        /// </summary>
        private bool blnBefFileList = false;                        // 変換元ファイルリストあり
        /// <summary>
        /// Accumulator for getDoitFilePass; cleared at the start of each drop before the dropped
        /// items are walked.
        /// </summary>
        private string strBefAllFileList = String.Empty;            // 変換元ファイルリスト(全てのファイルが入る)
        /// <summary>
        /// First array handed to the library. From the file dialog it holds bare file names; from
        /// the folder dialog it holds paths starting at the selected folder's name, with subfolder
        /// entries ending in a backslash.
        /// </summary>
        private string[] strBefFileList = new string[0];            // 変換元ファイルリスト
        private bool blnAftFilePass = false;                        // 変換後ファイルパスあり
        private string strAftFilePass = String.Empty;               // 変換後ファイルパス
        /// <summary>
        /// Exists only while EncryptFile or DecryptFile runs; aes_evtProgress checks it for null,
        /// so progress reports outside a run are dropped.
        /// </summary>
        private fmProgress fmPrg = null;                            // 進捗画面
        /// <summary>
        /// Assigned by dispFailList on its own thread; EncryptFile waits in a loop until this field
        /// is no longer null.
        /// </summary>
        private frmEncriptFailList frmFailList = null;              // 暗号化失敗リスト
        /// <summary>
        /// Full paths matching strBefFileList entry for entry; used for the existence and extension
        /// checks and passed to the library.
        /// </summary>
        private string[] strBefFileListFull = new string[0];        // 変換元ファイルリスト
        #endregion

        #region 画面部品
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grbAutoRun;
        public System.Windows.Forms.Button btnFileSelect;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblExportWording1;
        public System.Windows.Forms.Button btnEnc;
        public System.Windows.Forms.Button btnDec;
        public System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblFileListView;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblFolderView;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.Button btnFolderOpen;
        private System.Windows.Forms.Label lblFileListViewPass;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblFolderViewPass;
        public System.Windows.Forms.Button btnFolderSelect;
        #endregion

        #region 列挙
        /// <summary>
        /// 暗号化・復号化の区分
        /// </summary>
        private enum EM_EncDecKbn : int
        {
            /// <summary>
            /// Only used to pick a case in blnChkExtension's switch; each button handler passes its
            /// own value.
            /// </summary>
            EM_EncKbn = 80,
            EM_DecKbn = 96,
        }

        /// <summary>
        /// ファイル・フォルダの区分
        /// </summary>
        private enum EM_FileKbn : int
        {
            /// <summary>
            /// Returned by chkFileKbn for a path that is neither an existing file nor an existing
            /// folder, which getDoitFilePass then skips.
            /// </summary>
            EM_NotKbn = 0,
            EM_FileKbn = 1,
            EM_FolderKbn = 2,
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public FileEncDecForm()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 開始時に呼ばれるイベント
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">イベントパラメータ</param>
        private void FileEncDecForm_Load(object sender, System.EventArgs e)
        {
            //画面初期化
            InitialForm();
        }

        /// <summary>
        /// ドラッグドロップイベント(ドラッグオーバー)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileEncDecForm_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //マウスドラッグでファイル選択
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Copy is offered only for drags that carry file paths; any other data keeps the
                // default effect, so it cannot be dropped.
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// ドラッグドロップイベント(ドラッグエンター)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileEncDecForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //マウスドラッグでファイル選択
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Same rule as the DragOver handler; the grbAutoRun group box also uses this
                // handler for its own DragEnter.
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// ドラッグドロップイベント(ドラッグドロップ)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileEncDecForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //マウスドラッグでファイルを選択したセットします。
            if (e.Data == null)
            {
                // With no data the current selection is left untouched.
                return;
            }
            setDragDropFile(e);
        }

        /// <summary>
        /// ファイル選択ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFileOpen_Click(object sender, System.EventArgs e)
        {
            //ファイルオープンダイアログを開いて対象ファイルを取得し設定
            string[] strOpenPass = new string[0];
            string[] strOpenPassFull = new string[0];

            // On Cancel or No nothing below runs, so the previous selection, its flag and its
            // label all stay as they were.
            if (opOpneFileDialog(ref strOpenPass, ref strOpenPassFull) == DialogResult.OK)
            {
                strBefFileList = strOpenPass;                               // 選択した変換元ファイルリストを格納
                strBefFileListFull = strOpenPassFull;                       // 選択した変換元ファイルリストを格納
                blnBefFileList = true;                                      // 選択済にします
                dspFileListOnView();                                        // コントロールに選択済であるという表示をします
            }
        }

        /// <summary>
        /// フォルダ選択押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFolderSelect_Click(object sender, System.EventArgs e)
        {
            //ファイルオープンダイアログを開いて対象ファイルを取得し設定
            string[] strOpenPass = new string[0];
            string[] strOpenPassFull = new string[0];

            // opOpenFolderDialog returns No when the user declines a drive-root run, the scan
            // fails or the folder holds nothing; the old selection then stays.
            if (opOpenFolderDialog(ref strOpenPass, ref strOpenPassFull) == DialogResult.OK)
            {
                strBefFileList = strOpenPass;                               // 選択した変換元ファイルリストを格納
                strBefFileListFull = strOpenPassFull;                       // 選択した変換元ファイルリストを格納
                blnBefFileList = true;                                      // 選択済にします
                dspFileListOnView();                                        // コントロールに選択済であるという表示をします
            }
        }

        /// <summary>
        /// フォルダ選択(後処理ファイル保存場所選択) ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFolderOpen_Click(object sender, System.EventArgs e)
        {
            //後処理ファイル保存場所を選択してコントロールに保存先を表示
            string strFilePass = String.Empty;
            // Preselects the previous output folder; before the first choice an empty string is
            // passed as the dialog's SelectedPath.
            if (strAftFilePass != String.Empty)
            {
                strFilePass = strAftFilePass;
            }

            //フォルダ選択ダイアログを開いて対象ファイルを取得し設定
            if (odOpenFalderDialog(ref strFilePass) == DialogResult.OK)
            {
                strAftFilePass = strFilePass;                            // 選択した後份処理ファイル保存先を格納
                blnAftFilePass = true;                                   // 選択済にします
                dspFileListOnView();                                        // コントロールに選択済であるという表示をします
            }
        }

        /// <summary>
        /// 暗号化ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEnc_Click(object sender, System.EventArgs e)
        {
            //内部処理
            bool blnRtn = blnInputCheck(EM_EncDecKbn.EM_EncKbn);            // 暗号化は暗号化する時のファイルをチェックする。
            // A failed check has already shown its own warning and may have cleared a flag, so the
            // labels are refreshed to hide the dropped selection.
            if (blnRtn.Equals(false))
            {
                dspFileListOnView();                                        // 単純に今指定しているファイルを表示しているだけ。
                return;
            }

            //入力有無チェックOKなら暗号化を実行(パスワードを入力してもらう)
            bool blnOpenPassWord;
            // Closing or cancelling the password window ends the click without running anything.
            blnOpenPassWord = frmOpenPassWord();
            if (blnOpenPassWord.Equals(true))
            {
                //執行暗号
                ccaCrypt.Net.ccaCryptNet.eReturnValue eRtn = EncryptFile();

                //執行結果

                switch (eRtn)
                {
                    // Each failure case returns with the selection flag unchanged, so the user can
                    // retry with the same files.
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_OutOfMemory:
                        MessageBox.Show("ファイルが多すぎます。\nファイルを減らしてみてください", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Parameter:
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Unknown: //these two return value are same message box.
                        MessageBox.Show("ファイルの暗号化処理に失敗しました。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    // Any value not listed above is also reported as success.
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_OK:
                    default:
                        MessageBox.Show("ファイルを暗号化しました。" + Environment.NewLine + "暗号化したファイル保存先：" + strAftFilePass, "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Only the flag is cleared; the arrays keep their contents, but
                        // blnInputCheck refuses to run until a new selection sets the flag again.
                        blnBefFileList = false;                             // 暗号化成功したのでクリアする
                        dspFileListOnView();
                        break;
                }
            }
        }

        /// <summary>
        /// 復号化ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDec_Click(object sender, System.EventArgs e)
        {
            //内部処理
            bool blnRtn = blnInputCheck(EM_EncDecKbn.EM_DecKbn);            // 復号化は暗号化されているファイルを正しく選択しているかチェックする。
            if (blnRtn.Equals(false))
            {
                dspFileListOnView();                                        // 単純に今指定しているファイルを表示しているだけ。
                return;
            }

            //入力有無チェックOKなら暗号化を実行(パスワードを入力してもらう)
            bool blnOpenPassWord;
            blnOpenPassWord = frmOpenPassWord();
            if (blnOpenPassWord.Equals(true))
            {
                //執行複合
                ccaCrypt.Net.ccaCryptNet.eReturnValue eRtn = DecryptFile();

                //執行結果
                switch (eRtn)
                {
                    // Failure cases here leave the switch with the selection flag unchanged; only
                    // the success case below clears it.
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_DecryptedFileIsAlreadyExist:
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_DecryptedFolderIsAlreadyExist:
                        MessageBox.Show("同名のファイルまたはフォルダが存在するため、\n復号化できません。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    // The two signature results get separate messages: the local one is shown as a
                    // wrong password, the global one as a file made with a different product key.
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_PasswordFailLocalSigneture:
                        MessageBox.Show("パスワードが間違っています。\n復号化できません。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_PasswordFailGlobalSigneture:
                        MessageBox.Show("このファイルはお使いの製品の認証鍵と異なる認証鍵で\n作成されています。復号化を中止しました。\n\n本製品の認証鍵に関しては、管理者へ連絡してください。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_InvalidPackFile:
                        MessageBox.Show("このファイルは壊れています。\n復号化できません。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_OutOfMemory:
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Parameter:
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Unknown:    //these return values are same message box.
                        MessageBox.Show("ファイルの復号化処理に失敗しました。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    // As with encryption, an unlisted return value falls through to the success
                    // message.
                    case ccaCrypt.Net.ccaCryptNet.eReturnValue.er_OK:
                    default:
                        MessageBox.Show("ファイルを復号化しました。" + Environment.NewLine + "復号化したファイル保存先：" + strAftFilePass, "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        blnBefFileList = false;                             // 復号化成功したのでクリアする
                        dspFileListOnView();
                        break;
                }
            }
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            //画面終了
            Close();
        }

        /// <summary> 
        /// キー押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileEncDecForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //クローズボタン
            Keys key = e.KeyData;
            // Only F12 is handled. The handler is attached to the form and to the file,
            // folder-select, encrypt, decrypt and close buttons, so F12 works while any of those
            // has focus.
            switch (key)
            {
                case Keys.F12:                                          // クローズ機能
                    // Goes through the same path as a click, but only while the close button is
                    // enabled.
                    if (btnClose.Enabled == true)
                    {
                        btnClose_Click(sender, e);
                    }
                    break;
                default: break;                                         // その他のキーは未使用。
            }
        }
        #region 内部処理

        /// <summary>
        /// 画面初期表示
        /// </summary>
        private void InitialForm()
        {
            // Every flag is false at load, so both label pairs start hidden whatever the designer
            // set.
            dspFileListOnView(); // 初期表示時はコントロールに選択済であるという表示をしないのを強制する。
        }

        /// <summary>
        /// 暗号復号化の変換元ファイル、変換後ファイルは選択済であるという表示をする。
        /// </summary>
        private void dspFileListOnView()
        {
            //selected表記表示
            lblFileListView.Visible = blnBefFileList;
            // Each flag controls two labels: the red "選択済" mark and the path text beside it.
            lblFileListViewPass.Visible = blnBefFileList;
            lblFolderView.Visible = blnAftFilePass;
            lblFolderViewPass.Visible = blnAftFilePass;
        }

        /// <summary>
        /// マウスドラッグでファイル選択時にオブジェクトのファイル名を配列にセットします。
        /// </summary>
        /// <param name="e">DragEventArgs e</param>
        private void setDragDropFile(DragEventArgs e)
        {
            //マウスドラッグでファイルを選択したセットします。
            strBefAllFileList = String.Empty;

            // A drop without file paths changes nothing; a drop with file paths replaces the whole
            // source list.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] strFileList = (string[])e.Data.GetData(DataFormats.FileDrop);

                // Each dropped item may be a file or a folder; a folder is walked recursively into
                // the same accumulator.
                foreach (string strDir in strFileList)                      // 複数ファイルの場合、配下に潜っていくけどヒットしたファイルのみ入る。
                {
                    getDoitFilePass(strDir);                                // strFileはFolderも入ってくる。ドラッグ時にChakして沢山あるときは複数入ってくる。
                }
                // The split returns the collected paths in the order getDoitFilePass appended
                // them.
                strBefFileList = strBefAllFileList.Split(FILE_DELIMITER);   // 読込ファイルの配列化
                blnBefFileList = true;                                      // 選択済にします
                dspFileListOnView();                                        // コントロールに選択済であるという表示をします
            }
        }

        /// <summary>
        /// 指定したパス配下にある全てのファイルパスを取得します。
        /// </summary>
        /// <param name="strDir">パス</param>
        private void getDoitFilePass(string strDir)
        {
            // A path that does not exist (EM_NotKbn) falls to default and adds nothing.
            switch (chkFileKbn(strDir))
            {
                case EM_FileKbn.EM_FolderKbn:
                    // 渡されたディレクトリがフォルダの場合、このフォルダ配下に潜ってファイルが見つかるまで処理を続けます。
                    string[] strFile = Directory.GetFiles(strDir);
                    // The folder's own files are appended before any subfolder is visited, so the
                    // order is depth-first with each folder's files ahead of its subfolders.
                    foreach (string str in strFile)
                    {
                        // The delimiter goes only between entries, so the string never starts with
                        // one; adding "a" and then "b" gives "a;b".
                        if (strBefAllFileList.Trim() != String.Empty)
                        {
                            strBefAllFileList += FILE_DELIMITER.ToString();
                        }
                        strBefAllFileList += str;
                    }

                    // Folders themselves are never added, only the files inside them, so an empty
                    // folder contributes nothing.
                    string[] strFolder = Directory.GetDirectories(strDir);
                    foreach (string str in strFolder)
                    {
                        getDoitFilePass(str);
                    }
                    break;

                case EM_FileKbn.EM_FileKbn:
                    // 渡されたディレクトリがファイルの場合、そのまま格納します。
                    if (strBefAllFileList.Trim() != String.Empty)
                    {
                        strBefAllFileList += FILE_DELIMITER.ToString();
                    }
                    // A dropped file is stored with the path it was dropped with.
                    strBefAllFileList += strDir;
                    break;

                default: break;
            }
        }

        /// <summary>
        /// 指定したパスがフォルダか、ファイルかを判定します。
        /// </summary>
        /// <param name="strValue">ファイルパス</param>
        private EM_FileKbn chkFileKbn(string strValue)
        {
            EM_FileKbn em_Kbn = EM_FileKbn.EM_NotKbn;
            FileAttributes attr;

            // Existence is checked first because File.GetAttributes throws for a missing path.
            if ((File.Exists(strValue) != false) || (Directory.Exists(strValue) != false))
            {
                attr = File.GetAttributes(strValue);
                // The Directory attribute decides: "C:\Data" gives EM_FolderKbn and
                // "C:\Data\a.txt" gives EM_FileKbn.
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    return EM_FileKbn.EM_FolderKbn;
                }
                else
                {
                    return EM_FileKbn.EM_FileKbn;
                }
            }
            return em_Kbn;
        }

        /// <summary>
        /// 配下の全てのフォルダを表示し選択
        /// </summary>
        /// <param name="strFilePass">フォルダ選択結果</param>
        /// <returns>DialogResult.OK-処理成功 ,DialogResult.NO-処理フェール</returns>
        private DialogResult odOpenFalderDialog(ref string strFilePass)
        {
            DialogResult dlgRtn;
            // The dialog is disposed at the end of the using block; its result and path are read
            // before that.
            using (FolderBrowserDialog folderDlg = new FolderBrowserDialog())
            {
                folderDlg.Description = FOLDER_DIALOG_MSG;                  //説明文
                // With the desktop as root the user can browse every drive.
                folderDlg.RootFolder = Environment.SpecialFolder.Desktop;   //ルートフォルダ
                folderDlg.SelectedPath = strFilePass;                       //初期選択フォルダ
                folderDlg.ShowNewFolderButton = true;                       //新フォルダ作成ボタン 有効

                //ダイアログ表示後、処理成功したら変換後ファイルの出力先を返します。
                dlgRtn = folderDlg.ShowDialog(this);
                if (dlgRtn == DialogResult.OK)
                {
                    // The ref parameter and the output-path label change only on OK; on Cancel the
                    // caller keeps its value.
                    strFilePass = folderDlg.SelectedPath;
                    lblFolderViewPass.Text = strFilePass;
                }
            }
            return dlgRtn;
        }

        /// <summary>
        /// 指定したフォルダ配下の全てのファイルを表示し選択
        /// </summary>
        /// <param name="strOpenPass">変換元ファイル配列</param>
        /// <param name="strOpenPassFull">変換元ファイル配列(フルパス)</param>
        /// <returns>DialogResult.OK-処理成功 ,DialogResult.NO-処理フェール</returns>
        private DialogResult opOpenFolderDialog(ref string[] strOpenPass, ref string[] strOpenPassFull)
        {
            DialogResult dlgRtn;
            ArrayList arFileInfo = new ArrayList();
            ArrayList arFileInfoFull = new ArrayList();

            // This notice appears before the dialog on every folder selection, even one that is
            // then cancelled.
            System.Windows.Forms.MessageBox.Show("指定するフォルダ配下にある全てのファイルが対象です。" + Environment.NewLine + "※暗号化・復号化はファイル数によって時間が掛かります。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Information);

            using (FolderBrowserDialog folderDlg = new FolderBrowserDialog())
            {
                folderDlg.Description = "暗号化・復号化を行うフォルダを指定してください。";    //説明文
                folderDlg.RootFolder = Environment.SpecialFolder.Desktop;   //ルートフォルダ
                folderDlg.SelectedPath = strBefInitialDirectory;            //初期選択フォルダ
                folderDlg.ShowNewFolderButton = true;                       //新フォルダ作成ボタン 有効

                //ダイアログ表示後、処理成功したら変換元ファイルパス配列を返します。
                dlgRtn = folderDlg.ShowDialog(this);
                if (dlgRtn == DialogResult.OK)
                {
                    // For a drive root such as "C:\", GetPathRoot returns the same string, so the
                    // two match; "C:\Data" has root "C:\" and passes without the question.
                    string strGetPathRoot = System.IO.Path.GetPathRoot(folderDlg.SelectedPath);
                    if (strGetPathRoot == folderDlg.SelectedPath)
                    {
                            if (System.Windows.Forms.MessageBox.Show
                                ("指定したフォルダがルートドライブ(又は共有フォルダのルート)を\n指定している可能性があります。\n大量な処理が予想されますが、本当に実行しますか？\n\nファイルの数が少ないなど、把握している場合のみ、はいを\n押してください"
                                , "発見伝Select", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.No)
                        {
                            // Declining stops before any scan, so nothing is read and the caller
                            // keeps its old selection.
                            return DialogResult.No;                 //配下のファイル取得処理キャンセル
                        }
                    }

                    // GetFolderToFileList fills both lists in step and, on an exception, has
                    // already shown its message.
                    if (!GetFolderToFileList(folderDlg.SelectedPath, ref arFileInfo, ref arFileInfoFull))
                    {
                        return DialogResult.No;                 //配下のファイル取得処理キャンセル or ファイルシステム転送ファル等による
                    }

                    // The result arrays are set before the empty check, but the caller copies them
                    // into its fields only when this method returns OK.
                    strOpenPass = (string[])arFileInfo.ToArray(typeof(string));
                    strOpenPassFull = (string[])arFileInfoFull.ToArray(typeof(string));

                    // 20120612 フォルダ内のファイルが0件の場合
                    if (strOpenPass.Length == 0)
                    {
                        // A folder with no files and no subfolders yields zero entries and is
                        // refused, because the label and remembered folder below read element 0.
                        MessageBox.Show("暗号化すべきファイルまたはサブフォルダがありません");
                        return DialogResult.No;
                    }

                    // Remembers where the next dialog should open; top-level files are listed
                    // first, so when the folder has any, this is the selected folder itself.
                    strBefInitialDirectory = Path.GetDirectoryName(strOpenPassFull[0]);     // フルパスから親フォルダ取得
                    // One entry shows its name; with two or more, the label shows the
                    // multiple-selection note instead.
                    lblFileListViewPass.Text = strOpenPass[0];
                    if (strOpenPass.Length > 1)
                    {
                        lblFileListViewPass.Text = "※複数ファイル選択";
                    }
                }
            }
            return dlgRtn;
        }

        /// <summary>
        /// ファイルを選択して複数のファイルを配列に設定
        /// OpenFileDialogにて対象ファイルを指定して配列にセットする
        /// （複数ファイル選択を許可）
        /// </summary>
        /// <param name="strOpenPass">変換元ファイル配列</param>
        /// <param name="strOpenPassFull">変換元ファイル配列(フルパス)</param>
        /// <returns>DialogResult.OK-処理成功 ,DialogResult.NO-処理フェール</returns>
        private DialogResult opOpneFileDialog(ref string[] strOpenPass, ref string[] strOpenPassFull)
        {
            DialogResult dlgRtn;
            ArrayList arFileInfo = new ArrayList();
            ArrayList arFileInfoFull = new ArrayList();

            using (OpenFileDialog odlgOpenDlg = new OpenFileDialog())
            {
                // getInitialDirectory may reset the remembered folder to C:\ before the dialog
                // opens.
                odlgOpenDlg.InitialDirectory = getInitialDirectory();
                odlgOpenDlg.Filter = DLG_OPEN_FILTER;
                odlgOpenDlg.FilterIndex = DLG_OPEN_FILTER_IDX;
                // Multiselect lets FileNames return several paths, and CheckFileExists with
                // CheckPathExists makes the dialog reject names that do not exist.
                odlgOpenDlg.Multiselect = true;
                // RestoreDirectory puts the process's current directory back when the dialog
                // closes.
                odlgOpenDlg.RestoreDirectory = true;
                odlgOpenDlg.CheckFileExists = true;
                odlgOpenDlg.CheckPathExists = true;

                //ダイアログ表示後、処理成功したら変換元ファイルパス配列を返します。
                dlgRtn = odlgOpenDlg.ShowDialog(this);
                if (dlgRtn == DialogResult.OK)
                {
                    // The full path and the bare name are added together, so index i in both lists
                    // refers to the same file.
                    foreach (string strFileName in odlgOpenDlg.FileNames)
                    {
                        arFileInfoFull.Add(strFileName);
                        arFileInfo.Add(Path.GetFileName(strFileName));
                    }
                    
                        strOpenPass = (string[])arFileInfo.ToArray(typeof(string));
                        strOpenPassFull = (string[])arFileInfoFull.ToArray(typeof(string));

                        // A dialog that returns OK has at least one name, so element 0 exists
                        // here.
                        strBefInitialDirectory = Path.GetDirectoryName(strOpenPassFull[0]);     // フルパスから親フォルダ取得
                        lblFileListViewPass.Text = strOpenPass[0];
                        if (strOpenPass.Length > 1)
                        {
                            lblFileListViewPass.Text = "※複数ファイル選択";
                        }
                }
            }
            return dlgRtn;
        }

        /// <summary>
        /// 開くべき初期フォルダを返します。
        /// </summary>
        /// <returns>初期化フォルダ</returns>
        private string getInitialDirectory()
        {
            string strResult = String.Empty;
            try
            {
                // Directory.Exists returns false for an empty or inaccessible path; the catch
                // covers exceptions from any other cause.
                if (!Directory.Exists(strBefInitialDirectory))
                {
                    //選択して記憶したフォルダが存在しなかった時は参照不可能だからデフォルト初期化
                    strBefInitialDirectory = DLG_OPEN_INITIAL_DIR;
                }
            }
            catch
            {
                //指定フォルダに依ってアクセス不可のSECが発生。初期化フォルダに設定する
                strBefInitialDirectory = DLG_OPEN_INITIAL_DIR;
            }
            finally
            {
                // The finally block assigns the result whether the check passed, failed or threw,
                // so the dialog always gets either the remembered folder or C:\.
                strResult = strBefInitialDirectory;
            }
            return strResult;
        }

        /// <summary>
        /// ボタン押下時に必須項目がセットされているかチェックします。
        /// </summary>
        /// <returns>チェック結果(true-OK, false-要修正)</returns>
        private bool blnInputCheck(EM_EncDecKbn em_Kbn)
        {
            // Stays false unless every source entry and the output folder pass.
            bool blnResult = false;

            //必須項目のファイル選択チェック
            if (blnBefFileList.Equals(false))
            {
                MessageBox.Show("変換するファイルが選択されていません。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Entries whose short name ends in a backslash are folder entries from the folder
                // dialog and skip the file checks; every other entry must exist and have the
                // expected extension. For example, "Docs\Sub\" is skipped and "Docs\a.txt" is
                // checked.
                for (int idx = 0; idx < strBefFileListFull.Length; idx++) // フルパスに変えたので'\\' && ファイル存在チェックを追加
                {
                    if (strBefFileList[idx][strBefFileList[idx].Length - 1] != '\\')
                    {
                        // 無くなるはずは無いけど念押しで最後にもファイル存在チェック
                        if (File.Exists(strBefFileListFull[idx]).Equals(false))
                        {
                            MessageBox.Show("変換するファイルが存在しません。" + Environment.NewLine + "ファイルを選択し直してください。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Clearing the flag makes the caller's label refresh hide the
                            // selection and forces the user to choose again.
                            blnBefFileList = false;
                            return blnResult;
                        }
                        // ファイルパスが配列化しているので各ファイルの拡張子を判定する
                        if (blnChkExtension(strBefFileListFull[idx], em_Kbn).Equals(false))
                        {
                            // blnChkExtension has already named the file that failed.
                            blnBefFileList = false;
                            return blnResult;
                        }
                    }
                }

                //必須項目のファイル保存先選択チェック
                if (blnAftFilePass.Equals(false))
                {
                    MessageBox.Show("暗号化・復号化したファイルの保存先が選択されていません。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    //無くなるはずは無いけど念押しで,
                    //フォルダ存在チェック
                    if (Directory.Exists(strAftFilePass).Equals(false))
                    {
                        MessageBox.Show("暗号化・復号化したファイルの保存先が存在しません。" + Environment.NewLine + "フォルダを選択し直してください。", "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        blnAftFilePass = false;
                    }
                    else
                    {
                        // チェック完了
                        blnResult = true;
                    }
                }
            }
            return blnResult;
        }

        /// <summary>
        /// ファイルパスから拡張子を判定し暗号化・復号化しているかチェックする
        /// </summary>
        /// <param name="strFilePath">変換元ファイルパス</param>
        /// <param name="em_kbn">暗号化・復号化ファイルの区分</param>
        /// <returns>処理結果(true-処理OK, false-変換元ファイルが暗号化・復号化されているかチェック結果NG)</returns>
        private bool blnChkExtension(string strFilePath, EM_EncDecKbn em_kbn)
        {
            //変数を初期化し、処理成功を想定してチェックする
            bool blnResult = true;

            // Encryption stops on any file that already ends in ".packed", and decryption stops on
            // any file that does not. So "a.txt" passes for encryption and "a.txt.packed" fails,
            // and the reverse holds for decryption.
            switch (em_kbn)
            {
                case EM_EncDecKbn.EM_EncKbn://暗号化ファイルチェック
                    if (System.IO.Path.GetExtension(strFilePath).Equals(ENC_EXTENSION))
                    {
                        MessageBox.Show("既に暗号化しているファイルが含まれています。" + Environment.NewLine + "ファイル名：" + strFilePath, "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        blnResult = false;
                    }
                    break;
                case EM_EncDecKbn.EM_DecKbn://復号化ファイルチェック
                    if (!System.IO.Path.GetExtension(strFilePath).Equals(ENC_EXTENSION))
                    {
                        MessageBox.Show("暗号化していないファイルが含まれています。" + Environment.NewLine + "ファイル名：" + strFilePath, "発見伝Select", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        blnResult = false;
                    }
                    break;
                // Any other value keeps the initial true.
                default: break;
            }

            return blnResult;
        }

        /// <summary>
        /// パスワードの入力
        /// パスワード画面を開きパスワード入力。閉じられたらフォローする。
        /// </summary>
        /// <returns>true-パスワード入力後、false-閉じられた</returns>
        private bool frmOpenPassWord()
        {
            //初期化と処理成果の想定
            bool blnResult = false;
            //パスワード画面
            using (fmPassWord frmPassWord = new fmPassWord())
            {
                //画面を開きパスワード入力
                if (frmPassWord.ShowDialog() == DialogResult.OK)
                {
                    // On Cancel the field keeps whatever it held before, but the caller does not
                    // start a run.
                    strHkPassWord = frmPassWord.GetInputPassWord();
                    blnResult = true;                                   // NotCancel
                }

                // パスワード画面をファイル暗号化・復号化実行するまで表示し続けない
                frmPassWord.Close();
                // Closing the window and pumping messages lets it disappear and lets this form
                // repaint before the long run starts.
                Application.DoEvents();
            }

            return blnResult;
        }

        /// <summary>
        /// ccaCrypt.Netの暗号化処理メインを呼び出します
        /// </summary>
        private ccaCrypt.Net.ccaCryptNet.eReturnValue EncryptFile()
        {
            //排他処理を前提に暗号化処理の為の変数を作る戻り値用そ初期化
            ccaCrypt.Net.ccaCryptNet.eReturnValue eRtn = ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Unknown;

            //暗号化処理の為の変数を作る
            ccaCrypt.Net.ccaCryptNet aes = new ccaCrypt.Net.ccaCryptNet();
            // Progress reports go to aes_evtProgress, which writes into fmPrg; the finally block
            // removes the subscription again.
            aes.evtProgress += new ccaCrypt.Net.ccaCryptNet.delProgress(aes_evtProgress);

            try
            {
                // The form is disabled for the run so the DoEvents calls of the progress reports
                // cannot start another button handler. The finally block enables it again.
                this.Enabled = false;

                // 進捗画面を表示
                fmPrg = new fmProgress();
                // The progress window opens at this form's position and is owned by it.
                fmPrg.DesktopLocation = this.DesktopLocation;
                fmPrg.pMsg = "初期化中";
                fmPrg.pValue = 0;
                fmPrg.Show(this);

                //カーソルを待機にする
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // The work copies keep the selected names and paths while both fields are rebuilt
                // below to hold only the entries that pass the length check.
                string[] tmpstrBefFileList = new string[strBefFileList.Length];
                string[] wkstrBefFileListFull = new string[strBefFileListFull.Length];
                strBefFileList.CopyTo( tmpstrBefFileList, 0 );
                strBefFileListFull.CopyTo( wkstrBefFileListFull, 0 );
                for ( int i = 0 ; i < strBefFileList.Length ;i++)
                {
                    strBefFileList[i] = null;
                    strBefFileListFull[i] = null;
                }
                strBefFileList = new string[0];
                strBefFileListFull = new string[0];

                MethodInvoker delDlgErrInfomation = null; 

                // Kept entries are appended to both fields in their original order and together,
                // so the arrays stay aligned.
                for ( int i = 0 ; i < wkstrBefFileListFull.Length ; i++ )
                {
                    // パス260文字制限のガード（復号化処理は260文字未満が前提）
                    // 復号化コードに一時ファイルを作る関係上、後尾25文字を足しこんでOCBとして扱う。
                    if ( wkstrBefFileListFull[i].Length + 25 >= 260)
                    {
                        // For example, a full path of 235 characters gives 235 + 25 = 260 and
                        // lands here, while one of 234 gives 259 and is kept.
                        dumpStr("EncryptFile(): [" + wkstrBefFileListFull[i] + "] このファイルは260文字を超えます。無視");
                        try
                        {
                            System.IO.File.Delete( wkstrBefFileListFull[i] );
                        }
                        catch ( Exception e )
                        {
                            dumpStr( "EncryptFile(): [" + wkstrBefFileListFull[i] + "] 削除失敗 例外[" + e.Message + "]");
                        }

                        // The failure list opens once per run on its own thread. This thread pumps
                        // messages and sleeps 100 ms between checks until dispFailList has set the
                        // field, so the window exists before the first path is added.
                        if (frmFailList == null)
                        {
                            Thread thForm = new Thread(new ThreadStart(dispFailList));
                            thForm.Start();
                            while (frmFailList == null)
                            {
                                Application.DoEvents();
                                Thread.Sleep(100);
                            }
                            dumpStr( "EncryptFile(): [" + wkstrBefFileListFull[i] + "] 画面表示した(Start)");
                        }
                       
                        // The delegate is built once and reads the loop variable i only when it
                        // runs; Invoke runs it synchronously on this form's thread, so it always
                        // sees the current index.
                        if ( delDlgErrInfomation == null )
                        {
                            delDlgErrInfomation = delegate()
                            {
                                if (frmFailList != null)
                                {
                                    frmFailList.addMsg(wkstrBefFileListFull[i]);
                                    dumpStr("EncryptFile(): [" + wkstrBefFileListFull[i] + "] 文字追加した");
                                }
                            };
                        }
                        // 入れすぎでフォームが壊れるかもしれないのでInvokeさせる。
                        this.Invoke ( delDlgErrInfomation );

                        // A skipped entry is never appended, so the library does not see it.
                        continue;
                    }

                    Array.Resize<string>(ref strBefFileList, strBefFileList.Length + 1);
                    Array.Resize<string>(ref strBefFileListFull, strBefFileListFull.Length + 1);

                    strBefFileList[strBefFileList.Length - 1] = tmpstrBefFileList[i];
                    strBefFileListFull[strBefFileListFull.Length - 1] = wkstrBefFileListFull[i];
                }

                // Only the kept entries reach the library, together with the output folder, the
                // password from frmOpenPassWord and a fixed name string.
                eRtn = aes.doEncryptFromFiles(strBefFileList, strBefFileListFull, strAftFilePass, strHkPassWord, "ccaCrypt.Net");
            }
            catch (Exception ex)
            {
                // After an exception eRtn is still er_Unknown, so the caller shows its failure message
                // after this one.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // The finally block runs after success or an exception alike, so the cursor, the
                // enabled state and the progress window are always reset.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                this.Enabled = true;
                fmPrg.Close();
                fmPrg.Dispose();
                fmPrg = null;

                // Removing the handler through a new delegate works because delegates with the
                // same target and method compare equal.
                aes.evtProgress -= new ccaCrypt.Net.ccaCryptNet.delProgress(aes_evtProgress);
                aes.Dispose();
                aes = null;
                // Forces a full collection once the library object has been released.
                System.GC.Collect();
            }

            return eRtn;
        }


        /// <summary>
        /// ccaCrypt.Netの復号化メインを呼び出します
        /// </summary>
        private ccaCrypt.Net.ccaCryptNet.eReturnValue DecryptFile()
        {
            //排他処理を前提に暗号化処理の為の変数を作る戻り値用そ初期化
            ccaCrypt.Net.ccaCryptNet.eReturnValue eRtn = ccaCrypt.Net.ccaCryptNet.eReturnValue.er_Unknown;

            //暗号化処理の為の変数を作る
            ccaCrypt.Net.ccaCryptNet aes = new ccaCrypt.Net.ccaCryptNet();
            // Same setup as EncryptFile: a new library object per run, with its progress routed to
            // the shared progress window.
            aes.evtProgress += new ccaCrypt.Net.ccaCryptNet.delProgress(aes_evtProgress);

            try
            {
                // Disabled for the run, as in EncryptFile.
                this.Enabled = false;

                // 進捗画面を表示
                fmPrg = new fmProgress();
                fmPrg.DesktopLocation = this.DesktopLocation;
                fmPrg.pMsg            = "初期化中";
                fmPrg.pValue          = 0;
                fmPrg.Show(this);

                //カーソルを待機にする
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Decryption gets only the full-path array, with no length filtering, plus the
                // output folder, the password and the same fixed name string.
                eRtn = aes.doDecryptFromFiles(strBefFileListFull, strAftFilePass, strHkPassWord, "ccaCrypt.Net");
            }
            catch (Exception ex)
            {
                // eRtn is still er_Unknown here, so the caller shows its generic failure message
                // after this one.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                this.Enabled = true;
                fmPrg.Close();
                fmPrg.Dispose();
                fmPrg = null;

                aes.evtProgress -= new ccaCrypt.Net.ccaCryptNet.delProgress(aes_evtProgress);
                aes.Dispose();
                aes = null;
                System.GC.Collect();
            }

            return eRtn;
        }

        /// <summary>
        /// 進捗画面へ暗号/復号化の進捗状況を表示する
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="currentCount"></param>
        /// <param name="fName"></param>
        private void aes_evtProgress(int totalCount, int currentCount, string fName )
        {
            //執行前なら処理しない
            if (fmPrg == null)
            {
                // The library may report before the window exists or after it is closed; such
                // calls do nothing.
                return;
            }
            // For example, totalCount 8 and currentCount 3 give the text "3/8 " plus the file name
            // and the value (int)(3.0 / 8 * 100) = 37.
            fmPrg.pMsg = currentCount + "/" + totalCount + " " + fName;
            // With a zero total the bar keeps its previous value instead of converting a
            // non-finite quotient to int.
            if (totalCount != 0)
            {
                fmPrg.pValue = (int)((double)currentCount / totalCount * 100);
            }

            // プログレスバー更新
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// DLLが項目を返すのを契機に処理する
        /// </summary>
        private void dispFailList()
        {

            // A second call while a list is open does nothing, so only one list window exists at a
            // time.
            if (frmFailList != null)
            {
                return;
            }

            frmFailList = new frmEncriptFailList();
            // ShowDialog blocks this background thread until the user closes the list; the field
            // is then cleared, so a later long path opens a new window.
            frmFailList.ShowDialog();
            frmFailList.Dispose();
            frmFailList = null;
        }


        /// <summary>
        /// 配下を探索してファイルパスを取得します。
        /// 暗号処理の為のファイル配列として返します。
        /// </summary>
        /// <param name="strPass">探索するフォルダ</param>
        /// <param name="strFilePass">選択フォルダ名から始まるパス</param>
        /// <param name="strFilePassFull">配下にあるファイル・フォルダ(フルパス)</param>
        /// <returns>true-取得成功, false-取得失敗</returns>
        private bool GetFolderToFileList(string strPass, ref ArrayList strFilePass, ref ArrayList strFilePassFull)
        {
            // Becomes true only after every folder has been read.
            bool bRtn = false;
            try
            {
                //自身に連動して使用不可になる機能配下の全フォルダパスを取得。
                this.Enabled = false;

                // 選択フォルダ名の開始位置(ルート指定時は先頭)
                int intNameIdx = strPass.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                // For a drive root such as "C:\", the index after the last separator is 3, the
                // full length, so 0 is used and short paths keep the drive prefix.
                if (intNameIdx >= strPass.Length)
                {
                    intNameIdx = 0;
                }

                // Top-level files are listed first, before any subfolder entry.
                string[] dictFiles = Directory.GetFiles(strPass, "*", System.IO.SearchOption.TopDirectoryOnly);
                foreach (string strLine in dictFiles)
                {
                    // Pumps messages so the window stays responsive during a large scan; the form
                    // is disabled, so clicks are not processed meanwhile.
                    Application.DoEvents();
                    strFilePassFull.Add(strLine);
                    strFilePass.Add(strLine.Substring(intNameIdx).Replace(Path.DirectorySeparatorChar, '\\'));
                }

                // AllDirectories returns every nested folder in one call, so each folder's files
                // are then read with TopDirectoryOnly and no file is listed twice.
                string[] dictSubFolders = Directory.GetDirectories(strPass, "*", System.IO.SearchOption.AllDirectories);
                foreach (string strLine in dictSubFolders)
                {
                    dictFiles = Directory.GetFiles(strLine, "*", System.IO.SearchOption.TopDirectoryOnly);

                    // The folder itself is added too: its full path without a trailing separator
                    // and its short path with a trailing backslash, which blnInputCheck uses to
                    // skip file checks.
                    strFilePassFull.Add(strLine);
                    strFilePass.Add(strLine.Substring(intNameIdx).Replace(Path.DirectorySeparatorChar, '\\') + "\\");

                    foreach (string strFile in dictFiles)
                    {
                        Application.DoEvents();
                        strFilePassFull.Add(strFile);
                        strFilePass.Add(strFile.Substring(intNameIdx).Replace(Path.DirectorySeparatorChar, '\\'));
                    }
                }
                dictFiles = null;
                dictSubFolders = null;
                bRtn = true;
            }
            catch (Exception ex)
            {
                // Any exception during the scan, such as a folder that cannot be read, makes the
                // whole scan fail and is shown. The lists may already be partly filled, but the
                // caller then returns No and does not use them.
                MessageBox.Show(ex.Message);
                // The finally block re-enables the form after this, whether the scan succeeded or
                // not.
                bRtn = false;
            }
            finally
            {
                // 排他解除
                this.Enabled = true;
            }
            return bRtn;
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="buf"></param>
        public void dumpStr( string buf )
        {
        }
        #endregion

        #region 画面部品の初期化処理
        /// <summary>
        /// 画面部品の初期化処理
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only on an explicit Dispose, not when
            // the call comes from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileEncDecForm));
            this.grbAutoRun = new System.Windows.Forms.GroupBox();
            this.btnFolderSelect = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.lblFileListViewPass = new System.Windows.Forms.Label();
            this.lblFileListView = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblExportWording1 = new System.Windows.Forms.Label();
            this.btnFileSelect = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnEnc = new System.Windows.Forms.Button();
            this.btnDec = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblFolderViewPass = new System.Windows.Forms.Label();
            this.lblFolderView = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnFolderOpen = new System.Windows.Forms.Button();
            this.grbAutoRun.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbAutoRun
            // 
            this.grbAutoRun.Controls.Add(this.btnFolderSelect);
            this.grbAutoRun.Controls.Add(this.label6);
            this.grbAutoRun.Controls.Add(this.lblFileListViewPass);
            this.grbAutoRun.Controls.Add(this.lblFileListView);
            this.grbAutoRun.Controls.Add(this.label3);
            this.grbAutoRun.Controls.Add(this.lblExportWording1);
            this.grbAutoRun.Controls.Add(this.btnFileSelect);
            this.grbAutoRun.Controls.Add(this.label1);
            this.grbAutoRun.Location = new System.Drawing.Point(12, 12);
            this.grbAutoRun.Name = "grbAutoRun";
            this.grbAutoRun.Size = new System.Drawing.Size(460, 129);
            this.grbAutoRun.TabIndex = 10;
            this.grbAutoRun.TabStop = false;
            this.grbAutoRun.Text = "暗号化・復号化変換元ファイル選択";
            this.grbAutoRun.DragEnter += new System.Windows.Forms.DragEventHandler(this.FileEncDecForm_DragEnter);
            // 
            // btnFolderSelect
            // 
            this.btnFolderSelect.Location = new System.Drawing.Point(148, 63);
            this.btnFolderSelect.Name = "btnFolderSelect";
            this.btnFolderSelect.Size = new System.Drawing.Size(105, 24);
            this.btnFolderSelect.TabIndex = 12;
            this.btnFolderSelect.TabStop = false;
            this.btnFolderSelect.Text = "フォルダ選択";
            this.btnFolderSelect.UseVisualStyleBackColor = true;
            this.btnFolderSelect.Click += new System.EventHandler(this.btnFolderSelect_Click);
            this.btnFolderSelect.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 101);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 12);
            this.label6.TabIndex = 114;
            this.label6.Text = "ファイルパス：";
            // 
            // lblFileListViewPass
            // 
            this.lblFileListViewPass.AutoSize = true;
            this.lblFileListViewPass.Location = new System.Drawing.Point(76, 101);
            this.lblFileListViewPass.Name = "lblFileListViewPass";
            this.lblFileListViewPass.Size = new System.Drawing.Size(21, 12);
            this.lblFileListViewPass.TabIndex = 113;
            this.lblFileListViewPass.Text = "C:\\";
            this.lblFileListViewPass.Visible = false;
            // 
            // lblFileListView
            // 
            this.lblFileListView.AutoSize = true;
            this.lblFileListView.ForeColor = System.Drawing.Color.Red;
            this.lblFileListView.Location = new System.Drawing.Point(413, 50);
            this.lblFileListView.Name = "lblFileListView";
            this.lblFileListView.Size = new System.Drawing.Size(41, 12);
            this.lblFileListView.TabIndex = 112;
            this.lblFileListView.Text = "選択済";
            this.lblFileListView.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(275, 59);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(127, 11);
            this.label3.TabIndex = 109;
            this.label3.Text = "ファイル・フォルダを選択します";
            // 
            // lblExportWording1
            // 
            this.lblExportWording1.AutoSize = true;
            this.lblExportWording1.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblExportWording1.Location = new System.Drawing.Point(275, 46);
            this.lblExportWording1.Name = "lblExportWording1";
            this.lblExportWording1.Size = new System.Drawing.Size(108, 11);
            this.lblExportWording1.TabIndex = 108;
            this.lblExportWording1.Text = "暗号化／復号化を行う";
            // 
            // btnFileSelect
            // 
            this.btnFileSelect.Location = new System.Drawing.Point(148, 33);
            this.btnFileSelect.Name = "btnFileSelect";
            this.btnFileSelect.Size = new System.Drawing.Size(105, 24);
            this.btnFileSelect.TabIndex = 11;
            this.btnFileSelect.Text = "ファイル選択";
            this.btnFileSelect.UseVisualStyleBackColor = true;
            this.btnFileSelect.Click += new System.EventHandler(this.btnFileOpen_Click);
            this.btnFileSelect.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 12);
            this.label1.TabIndex = 61;
            this.label1.Text = "変換元ファイルを選択";
            // 
            // btnEnc
            // 
            this.btnEnc.Location = new System.Drawing.Point(12, 238);
            this.btnEnc.Name = "btnEnc";
            this.btnEnc.Size = new System.Drawing.Size(105, 24);
            this.btnEnc.TabIndex = 30;
            this.btnEnc.Text = "暗号化";
            this.btnEnc.UseVisualStyleBackColor = true;
            this.btnEnc.Click += new System.EventHandler(this.btnEnc_Click);
            this.btnEnc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            // 
            // btnDec
            // 
            this.btnDec.Location = new System.Drawing.Point(123, 238);
            this.btnDec.Name = "btnDec";
            this.btnDec.Size = new System.Drawing.Size(105, 24);
            this.btnDec.TabIndex = 31;
            this.btnDec.Text = "復号化";
            this.btnDec.UseVisualStyleBackColor = true;
            this.btnDec.Click += new System.EventHandler(this.btnDec_Click);
            this.btnDec.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(367, 238);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 24);
            this.btnClose.TabIndex = 32;
            this.btnClose.Text = "閉じる(F12)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.lblFolderViewPass);
            this.groupBox1.Controls.Add(this.lblFolderView);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.btnFolderOpen);
            this.groupBox1.Location = new System.Drawing.Point(12, 153);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 72);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "暗号化・復号化変換後の出力先フォルダ選択";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(64, 12);
            this.label7.TabIndex = 120;
            this.label7.Text = "ファイルパス：";
            // 
            // lblFolderViewPass
            // 
            this.lblFolderViewPass.AutoSize = true;
            this.lblFolderViewPass.Location = new System.Drawing.Point(76, 45);
            this.lblFolderViewPass.Name = "lblFolderViewPass";
            this.lblFolderViewPass.Size = new System.Drawing.Size(21, 12);
            this.lblFolderViewPass.TabIndex = 119;
            this.lblFolderViewPass.Text = "D:\\";
            this.lblFolderViewPass.Visible = false;
            // 
            // lblFolderView
            // 
            this.lblFolderView.AutoSize = true;
            this.lblFolderView.ForeColor = System.Drawing.Color.Red;
            this.lblFolderView.Location = new System.Drawing.Point(413, 24);
            this.lblFolderView.Name = "lblFolderView";
            this.lblFolderView.Size = new System.Drawing.Size(41, 12);
            this.lblFolderView.TabIndex = 118;
            this.lblFolderView.Text = "選択済";
            this.lblFolderView.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label5.Location = new System.Drawing.Point(273, 31);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(132, 11);
            this.label5.TabIndex = 117;
            this.label5.Text = "ファイルの出力先を選択します";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label4.Location = new System.Drawing.Point(273, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(99, 11);
            this.label4.TabIndex = 116;
            this.label4.Text = "暗号化／復号化した";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 12);
            this.label2.TabIndex = 115;
            this.label2.Text = "変換後の出力先フォルダ";
            // 
            // btnFolderOpen
            // 
            this.btnFolderOpen.Location = new System.Drawing.Point(146, 18);
            this.btnFolderOpen.Name = "btnFolderOpen";
            this.btnFolderOpen.Size = new System.Drawing.Size(105, 24);
            this.btnFolderOpen.TabIndex = 21;
            this.btnFolderOpen.Text = "出力先フォルダ";
            this.btnFolderOpen.UseVisualStyleBackColor = true;
            this.btnFolderOpen.Click += new System.EventHandler(this.btnFolderOpen_Click);
            // 
            // FileEncDecForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 274);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDec);
            this.Controls.Add(this.btnEnc);
            this.Controls.Add(this.grbAutoRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FileEncDecForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "発見伝Select - ファイル暗号復号化";
            this.Load += new System.EventHandler(this.FileEncDecForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FileEncDecForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FileEncDecForm_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FileEncDecForm_KeyDown);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.FileEncDecForm_DragOver);
            this.grbAutoRun.ResumeLayout(false);
            this.grbAutoRun.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
