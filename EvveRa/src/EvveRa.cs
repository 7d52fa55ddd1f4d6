/*
 * Decides whether a run is allowed by pairing values kept under one LocalMachine registry subkey
 * with two fixed-offset fields read from a file in a given folder. EvveRa_Licence can first run
 * setRegKey. Its setters each open or create the subkey and write an encrypted or zero-filled
 * value only when reading that value throws. It then calls getLicence, which reads the file
 * through getDLLdata and passes the two strings to chkLicence. chkLicence accepts a 16-character
 * field that is not all spaces; otherwise it passes when the registry day value or the file's date
 * lies within 14 days of today.
 */
using System;
using System.IO;

using System.Text;
using Microsoft.Win32;

using ccaCryptIF;

namespace EvveRa
{


	//**********************************************************************
	// 機　能　　：	認証ロジックを呼び出す
	// 引　数　　：	なし
	// 戻り値　　：	なし
	//**********************************************************************

	/// <summary>
	/// 認証ロジックを呼び出す
	/// </summary>
	public class EvveRa : IDisposable
	{

		//**********************************************************************
		// 共通定数定義
		//**********************************************************************
		// レジストリパス
		static private string CNS_REGISTRY_SUBKEY = @"SOFTWARE\ZenveTo\発見伝";

		// 暗号化キー
		public static byte[] cryptKey = {
                                    (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,
                                    (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00,   (byte)0x00};

		// クッキー名前
		static private string CNS_REGISTRY_KEY1 = "cockie01";

		// クッキー回数取得名
		static private string CNS_REGISTRY_KEY2 = "cockie02";

		// 認証シード１
		static private string CNS_REGISTRY_KEY3 = "AuthSeed1";

		// 認証シード２
		static private string CNS_REGISTRY_KEY4 = "AuthSeed2";

		// 認証文字
		static private string CNS_REGISTRY_KEY5 = "AuthString";

		// インストール日付
		static private string CNS_REGISTRY_KEY7 = "StartDateTime";

		// インストールファイル名
		static private string CNS_FAKE_ENC_NAME = "DaltaBex.dll";
		
		// インストール日付
		static private long CNS_INSDATE_START_COL = 592;
		/// <summary>
		/// The file field at offset 592 is read as 20 ASCII bytes, and chkLicence rejects any date
		/// string whose length differs, so an unread, empty value fails.
		/// </summary>
		static private int CNS_INSDATE_LENGTH = 20;

		// 認証文字
		static private long CNS_CRTKEY_START_COL = 616;
		/// <summary>
		/// 16 bytes are read at offset 616, which leaves a 4-byte gap after the date field ends at
		/// 592+20=612; the same length sizes the zero-filled seed values written to the registry.
		/// </summary>
		static private int CNS_CRTKEY_LENGTH = 16;
		//**********************************************************************
		// デストラクタ
		//**********************************************************************
		//**********************************************************************
		// 機　能　　：	デストラクタ
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		~EvveRa()
		{
			// Disposeメソッド呼出
			Dispose();
		}

		//**********************************************************************
		// 機　能　　：	リソースの解放を行う
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		public void Dispose()
		{
		}

		//**********************************************************************
		// 機　能　　：	認証ロジックの呼び出し
		// 引　数　　：	strAppPass	:	実行ファイルパス
		//				strDllPath	:	ライセンスファイルパス
		//				blnInitial	:	初期値設定チェック
		// 戻り値　　：	true:正常/false:異常
		//**********************************************************************
		/// <summary>
		/// 認証ロジックを呼び出す
		/// </summary>
		/// <param name="strAppPass">実行ファイルパス</param>
		/// <param name="strDLLPath">ライセンスファイルパス</param>
		/// <param name="blnInitial">初期値設定チェック</param>
		/// <returns>True:正常/False:異常</returns>
		public bool EvveRa_Licence(string strAppPass, string strDLLPath, bool blnInitial)
		{
			// 戻り値(ここではデフォルトでfalseをセット)
			bool result = false;

			// 初期値設定がTrueの場合にはレジストリを更新
			if (blnInitial.Equals(true))
			{
				// Registry setup has to run before getLicence because chkLicence reads the
				// cockie01 value that setOpenDay may write.
				setRegKey(strAppPass);
			}

			// 実行ファイルパスとライセンスファイルパスを元に認証ロジック実行
			result = getLicence(strDLLPath);
			return result;
		}

		//**********************************************************************
		// 機　能　　：	レジストリの書き込み
		// 引　数　　：	strPass	:	実行ファイルパス
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// レジストリに値を書き込む
		/// </summary>
		/// <param name="strPass">実行ファイルパス</param>
		private void setRegKey(string strPass)
		{
			// Each setter opens and closes the subkey itself, so none depends on another having
			// run; of these values, only cockie01 from setOpenDay is read back by chkLicence.
			setOpenNum();
			setOpenDay();
			setInstallDate();

			// 認証用シード1
			setAutherticationSeedNo1();
			// 認証用シード2
			setAutherticationSeedNo2();
			// 認証用文字列
			setAutherticationChar();
		}

		//**********************************************************************
		// 機　能　　：	クッキー回数の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// クッキー回数の設定
		/// </summary>
		private void setOpenNum()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(
														CNS_REGISTRY_SUBKEY,
														true);
			// OpenSubKey returns null when the subkey is absent, in which case it is created;
			// every setter repeats this pattern.
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			// The read result is discarded; the value is written only if GetValue or the Byte[]
			// cast throws.
			try
			{
				// 取得したレジストリを丸める
				Byte[] buf = (Byte[])subKey.GetValue(
					CNS_REGISTRY_KEY2);
			}
			catch
			{
				// A fixed integer is stored as its 4 BitConverter bytes, in machine byte order,
				// after encryption.
				int nOpenNum = (int)-0x333333A6;
				Byte[] arByte1 = BitConverter.GetBytes(nOpenNum);
				Byte[] arByte2 = null;

				using (ccaCryptIF.ccaCryptIF ccaIF = new ccaCryptIF.ccaCryptIF())
				{
					// The key is set on the ccaCryptIF instance before encrypting, and the output
					// buffer takes the size the library reports for the 4-byte input rather than
					// the input length.
					ccaIF.ccaLib_setKey(cryptKey);
					int bufSize = ccaIF.ccaLib_getEncryptionBufferSize(arByte1.Length);
					arByte2 = new byte[bufSize];
					ccaIF.ccaLib_getEncryption(arByte1, arByte1.Length, arByte2);
				}

				subKey.SetValue(
					CNS_REGISTRY_KEY2,
					arByte2,
					RegistryValueKind.Binary);
			}
			finally
			{
				// finally closes the key on both the read path and the write path.
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	利用可能日数の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// 利用可能日数の設定
		/// </summary>
		private void setOpenDay()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(CNS_REGISTRY_SUBKEY, true);
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			try
			{
				// 取得したレジストリを丸める
				Byte[] buf = (Byte[])subKey.GetValue(
					CNS_REGISTRY_KEY1);
			}
			catch
			{
				// 現在時刻から起動回数書き込み
				TimeSpan nowTimeSpan;
				// Days since 1970-01-01 are turned into seconds; for example, day 20000 gives
				// 1,728,000,000. The product fits an int up to day 24855.
				int nOpenDay = 0;
				nowTimeSpan = DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
				nOpenDay = nowTimeSpan.Days * 24 * 60 * 60;
				// XOR with a fixed mask; chkLicence applies the same mask, and because XOR is its
				// own inverse this restores the seconds value.
				nOpenDay = nOpenDay ^ (int)-0x33333334;
				Byte[] arByte1 = BitConverter.GetBytes(nOpenDay);
				Byte[] arByte2 = null;

				using (ccaCryptIF.ccaCryptIF ccaIF = new ccaCryptIF.ccaCryptIF())
				{
					ccaIF.ccaLib_setKey(cryptKey);
					int bufSize = ccaIF.ccaLib_getEncryptionBufferSize(arByte1.Length);
					arByte2 = new byte[bufSize];
					ccaIF.ccaLib_getEncryption(arByte1, arByte1.Length, arByte2);
				}

				// Stored as binary under cockie01; this is the value chkLicence decrypts.
				subKey.SetValue(CNS_REGISTRY_KEY1,
					arByte2,
					RegistryValueKind.Binary);
			}
			finally
			{
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	インストール日付の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		///	インストール日付の設定
		/// </summary>
		private void setInstallDate()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(CNS_REGISTRY_SUBKEY, true);
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			try
			{
				// 取得したレジストリを丸める
				Byte[] buf = (Byte[])subKey.GetValue(
					CNS_REGISTRY_KEY7);
			}
			catch
			{
				// レジストリに書き込む時間セット(yyyyMMddHHmmssfff)
				string strInstDate = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
				// The 17-character yyyyMMddHHmmssfff stamp is converted with the default encoding;
				// digits take one byte each, so 17 bytes are encrypted.
				Byte[] arByte1 = Encoding.Default.GetBytes(strInstDate);
				Byte[] arByte2 = null;

				using (ccaCryptIF.ccaCryptIF ccaIF = new ccaCryptIF.ccaCryptIF())
				{
					ccaIF.ccaLib_setKey(cryptKey);
					int bufSize = ccaIF.ccaLib_getEncryptionBufferSize(arByte1.Length);
					arByte2 = new byte[bufSize];
					ccaIF.ccaLib_getEncryption(arByte1, arByte1.Length, arByte2);
				}

				subKey.SetValue(
					CNS_REGISTRY_KEY7,
					arByte2,
					RegistryValueKind.Binary);
			}
			finally
			{
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	認証用シード1の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// 認証用シード1の設定
		/// </summary>
		private void setAutherticationSeedNo1()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(
												CNS_REGISTRY_SUBKEY,
												true);
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			try
			{
				// 取得したレジストリを丸める
				Byte[] buf = (Byte[])subKey.GetValue(
					CNS_REGISTRY_KEY3);
			}
			catch
			{
				// The seed is 16 zero bytes, sized by CNS_CRTKEY_LENGTH.
				subKey.SetValue(
					CNS_REGISTRY_KEY3,
					new Byte[CNS_CRTKEY_LENGTH],
					RegistryValueKind.Binary);
			}
			finally
			{
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	認証用シード2の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// 認証用シード2の設定
		/// </summary>
		private void setAutherticationSeedNo2()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(
												CNS_REGISTRY_SUBKEY,
												true);
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			try
			{
				// 取得したレジストリを丸める
				Byte[] buf = (Byte[])subKey.GetValue(
					CNS_REGISTRY_KEY4);
			}
			catch
			{
				// Same zero-filled 16-byte value as seed 1, stored under AuthSeed2.
				subKey.SetValue(
					CNS_REGISTRY_KEY4,
					new Byte[CNS_CRTKEY_LENGTH],
					RegistryValueKind.Binary);
			}
			finally
			{
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	認証用文字列の設定
		// 引　数　　：	なし
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// 認証用文字列の設定
		/// </summary>
		private void setAutherticationChar()
		{
			// レジストリパス取得
			RegistryKey subKey = Registry.LocalMachine.OpenSubKey(
												CNS_REGISTRY_SUBKEY,
												true);
			if (subKey == null)
			{
				// サブキーを作成する
				subKey = Registry.LocalMachine.CreateSubKey(
					CNS_REGISTRY_SUBKEY);
			}
			// ToString on the read value throws when GetValue returns null for a missing name,
			// which sends control to the catch and writes a single zero byte.
			try
			{
				// 認証用文字列の値を取得
				string tmp = subKey.GetValue(
					CNS_REGISTRY_KEY5).ToString();
			}
			catch
			{
				subKey.SetValue(
					CNS_REGISTRY_KEY5,
					new Byte[1],
					RegistryValueKind.Binary);
			}
			finally
			{
				subKey.Close();
			}
		}

		//**********************************************************************
		// 機　能　　：	認証ロジック本体
		// 引　数　　：	appPath:実行ファイルパス
		// 戻り値　　：	True:正常/False:異常
		//**********************************************************************
		/// <summary>
		/// 認証ロジック本体
		/// </summary>
		/// <param name="strDLLPath">実行ファイルパス</param>
		/// <returns>True:正常/False:異常</returns>
		private bool getLicence(string strDLLPath)
		{
			// Both strings start empty and stay empty if getDLLdata fails, which makes chkLicence
			// return false at its length check.
			bool result = false;
			string installDate = string.Empty;
			string CRT = string.Empty;
			
			// 最終インストール情報とライセンスファイル情報を取得
			getDLLdata(strDLLPath, ref installDate, ref CRT);

			// 認証開始
			result = chkLicence(installDate, CRT);

			return result;
		}

		//**********************************************************************
		// 機　能　　：	CNS_FAKE_ENC_NAMEよりインストール日付と認証文字を取得
		// 引　数　　：	appPath:アプリケーションパス
		//				installDate:インストール日付
		//				CRT:認証文字
		// 戻り値　　：	なし
		//**********************************************************************
		/// <summary>
		/// CNS_FAKE_ENC_NAMEよりインストール日付と認証文字を取得
		/// </summary>
		/// <param name="appPath">アプリケーションパス</param>
		/// <param name="installDate">インストール日付</param>
		/// <param name="CRT">認証文字</param>
		private void getDLLdata(string appPath, ref string installDate, ref string CRT)
		{
			// Any exception, including a missing file, is swallowed here, leaving installDate and
			// CRT as the caller passed them.
			try
			{
				// ファイルパスセット
				string path = appPath + @"\" + CNS_FAKE_ENC_NAME;
			
				// ファイルストリームオブジェクト生成
				// 読み込み専用で使用しないのでModifyはRead指定
				FileStream fs = new FileStream(path, FileMode.Open,
					FileAccess.Read, FileShare.Read);
				// Reads the date field and then the key field from fixed offsets. If the file is
				// short, Read fills fewer bytes and the rest of the buffer stays zero, so each
				// decoded ASCII string still has its full length.
				try
				{
                    // インストール日付取得処理
				    byte[] buffer = new byte[CNS_INSDATE_LENGTH];
					fs.Seek(
						CNS_INSDATE_START_COL,
						SeekOrigin.Begin);
					fs.Read(
						buffer,
						0,
						CNS_INSDATE_LENGTH);
					installDate = Encoding.ASCII.GetString(buffer);

					// 認証文字取得処理
					buffer = new byte[CNS_CRTKEY_LENGTH];
					fs.Seek(
						CNS_CRTKEY_START_COL,
						SeekOrigin.Begin);
					fs.Read(
						buffer,
						0,
						CNS_CRTKEY_LENGTH);
					// chkLicence compares CRT against 16 spaces, so a field of spaces counts as
					// not yet authenticated.
					CRT = Encoding.ASCII.GetString(buffer);

				}
				finally
				{
					fs.Close();
					fs.Dispose();
				}
			}
			catch
			{
			}
		}

		//**********************************************************************
		// 機　能　　：	認証文字とインストール日付のチェック
		// 引　数　　：	installDate:インストール日付
		//				CRT:認証文字
		// 戻り値　　：	True:正常/False:異常
		//**********************************************************************
		/// <summary>
		/// 認証文字とインストール日付のチェック
		/// </summary>
		/// <param name="installDate">インストール日付</param>
		/// <param name="CRT">認証文字</param>
		/// <returns>True:正常/False:異常</returns>
		private bool chkLicence(string installDate, string CRT)
		{
			// 戻り値
			bool result = false;

			// インストール日付のフォーマットが正しくない場合には早期リターン
			if (installDate.Length != CNS_INSDATE_LENGTH)
			{ 
				// After any successful read, getDLLdata yields a 20-character date, which passes
				// this check; the empty default fails.
				return false;  
			}

			// インストール日付がnullでない場合
			if (!String.IsNullOrEmpty(installDate))
			{
				// 認証用文字列がnullでない場合(認証済み)
				if (!CRT.CompareTo("                ").Equals(0))
				{
					// 正常
					result = true;
					// Any CRT other than exactly 16 spaces returns true without checking dates.
					return result;
				}

				// 認証用文字列がnullの場合
				else
				{
					// 解凍後データ
					int openNum = 0;
					// 解凍後データ(起動回数)
					int openDay = 0;
					// 現在日付
					TimeSpan nowTimeSpan =
						DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
					// レジストリから読み込んだ時刻データ
					Byte[] buf = null;

					// レジストリパス取得
					RegistryKey subKey =
						Registry.LocalMachine.OpenSubKey(CNS_REGISTRY_SUBKEY, false);
					// レジストリからクッキーを取得
					buf = (Byte[])subKey.GetValue(CNS_REGISTRY_KEY1);
					// The key is opened read-only and closed right after cockie01 is fetched,
					// before decryption.
					subKey.Close();

					// 解凍処理
						Byte[] arByte2 = null;
						string strValue = "";
												
						using (ccaCryptIF.ccaCryptIF ccaIF = new ccaCryptIF.ccaCryptIF())
						{
							ccaIF.ccaLib_setKey(cryptKey);
							// The decryption buffer takes the size the library reports for the
							// stored bytes, and the first 4 decrypted bytes are read back as the
							// int written by setOpenDay.
							int bufSize = ccaIF.ccaLib_getDecryptionBufferSize(buf, buf.Length);
							arByte2 = new byte[bufSize];
							ccaIF.ccaLib_getDecryption(buf, buf.Length, arByte2);
							strValue = BitConverter.ToInt32(arByte2, 0).ToString();
						}

						// The int passes through ToString and TryParse, which succeeds for the
						// text of any int, so openNum always receives the decrypted value.
						if (Int32.TryParse(strValue, out openNum))
						{
							// 解凍後データ(起動回数)を取得
							openNum = openNum ^ (int)-0x33333334;
							// Undoing the XOR gives seconds since 1970, and dividing by 86400
							// gives the stored day. For example, with stored day 20000 and today
							// 20010, openDay is 15-10=5 and is accepted; with today 20015 it is 0
							// and rejected.
							openNum = openNum / 24 / 60 / 60;	// 日に変換

							// 解凍後データと現在時刻を比較
							openDay = 15 - Math.Abs(nowTimeSpan.Days - openNum);
						}


					// 現在時刻とレジストリに書かれているインストール日付を比較
					int installDay = 0;
					TimeSpan installTimeSpan;
					DateTime parsedDateTime;

					// After Trim, the 20-character field must be exactly the 14 digits of
					// yyyyMMddHHmmss. Otherwise ParseExact throws, and no caller here catches it.
					string subStr = installDate.Trim();
					parsedDateTime = DateTime.ParseExact(subStr, "yyyyMMddHHmmss", null);
					installTimeSpan =
						parsedDateTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
					// The same 15-day window as openDay, measured from the file's date; a date 3
					// days away in either direction gives 12. Either window passing is enough, and
					// 15 means the same day.
					installDay = 15 - Math.Abs(nowTimeSpan.Days - installTimeSpan.Days);

					// 認証日付チェック
					if (	(1 <= openDay && openDay <= 15)
						||	(1 <= installDay && installDay <= 15))
					{
						// 正常
						result = true;
					}
				}
			}

			// 戻り値
			return result;
		}
	}
}
