/*
 * Reads, writes and deletes an application's settings in the Windows registry, and every accessor
 * works under HKEY_LOCAL_MACHINE; only delRegAll also touches HKEY_CURRENT_USER. Each public
 * method first gets a RegistryKey from a private helper. The get-style helpers open an existing
 * key for writing and throw NullReferenceException with NOT_REGISTRY_MSG when it is absent. The
 * set-style helpers call CreateSubKey, which builds the path if needed. Most values are binary
 * arrays in the application's own key, while the live drive policies are DWORDs in system keys
 * with binary copies kept in the application's key.
 */
using System;
using Microsoft.Win32;

public static class InstallReg
{
    /// <summary>
    /// The application's own key. INSTALL_PASS_REG_PATH, AUTO_RUN_PATH_BK, USB_NOT_WRITE_PATH_BK,
    /// DEVICE_ENABLE_PATH, DVD_WRITE_PATH_BK, RESERVE_PATH and SECURE_VIEW_PATH hold this same
    /// text. All of their values therefore share one key, and every value name across those groups
    /// must stay distinct, or one setter would overwrite another's data.
    /// </summary>
    private const string CCA_HAKKEN_REG_PATH = @"SOFTWARE\ZenveTo\発見伝";

    /// <summary>
    /// These names are read back through (byte[]) casts and written with RegistryValueKind.Binary.
    /// The numbering skips 6 and 8, and the getter and setter suffixes follow the constant numbers.
    /// </summary>
    private const string CNS_REGISTRY_KEY1 = "cockie01";
    private const string CNS_REGISTRY_KEY2 = "cockie02";
    private const string CNS_REGISTRY_KEY3 = "AuthSeed1";
    private const string CNS_REGISTRY_KEY4 = "AuthSeed2";
    private const string CNS_REGISTRY_KEY5 = "AuthString";
    private const string CNS_REGISTRY_KEY7 = "StartDateTime";
    private const string CNS_REGISTRY_KEY9 = "DateTime";

    /// <summary>
    /// Every value in this group is read back as byte[] except Work, which setRegWork stores as a
    /// string.
    /// </summary>
    private const string SELECT_USB_PERMISSION_KEY = "USBPermission";   // 接続を許可するUSB機器
    private const string SELECT_FORMOPEN_KEY = "FormOpen";              // あとで実行する
    private const string SELECT_WORK_KEY = "Work";                      // 作業領域
    private const string SELECT_LOG_KEY = "Water";                      // ログ蓄積
    private const string SELECT_SENDER_MAIL_KEY = "SenderMail";         // 送信元Eメールアドレス
    private const string SELECT_SEND_MAIL_KEY = "SendMail";             // 宛先Eメールアドレス
    private const string SELECT_SEND_SERVER_KEY = "SendServer";         // SMTPサーバー名
    private const string SELECT_AUTHENTICATION_FLG_KEY = "AuthenticationFlg";   // SMTP（送信）の認証方法
    private const string SELECT_MAIL_ACCOUNT_KEY = "MailAccount";       // Eメールアカウント
    private const string SELECT_MAIL_PASSWORD_KEY = "MailPassWord";     // Eメールパスワード
    private const string SELECT_SEND_PORT_KEY = "SendPort";             // SMTPポート番号

    /// <summary>
    /// The Pork accessors and all the del* methods for mail settings open the key through this
    /// constant. Because its text matches CCA_HAKKEN_REG_PATH, they reach the same key that the
    /// mail setters write.
    /// </summary>
    private const string INSTALL_PASS_REG_PATH = @"SOFTWARE\ZenveTo\発見伝";
    private const string PORK = "Pork";
    private const string PORK_TIME = "PorkTime";

    // USBチェック
    private const string AUTO_RUN_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer";
    /// <summary>
    /// The live value sits in the Explorer policy key outside the application's key and is read and
    /// written as a DWORD. Its binary backup goes into the application's key under the same value
    /// name.
    /// </summary>
    private const string AUTO_RUN_REG_NO_DRIVE_TYPE_KEY = "NoDriveTypeAutoRun";
    private const string AUTO_RUN_PATH_BK = @"SOFTWARE\ZenveTo\発見伝";
    /// <summary>
    /// The backup get, set and delete methods pass AUTO_RUN_REG_NO_DRIVE_TYPE_KEY, not this
    /// constant, so the two strings must keep identical text for backup and live names to match.
    /// </summary>
    private const string AUTO_RUN_REG_NO_DRIVE_TYPE_KEY_BK = "NoDriveTypeAutoRun";
    /// <summary>
    /// A system key outside the application's key. setRegUsbNotWrite creates it through
    /// CreateSubKey if it is missing, while the getter and delete method throw when it is absent.
    /// </summary>
    private const string USB_NOT_WRITE_PATH =
        @"System\CurrentControlSet\Control\StorageDevicePolicies";
    private const string USB_NOT_WRITE_KEY = "WriteProtect";
    private const string USB_NOT_WRITE_PATH_BK = @"SOFTWARE\ZenveTo\発見伝";
    /// <summary>
    /// This constant is never referenced. The backup methods use USB_NOT_WRITE_KEY, which holds the
    /// same text.
    /// </summary>
    private const string USB_NOT_WRITE_KEY_BK = "WriteProtect";

    /// <summary>
    /// The Mouse value is stored as Binary in the application's key. Its layout is decided by the
    /// callers.
    /// </summary>
    private const string DEVICE_ENABLE_PATH = @"SOFTWARE\ZenveTo\発見伝";
    private const string DEVICE_ENABLE_KEY = "Mouse";

    // DVD書き込みチェック
    private const string DVD_WRITE_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer";
    /// <summary>
    /// The same Explorer policy key as AUTO_RUN_PATH, so NoCDBurning and NoDriveTypeAutoRun live
    /// side by side and are opened by separate but equal helpers.
    /// </summary>
    private const string DVD_WRITE_KEY = "NoCDBurning";
    /// <summary>
    /// The two floppy paths are service keys. Both are read and written through the single value
    /// name FD_WRITE_KEY as a DWORD, so only the key path tells them apart.
    /// </summary>
    private const string FD_BUILTIN_WRITE_PATH = @"SYSTEM\CurrentControlSet\Services\Flpydisk";
    private const string FD_USB_WRITE_PATH = @"SYSTEM\CurrentControlSet\Services\Sfloppy";
    private const string FD_WRITE_KEY = "Start";
    private const string DVD_WRITE_PATH_BK = @"SOFTWARE\ZenveTo\発見伝";
    private const string DVD_WRITE_KEY_BK = "NoCDBurning";
    /// <summary>
    /// Written only by setRegDvdWrite_Bk2 and setRegDvdWrite_Bk3. No getter or single-value delete
    /// uses them here, so delRegAll's subtree removal is what clears them.
    /// </summary>
    private const string DVD_WRITE_KEY_BK2 = "Start1";
    private const string DVD_WRITE_KEY_BK3 = "Start2";

    //プレビュー有効
    private const string RESERVE_PATH = @"SOFTWARE\ZenveTo\発見伝";
    /// <summary>
    /// setRegReseve writes the same array under all three names, and delRegReserve removes all
    /// three.
    /// </summary>
    private const string RESERVE_KEY1 = "PIC01";
    private const string RESERVE_KEY2 = "PIC02";
    private const string RESERVE_KEY3 = "PIC03";

    private const string SECURE_VIEW_PATH = @"SOFTWARE\ZenveTo\発見伝";
    private const string SECURE_VIEW_KEY = "viewer";

    /// <summary>
    /// Shared by every get-style helper. The text is the same whichever key is missing, so the
    /// exception alone does not say which path failed.
    /// </summary>
    private const string NOT_REGISTRY_MSG = "レジストリが用意されていません。";

    /// <summary>
    /// Opens the application's key through getRegCcaHakkendenTarget, which throws if the key is
    /// absent. It then casts the raw value. A missing value gives null from GetValue and therefore
    /// null here, and a value stored with a non-binary kind makes the cast throw
    /// InvalidCastException. The other getCnsRegistryKey methods and the mail getters follow the
    /// same pattern.
    /// </summary>
    public static byte[] getCnsRegistryKey1()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY1);
    }

    public static byte[] getCnsRegistryKey2()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY2);
    }

    public static byte[] getCnsRegistryKey3()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY3);
    }

    public static byte[] getCnsRegistryKey4()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY4);
    }

    public static byte[] getCnsRegistryKey5()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY5);
    }

    /// <summary>
    /// Pairs with setCnsRegistryKey7, which stores StartDateTime as Binary. Any date encoding
    /// inside the bytes belongs to the caller.
    /// </summary>
    public static byte[] getCnsRegistryKey7()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY7);
    }

    public static byte[] getCnsRegistryKey9()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(CNS_REGISTRY_KEY9);
    }

    /// <summary>
    /// setRegSecureList writes without an explicit kind. SetValue infers Binary from a byte[], so
    /// this cast still matches what was stored.
    /// </summary>
    public static byte[] getRegSecureList()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_USB_PERMISSION_KEY);
    }

    /// <summary>
    /// The FormOpen value is also written without a kind, and the inferred Binary makes the byte[]
    /// cast hold.
    /// </summary>
    public static byte[] getRegFormOpen()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_FORMOPEN_KEY);
    }

    public static string getRegWork()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        // ToString is called on the raw value; an absent Work value returns null.
        return rk.GetValue(SELECT_WORK_KEY)?.ToString();
    }

    /// <summary>
    /// Reads the value named Water. The name must match SELECT_LOG_KEY exactly, since that constant
    /// is what setRegLogFlg writes.
    /// </summary>
    public static byte[] getRegLogFlg()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_LOG_KEY);
    }

    /// <summary>
    /// The mail settings are all kept as raw bytes, so turning them into text or numbers is up to
    /// the caller. An unset setting comes back as null rather than as an empty array.
    /// </summary>
    public static byte[] getRegSenderMail()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_SENDER_MAIL_KEY);
    }

    public static byte[] getRegSendMail()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_SEND_MAIL_KEY);
    }

    public static byte[] getRegSendServer()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_SEND_SERVER_KEY);
    }

    public static byte[] getRegAuthenticationFlg()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_AUTHENTICATION_FLG_KEY);
    }

    public static byte[] getRegMailAccount()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_MAIL_ACCOUNT_KEY);
    }

    public static byte[] getRegMailPassWord()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_MAIL_PASSWORD_KEY);
    }

    /// <summary>
    /// The port is stored as a byte array, not as a DWORD, so reading it needs the same byte layout
    /// the caller used when writing.
    /// </summary>
    public static byte[] getRegSendPort()
    {
        RegistryKey rk = getRegCcaHakkendenTarget();
        return (byte[])rk.GetValue(SELECT_SEND_PORT_KEY);
    }

    /// <summary>
    /// ポーク情報を取得する
    /// </summary>
    /// <returns>ポーク情報</returns>
    public static byte[] getPork()
    {
        // Uses getRegInstallPassTarget. Its path has the same text as the application's key, so
        // Pork shares the key with the licence values.
        RegistryKey rk = getRegInstallPassTarget();
        return (byte[])rk.GetValue(PORK);
    }

    /// <summary>
    /// ポーク回数を取得する
    /// </summary>
    /// <returns>ポーク回数</returns>
    public static byte[] getPorkTime()
    {
        RegistryKey rk = getRegInstallPassTarget();
        return (byte[])rk.GetValue(PORK_TIME);
    }

    /// <summary>
    /// USBの判定情報を取得する
    /// </summary>
    /// <returns>USBの判定情報</returns>
    public static int getNoDriveTypeAutoRun()
    {
        // The (int) cast unboxes the raw value. If NoDriveTypeAutoRun is absent, GetValue returns
        // null and unboxing throws NullReferenceException, the same type the helper throws for a
        // missing key. A value stored as binary or QWORD throws InvalidCastException instead.
        RegistryKey rk = getRegAutoRunTarget();
        return (int)rk.GetValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY);
    }

    /// <summary>
    /// USBの判定情報のバックアップ情報を取得する
    /// </summary>
    /// <returns>USBの判定情報</returns>
    public static byte[] getNoDriveTypeAutoRun_Bk()
    {
        // Same value name as the live policy but a different key. This copy lives in the
        // application's key and is cast to byte[], so an absent backup returns null instead of
        // throwing.
        RegistryKey rk = getRegAutoRunBkTarget();
        return (byte[])rk.GetValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY);
    }

    /// <summary>
    /// USBの書き込み判定情報を取得する
    /// </summary>
    /// <returns>USBの書き込み判定情報</returns>
    public static int getRegUsbNotWrite()
    {
        // Reads WriteProtect as a DWORD from StorageDevicePolicies. If that key does not exist
        // yet, the helper throws with NOT_REGISTRY_MSG even when the application's own key is
        // present.
        RegistryKey rk = getRegUsbNotWriteTarget();
        return (int)rk.GetValue(USB_NOT_WRITE_KEY);
    }

    /// <summary>
    /// USBの書き込み判定のバックアップ情報を取得する
    /// </summary>
    /// <returns>USBの書き込み判定情報</returns>
    public static byte[] getRegUsbNotWrite_Bk()
    {
        // The backup is passed USB_NOT_WRITE_KEY and read from the application's key as bytes.
        RegistryKey rk = getRegUsbNotWriteBkTarget();
        return (byte[])rk.GetValue(USB_NOT_WRITE_KEY);
    }

    /// <summary>
    /// デバイスの使用状態（規制/非規制）を取得する
    /// </summary>
    /// <returns>デバイスの使用状態</returns>
    public static byte[] getRegDeviceEnable()
    {
        // An absent Mouse value gives null. A missing application key throws before the read.
        RegistryKey rk = getDeviceEnableTarget();
        return (byte[])rk.GetValue(DEVICE_ENABLE_KEY);
    }

    /// <summary>
    /// DVDの書き込み判定情報を取得する
    /// </summary>
    /// <returns>DVDの書き込み判定情報</returns>
    public static int getRegDvdWrite()
    {
        // Unboxes a DWORD just as getNoDriveTypeAutoRun does, so an unset NoCDBurning throws
        // rather than returning a default.
        RegistryKey rk = getDvdWriteTarget();
        return (int)rk.GetValue(DVD_WRITE_KEY);
    }

    /// <summary>
    /// 内蔵FDDの書き込み判定情報を取得する
    /// </summary>
    /// <returns>内蔵FDDの書き込み判定情報</returns>
    public static int getRegInnerFDWrite()
    {
        // Reads the Start DWORD of the built-in floppy service key. A machine without that service
        // key throws with NOT_REGISTRY_MSG.
        RegistryKey rk = getFDBuiltinWriteTarget();
        return (int)rk.GetValue(FD_WRITE_KEY);
    }

    /// <summary>
    /// USBFDDの書き込み判定情報を取得する
    /// </summary>
    /// <returns>USBFDDの書き込み判定情報</returns>
    public static int getRegUSBFDWrite()
    {
        // The same value name as the built-in floppy read, but taken from the USB floppy service
        // key.
        RegistryKey rk = getFDUSBWriteTarget();
        return (int)rk.GetValue(FD_WRITE_KEY);
    }

    /// <summary>
    /// DVDの書き込み判定情報のバックアップ情報を取得する
    /// </summary>
    /// <returns>DVDの書き込み判定情報</returns>
    public static byte[] getRegDvdWrite_Bk()
    {
        // Reads only the NoCDBurning backup. The Start1 and Start2 backups have no reader in this
        // class.
        RegistryKey rk = getDvdWriteBkTarget();
        return (byte[])rk.GetValue(DVD_WRITE_KEY_BK);
    }

    /// <summary>
    /// プレビュー有効
    /// </summary>
    /// <returns>プレビュー有効</returns>
    public static byte[] getRegSecureView()
    {
        RegistryKey rk = getRegSecureViewTarget();
        return (byte[])rk.GetValue(SECURE_VIEW_KEY);
    }

    /// <summary>
    /// setRegCcaHakkendenTarget uses CreateSubKey, so this works even before the key exists. A null
    /// array makes SetValue throw ArgumentNullException. With the explicit Binary kind, a
    /// same-named value of another kind is replaced.
    /// </summary>
    public static void setCnsRegistryKey1(byte[] cockie01)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(CNS_REGISTRY_KEY1, cockie01, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey2(byte[] cockie02)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(CNS_REGISTRY_KEY2, cockie02, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey3(byte[] authSeed1)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(CNS_REGISTRY_KEY3, authSeed1, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey4(byte[] authSeed2)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(CNS_REGISTRY_KEY4, authSeed2, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey5(byte[] authString)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(CNS_REGISTRY_KEY5, authString, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey7(byte[] startDateTime)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();
        // Writes StartDateTime as Binary. The caller decides the byte encoding, and
        // getCnsRegistryKey7 returns it unchanged.
        oRegistryKey.SetValue(CNS_REGISTRY_KEY7, startDateTime, RegistryValueKind.Binary);
    }

    public static void setCnsRegistryKey9(byte[] dataTime)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();
        // Stores under the name DateTime, which is different from the StartDateTime value written
        // by setCnsRegistryKey7.
        oRegistryKey.SetValue(CNS_REGISTRY_KEY9, dataTime, RegistryValueKind.Binary);
    }

    /// <summary>
    /// 接続許可USBをレジストリに書込む
    /// </summary>
    /// <param name="bytSecureList">バイナリ列</param>
    public static void setRegSecureList(byte[] bytSecureList)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        // No kind is given, so SetValue picks Binary from the byte[] type. The stored result is
        // the same as with an explicit RegistryValueKind.Binary.
        oRegistryKey.SetValue(SELECT_USB_PERMISSION_KEY, bytSecureList);
    }

    /// <summary>
    /// あとで実行するをレジストリに書込む
    /// </summary>
    /// <param name="bytFormOpen">バイナリ列</param>
    public static void setRegFormOpen(byte[] bytFormOpen)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_FORMOPEN_KEY, bytFormOpen);
    }

    /// <summary>
    /// 作業領域をレジストリに書込む
    /// </summary>
    /// <param name="strWork">文字列</param>
    public static void setRegWork(string strWork)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        // A string argument is stored as REG_SZ. getRegWork reads it back through ToString, so the
        // text round-trips, and a null argument makes SetValue throw ArgumentNullException.
        oRegistryKey.SetValue(SELECT_WORK_KEY, strWork);
    }

    /// <summary>
    /// ログ蓄積をレジストリに書込む
    /// </summary>
    /// <param name="bytLogFlg">バイナリ列</param>
    public static void setRegLogFlg(byte[] bytLogFlg)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        // Binary is inferred from the byte[] argument, which matches the byte[] cast in
        // getRegLogFlg.
        oRegistryKey.SetValue(SELECT_LOG_KEY, bytLogFlg);
    }

    /// <summary>
    /// 送信元Eメールアドレスをレジストリに書込む
    /// </summary>
    /// <param name="strValue">文字列</param>
    public static void setRegSenderMail(byte[] strValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        // The mail setters all write explicit Binary values into the application's key. The
        // matching del* methods remove each value individually without touching the others.
        oRegistryKey.SetValue(SELECT_SENDER_MAIL_KEY, strValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// 宛先Eメールアドレスをレジストリに書込む
    /// </summary>
    /// <param name="strValue">文字列</param>
    public static void setRegSendMail(byte[] strValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_SEND_MAIL_KEY, strValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// SMTPサーバー名(IPアドレス)をレジストリに書込む
    /// </summary>
    /// <param name="strValue"></param>
    public static void setRegSendServer(byte[] strValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_SEND_SERVER_KEY, strValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// SMTP（送信）の認証方法をレジストリに書込む
    /// </summary>
    /// <param name="intValue"></param>
    public static void setRegAuthenticationFlg(byte[] intValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        // The authentication method is stored as raw bytes, not as a DWORD, despite the
        // integer-style parameter name.
        oRegistryKey.SetValue(SELECT_AUTHENTICATION_FLG_KEY, intValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// 認証アカウントをレジストリに書込む
    /// </summary>
    /// <param name="strValue"></param>
    public static void setRegMailAccount(byte[] strValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_MAIL_ACCOUNT_KEY, strValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// 認証パスワードをレジストリに書込む
    /// </summary>
    /// <param name="bytValue"></param>
    public static void setRegMailPassWord(byte[] bytValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_MAIL_PASSWORD_KEY, bytValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// SMTPサーバーのTCP ポートをレジストリに書込む
    /// </summary>
    /// <param name="intValue"></param>
    public static void setRegSendPort(byte[] intValue)
    {
        RegistryKey oRegistryKey = setRegCcaHakkendenTarget();

        oRegistryKey.SetValue(SELECT_SEND_PORT_KEY, intValue, RegistryValueKind.Binary);
    }

    /// <summary>
    /// レジストリにポーク情報を書込む
    /// </summary>
    /// <param name="pork">ポーク情報</param>
    public static void setPork(byte[] pork)
    {
        RegistryKey oRegistryKey = setRegInstallPassTarget();
        // Unlike setPorkTime, no kind is given here. Binary is inferred from the byte[] argument,
        // so both Pork values end up stored the same way.
        oRegistryKey.SetValue(PORK, pork);
    }

    /// <summary>
    /// レジストリにポーク回数を書込む
    /// </summary>
    /// <param name="porkTime">ポーク回数</param>
    public static void setPorkTime(byte[] porkTime)
    {
        RegistryKey oRegistryKey = setRegInstallPassTarget();
        oRegistryKey.SetValue(PORK_TIME, porkTime, RegistryValueKind.Binary);
    }

    /// <summary>
    /// レジストリにUSBの判定情報を書込む
    /// </summary>
    /// <param name="autoRun">USBの判定情報</param>
    public static void setNoDriveTypeAutoRun(int autoRun)
    {
        RegistryKey rk = setRegAutoRunTarget();
        // Written as a DWORD. For example, setNoDriveTypeAutoRun(255) stores 0x000000FF, which
        // getNoDriveTypeAutoRun then unboxes back to 255. CreateSubKey builds the Explorer policy
        // key if it is missing.
        rk.SetValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY, autoRun, RegistryValueKind.DWord);
    }

    /// <summary>
    /// レジストリにUSBの判定情報のバックアップを書込む
    /// </summary>
    /// <param name="autoRun_Bk">USBの判定情報のバックアップ情報</param>
    public static void setNoDriveTypeAutoRun_Bk(byte[] autoRun_Bk)
    {
        RegistryKey rk = setRegAutoRunBkTarget();
        // The backup copy goes into the application's key as Binary under the same name as the
        // live DWORD, so the two never collide.
        rk.SetValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY, autoRun_Bk, RegistryValueKind.Binary);
    }

    /// <summary>
    /// レジストリにUSBの書き込み判定情報を書込む
    /// </summary>
    /// <param name="writeProtect">USBの書き込み判定情報</param>
    public static void setRegUsbNotWrite(int writeProtect)
    {
        RegistryKey rk = setRegUsbNotWriteTarget();
        // CreateSubKey creates StorageDevicePolicies when absent. After that, the getter and the
        // delete method can open it without throwing.
        rk.SetValue(USB_NOT_WRITE_KEY, writeProtect, RegistryValueKind.DWord);
    }

    /// <summary>
    /// レジストリにUSBの書き込み判定情報のバックアップを書込む
    /// </summary>
    /// <param name="writeProtect_Bk">USBの書き込み判定情報</param>
    public static void setRegUsbNotWrite_Bk(byte[] writeProtect_Bk)
    {
        RegistryKey rk = setRegUsbNotWriteBkTarget();
        // Writes the backup through USB_NOT_WRITE_KEY into the application's key.
        rk.SetValue(USB_NOT_WRITE_KEY, writeProtect_Bk, RegistryValueKind.Binary);
    }

    /// <summary>
    /// レジストリにデバイスの使用状態（規制/非規制）を書込む
    /// </summary>
    /// <param name="bytDevice">デバイスの使用状態</param>
    public static void setRegDeviceEnable(byte[] bytDevice)
    {
        RegistryKey oRegistryKey = setDeviceEnableTarget();

        // The Mouse value is written as Binary into the application's key.
        oRegistryKey.SetValue(DEVICE_ENABLE_KEY, bytDevice, RegistryValueKind.Binary);
    }

    /// <summary>
    /// レジストリにDVDの書き込み判定情報を書込む
    /// </summary>
    /// <param name="dvdWrite">DVDの書き込み判定情報</param>
    public static void setRegDvdWrite(int dvdWrite)
    {
        RegistryKey rk = setDvdWriteTarget();
        // NoCDBurning is written as a DWORD into the same Explorer policy key that holds
        // NoDriveTypeAutoRun.
        rk.SetValue(DVD_WRITE_KEY, dvdWrite, RegistryValueKind.DWord);
    }

    /// <summary>
    /// レジストリに内蔵FDDの書き込み判定情報を書込む
    /// </summary>
    /// <param name="fdWrite">内蔵FDDの書き込み判定情報</param>
    public static void setRegInnerFDWrite(int fdWrite)
    {
        RegistryKey rk = setFDBuiltinWriteTarget();
        // Overwrites Start in the built-in floppy service key. CreateSubKey makes the service key
        // if it is missing, and the getter's open then succeeds.
        rk.SetValue(FD_WRITE_KEY, fdWrite, RegistryValueKind.DWord);
    }

    /// <summary>
    /// レジストリにUSBFDDの書き込み判定情報を書込む
    /// </summary>
    /// <param name="fdWrite">USBFDDの書き込み判定情報</param>
    public static void setRegUSBFDWrite(int fdWrite)
    {
        RegistryKey rk = setFDUSBWriteTarget();
        // Same value and kind as the built-in floppy setter, but aimed at the USB floppy service
        // key.
        rk.SetValue(FD_WRITE_KEY, fdWrite, RegistryValueKind.DWord);
    }

    /// <summary>
    /// レジストリにDVDの書き込み判定情報のバックアップを書込む
    /// </summary>
    /// <param name="dvdWrite">DVDの書き込み判定情報</param>
    public static void setRegDvdWrite_Bk(byte[] dvdWrite)
    {
        RegistryKey rk = setDvdWriteBkTarget();
        // Each of the three DVD backup setters writes a different value name into the same key, so
        // they can be called in any order.
        rk.SetValue(DVD_WRITE_KEY_BK, dvdWrite, RegistryValueKind.Binary);
    }

    public static void setRegDvdWrite_Bk2(byte[] dvdWrite)
    {
        RegistryKey rk = setDvdWriteBkTarget();
        // Writes Start1 into the application's key. delRegDvdWrite_Bk removes only NoCDBurning, so
        // this value stays until delRegAll runs.
        rk.SetValue(DVD_WRITE_KEY_BK2, dvdWrite, RegistryValueKind.Binary);
    }

    public static void setRegDvdWrite_Bk3(byte[] dvdWrite)
    {
        RegistryKey rk = setDvdWriteBkTarget();
        rk.SetValue(DVD_WRITE_KEY_BK3, dvdWrite, RegistryValueKind.Binary);
    }

    //プレビュー有効
    public static void setRegReseve(byte[] bytDevice)
    {
        // The same array is written under three names, and its kind is inferred as Binary. If one
        // SetValue throws part way through, the names already written keep the new bytes.
        RegistryKey oRegistryKey = setReserveTarget();
        oRegistryKey.SetValue(RESERVE_KEY1, bytDevice);
        oRegistryKey.SetValue(RESERVE_KEY2, bytDevice);
        oRegistryKey.SetValue(RESERVE_KEY3, bytDevice);
    }

    /// <summary>
    /// プレビュー有効
    /// </summary>
    public static void setRegSecureView(byte[] bytSecure)
    {
        RegistryKey oRegistryKey = setRegSecureViewTarget();

        // Binary is inferred from the byte[] argument, and getRegSecureView reads the value back
        // as byte[].
        oRegistryKey.SetValue(SECURE_VIEW_KEY, bytSecure);
    }

    //Eメールアドレス
    public static void delSenderMail()
    {
        // Each mail delete opens the key through getRegInstallPassTarget, which has the same path
        // the mail setters write. The false argument makes an absent value a no-op. A missing key
        // still throws NullReferenceException with NOT_REGISTRY_MSG.
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_SENDER_MAIL_KEY, false);
    }

    //送信先アドレスを削除
    public static void delSendMail()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_SEND_MAIL_KEY, false);
    }

    //SMTPサーバー名
    public static void delSendServer()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_SEND_SERVER_KEY, false);
    }

    //SMTP（送信）の認証方法
    public static void delAuthenticationFlg()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_AUTHENTICATION_FLG_KEY, false);
    }

    //認証アカウント
    public static void delMailAccount()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_MAIL_ACCOUNT_KEY, false);
    }

    //認証パスワード
    public static void delMailPassWord()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        // Removes only the stored password bytes. The account and the other mail values stay in
        // place.
        oRegistryKey.DeleteValue(SELECT_MAIL_PASSWORD_KEY, false);
    }

    //SMTPポート番号
    public static void delSendPort()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(SELECT_SEND_PORT_KEY, false);
    }

    /// <summary>
    /// ポーク情報を削除する
    /// </summary>
    public static void delPork()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        // Pork and PorkTime are deleted separately, so removing one leaves the other readable.
        oRegistryKey.DeleteValue(PORK, false);
    }

    /// <summary>
    /// ポーク回数を削除する
    /// </summary>
    public static void delPorkTime()
    {
        RegistryKey oRegistryKey = getRegInstallPassTarget();
        oRegistryKey.DeleteValue(PORK_TIME, false);
    }

    /// <summary>
    /// USBの判定情報を削除する
    /// </summary>
    public static void delNoDriveTypeAutoRun()
    {
        RegistryKey rk = getRegAutoRunTarget();
        // Removes the live policy DWORD from the Explorer policy key. The backup copy in the
        // application's key is untouched and needs delNoDriveTypeAutoRun_Bk.
        rk.DeleteValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY, false);
    }

    /// <summary>
    /// USBの判定情報を削除する
    /// </summary>
    public static void delNoDriveTypeAutoRun_Bk()
    {
        RegistryKey rk = getRegAutoRunBkTarget();
        // The key is the application's own key, so this removes only the backup value and leaves
        // the live policy as it is.
        rk.DeleteValue(AUTO_RUN_REG_NO_DRIVE_TYPE_KEY, false);
    }

    /// <summary>
    /// USBの書き込み判定情報を削除する
    /// </summary>
    public static void delRegUsbNotWrite()
    {
        RegistryKey rk = getRegUsbNotWriteTarget();
        // Throws through the helper if StorageDevicePolicies does not exist, even though no value
        // would need deleting.
        rk.DeleteValue(USB_NOT_WRITE_KEY, false);
    }

    /// <summary>
    /// USBの書き込み判定情報をのバックアップを削除する
    /// </summary>
    public static void delRegUsbNotWrite_Bk()
    {
        RegistryKey rk = getRegUsbNotWriteBkTarget();
        rk.DeleteValue(USB_NOT_WRITE_KEY, false);
    }

    /// <summary>
    /// デバイスの使用状態（規制/非規制）を削除する
    /// </summary>
    public static void delRegDeviceEnable()
    {
        RegistryKey oRegistryKey = getDeviceEnableTarget();
        // An absent Mouse value is ignored because the second argument is false.
        oRegistryKey.DeleteValue(DEVICE_ENABLE_KEY, false);
    }

    /// <summary>
    /// DVDの書き込み設定情報を削除する
    /// </summary>
    public static void delRegDvdWrite()
    {
        RegistryKey rk = getDvdWriteTarget();
        // Deletes NoCDBurning only. NoDriveTypeAutoRun in the same policy key stays.
        rk.DeleteValue(DVD_WRITE_KEY, false);
    }

    /// <summary>
    /// DVDの書き込み設定情報のバックアップを削除する
    /// </summary>
    public static void delRegDvdWrite_Bk()
    {
        RegistryKey rk = getDvdWriteBkTarget();
        // Removes the NoCDBurning backup but not Start1 or Start2.
        rk.DeleteValue(DVD_WRITE_KEY_BK, false);
    }

    //プレビュー有効
    public static void delRegReserve()
    {
        RegistryKey oRegistryKey = getReserveTarget();
        // The three deletes are independent, and each ignores a missing value, so running this
        // twice has no further effect.
        oRegistryKey.DeleteValue(RESERVE_KEY1, false);
        oRegistryKey.DeleteValue(RESERVE_KEY2, false);
        oRegistryKey.DeleteValue(RESERVE_KEY3, false);
    }

    /// <summary>
    /// プレビュー有効
    /// </summary>
    public static void delRegSecureView()
    {
        RegistryKey oRegistryKey = getRegSecureViewTarget();

        // An absent viewer value is ignored because the second argument is false.
        oRegistryKey.DeleteValue(SECURE_VIEW_KEY, false);
    }

    /// <summary>
    /// 発見伝インストール時用キーを削除する
    /// </summary>
    public static void delRegAll()
    {
        // Both LocalMachine and CurrentUser are cleared. Each hive is handled on its own, so a
        // missing ZenveTo key in one hive does not stop the other from being cleared.
        RegistryKey registry = null;

        // LocalMachine
        registry = Registry.LocalMachine;
        // Opened writable because DeleteSubKeyTree needs write access on the parent. A missing
        // parent gives null, and that hive is skipped.
        registry = registry.OpenSubKey(
            @"SOFTWARE\ZenveTo", true);
        if (registry != null)
        {
            // DeleteSubKeyTree removes the product key together with every value under it. That
            // covers the licence values, the mail settings and all the backup values, because all
            // of them are stored at this one path. A product subkey that is already absent is
            // passed over.
            registry.DeleteSubKeyTree(@"発見伝", false);
            // Flush pushes the removal to the stored hive before Close releases the handle.
            registry.Flush();
            registry.Close();
        }

        // CurrentUser
        registry = Registry.CurrentUser;
        // HKEY_CURRENT_USER is cleared as well, although every other method here works only under
        // LocalMachine.
        registry = registry.OpenSubKey(
            @"SOFTWARE\ZenveTo", true);
        if (registry != null)
        {
            registry.DeleteSubKeyTree(@"発見伝", false);
            registry.Flush();
            registry.Close();
        }
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝\インストールパス用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegCcaHakkendenTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(CCA_HAKKEN_REG_PATH, true);
        // OpenSubKey returns null for a missing path. The null is turned into a
        // NullReferenceException carrying NOT_REGISTRY_MSG, so callers get that text instead of a
        // bare null.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝\インストールパス用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegCcaHakkendenTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(CCA_HAKKEN_REG_PATH);
        // CreateSubKey opens the existing key or creates every missing level, and returns it
        // writable, so setters never reach the missing-key branch.
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝\インストールパス用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegInstallPassTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(INSTALL_PASS_REG_PATH, true);
        // Opened writable so that the del* methods sharing this helper can call DeleteValue on the
        // key it returns.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝\インストールパス用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegInstallPassTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(CCA_HAKKEN_REG_PATH);
        // Uses CCA_HAKKEN_REG_PATH rather than INSTALL_PASS_REG_PATH. The texts are equal, so both
        // point at the same key.
        return rk;
    }

    /// <summary>
    /// レジストリ Microsoft\Windows\CurrentVersion\Policies\Explorer用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegAutoRunTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(AUTO_RUN_PATH, true);
        // The Explorer policy key may be absent on a machine where no policy was ever set, and in
        // that case the read and delete methods throw here.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ Microsoft\Windows\CurrentVersion\Policies\Explorer用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegAutoRunTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(AUTO_RUN_PATH);
        // Creates the Explorer policy path under LocalMachine when needed. Like every write here,
        // it needs rights to write that hive.
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegAutoRunBkTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(AUTO_RUN_PATH_BK, true);
        // Same key as getRegCcaHakkendenTarget, so a missing backup key means the whole
        // application key is absent.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegAutoRunBkTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(AUTO_RUN_PATH_BK);
        return rk;
    }

    /// <summary>
    /// レジストリ System\CurrentControlSet\Control\StorageDevicePolicies用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegUsbNotWriteTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(USB_NOT_WRITE_PATH, true);
        // The missing-key branch is reached whenever StorageDevicePolicies has not been created
        // yet.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ System\CurrentControlSet\Control\StorageDevicePolicies用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegUsbNotWriteTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(USB_NOT_WRITE_PATH);
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegUsbNotWriteBkTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(USB_NOT_WRITE_PATH_BK, true);
        // Same key as the other backup helpers, reached through USB_NOT_WRITE_PATH_BK.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegUsbNotWriteBkTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(USB_NOT_WRITE_PATH_BK);
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getDeviceEnableTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(DEVICE_ENABLE_PATH, true);
        // Opened writable so that delRegDeviceEnable can delete through the key it returns.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ ZenveTo\発見伝用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setDeviceEnableTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(DEVICE_ENABLE_PATH);
        return rk;
    }

    /// <summary>
    /// レジストリ DVDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getDvdWriteTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(DVD_WRITE_PATH, true);
        // DVD_WRITE_PATH has the same text as AUTO_RUN_PATH, so both helpers fail or succeed
        // together.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ 内蔵FDDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getFDBuiltinWriteTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(FD_BUILTIN_WRITE_PATH, true);
        // Fails when the built-in floppy service key does not exist on the machine.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ USBFDDDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getFDUSBWriteTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(FD_USB_WRITE_PATH, true);
        // Fails when the USB floppy service key does not exist on the machine.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ DVDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setDvdWriteTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(DVD_WRITE_PATH);
        // Creates the Explorer policy key if it is missing. setRegDvdWrite relies on this so that
        // it works on a machine with no policies yet.
        return rk;
    }

    /// <summary>
    /// レジストリ 内蔵FDDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setFDBuiltinWriteTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(FD_BUILTIN_WRITE_PATH);
        // Creating the service key if it is missing lets setRegInnerFDWrite succeed where the
        // getter would throw.
        return rk;
    }

    /// <summary>
    /// レジストリ USBFDDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setFDUSBWriteTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(FD_USB_WRITE_PATH);
        // Creates the USB floppy service key if it is missing, matching setFDBuiltinWriteTarget.
        return rk;
    }

    /// <summary>
    /// レジストリ DVDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getDvdWriteBkTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(DVD_WRITE_PATH_BK, true);
        // The DVD backups share the application's key, so a missing key here means no backup of
        // any kind is present.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ DVDの書き込み判定情報用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setDvdWriteBkTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(DVD_WRITE_PATH_BK);
        return rk;
    }

    //プレビュー有効
    private static RegistryKey setReserveTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(RESERVE_PATH);
        // Returns the application's key, created if needed, for the three-value reserve write.
        return rk;
    }

    private static RegistryKey getReserveTarget()
    {
        //取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(RESERVE_PATH, true);
        // Thrown before any of the three deletes in delRegReserve, so either every name is
        // attempted or none is.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ プレビュー有効用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey getRegSecureViewTarget()
    {
        // 取得
        RegistryKey rk =
            Registry.LocalMachine.OpenSubKey(SECURE_VIEW_PATH, true);
        // Opened writable because delRegSecureView deletes through this same helper.
        if (rk == null)
        {
            //インストールされていない場合
            throw new NullReferenceException(NOT_REGISTRY_MSG);
        }
        return rk;
    }

    /// <summary>
    /// レジストリ プレビュー有効用の情報を取得する
    /// </summary>
    /// <returns></returns>
    private static RegistryKey setRegSecureViewTarget()
    {
        // 取得
        RegistryKey rk = Registry.LocalMachine.CreateSubKey(SECURE_VIEW_PATH);
        // Returns the application's key, created if needed, for setRegSecureView.
        return rk;
    }
}
