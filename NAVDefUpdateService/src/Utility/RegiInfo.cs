/*
 * Keeps the updater's settings in fields that mirror one registry key under HKEY_LOCAL_MACHINE.
 * Reader fills every field at once and falls back to a default when the key or a value is absent.
 * Each setter updates its field and then writes the same-named value through Write, so getters
 * return the in-memory copy and do not see later registry changes until Reader runs again. BaseURL
 * and SetupSwitch have no setter and change only through the registry. Booleans are stored as 1 or
 * 0 and read back as nonzero meaning true.
 */
using System;
using Microsoft.Win32;

namespace lansavo.NAVDefUpdater.Utility
{
    /// <summary>
    /// 定義ファイルアップデータの設定情報です。
    /// HKEY_LOCAL_MACHINE\SOFTWARE\lansavo\NAVDefUpdater に、プロパティと同じ名前の値で保存します。
    /// 値の設定は、その場でレジストリに書き込みます。
    /// </summary>
    public class RegiInfo
    {
        /// <summary>
        /// The path is relative to HKEY_LOCAL_MACHINE. TestEnvironment.Key in the tests names the
        /// same path, so the two must change together.
        /// </summary>
        private const string REGISTRY_KEY = @"SOFTWARE\lansavo\NAVDefUpdater";

        /// <summary>
        /// Until Reader runs, the strings are null and the numbers 0 or false, not the defaults
        /// that Reader applies.
        /// </summary>
        private bool m_blnNoAutoDeploySetting;
        private string m_strSaveFolderPath;
        private string m_strLastDefFile;
        private string m_strBaseURL;
        private string m_strSetupSwitch;
        private string m_strProxyAddress;
        private int m_intProxyPort;
        private bool m_blnCredentialSetting;
        private string m_strCredentialUser;
        private string m_strCredentialPassword;
        private string m_strSMTPServer;
        private bool m_blnSMTPAuthSetting;
        private string m_strSMTPUser;
        private string m_strSMTPPassword;
        private string m_strMailFrom;
        private string m_strMailTo;
        private string m_strMailSubject;
        private bool m_blnMailSetting;
        private int m_intCheckSequence;
        private int m_intRetryLimit;
        private int m_intRetrySequence;
        private bool m_blnIsConnectCheck;

        /// <summary>
        /// Nothing is loaded here; call Reader before reading any property.
        /// </summary>
        public RegiInfo()
        {
        }

        /// <summary>
        /// レジストリから全ての設定値を読み込みます。値が無い項目は既定値になります。
        /// </summary>
        public void Reader()
        {
            // OpenSubKey opens the key read-only and returns null when the key does not exist.
            // Each Read helper then returns its default, so on a fresh machine ProxyPort is 80 and
            // CheckSequence is 30.
            RegistryKey objKey = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY);
            try
            {
                // The order of these reads does not matter; each value is independent.
                this.m_blnNoAutoDeploySetting = ReadBool(objKey, "NoAutoDeploySetting");
                this.m_strSaveFolderPath = ReadString(objKey, "SaveFolderPath");
                this.m_strLastDefFile = ReadString(objKey, "LastDefFile");
                this.m_strBaseURL = ReadString(objKey, "BaseURL");
                this.m_strSetupSwitch = ReadString(objKey, "SetupSwitch");
                this.m_strProxyAddress = ReadString(objKey, "ProxyAddress");
                // 80 is used when ProxyPort is absent.
                this.m_intProxyPort = ReadInt(objKey, "ProxyPort", 80);
                this.m_blnCredentialSetting = ReadBool(objKey, "CredentialSetting");
                this.m_strCredentialUser = ReadString(objKey, "CredentialUser");
                this.m_strCredentialPassword = ReadString(objKey, "CredentialPassword");
                this.m_strSMTPServer = ReadString(objKey, "SMTPServer");
                this.m_blnSMTPAuthSetting = ReadBool(objKey, "SMTPAuthSetting");
                this.m_strSMTPUser = ReadString(objKey, "SMTPUser");
                this.m_strSMTPPassword = ReadString(objKey, "SMTPPassword");
                this.m_strMailFrom = ReadString(objKey, "MailFrom");
                this.m_strMailTo = ReadString(objKey, "MailTo");
                this.m_strMailSubject = ReadString(objKey, "MailSubject");
                this.m_blnMailSetting = ReadBool(objKey, "MailSetting");
                // The defaults are 30 for CheckSequence (minutes), 1 for RetryLimit, and 15 for
                // RetrySequence (seconds), as the property comments give the units.
                this.m_intCheckSequence = ReadInt(objKey, "CheckSequence", 30);
                this.m_intRetryLimit = ReadInt(objKey, "RetryLimit", 1);
                this.m_intRetrySequence = ReadInt(objKey, "RetrySequence", 15);
                this.m_blnIsConnectCheck = ReadBool(objKey, "IsConnectCheck");
            }
            finally
            {
                // objKey is null when the key was missing, so it is closed only if it was opened.
                if (objKey != null)
                {
                    objKey.Close();
                }
            }
        }

        /// <summary>
        /// A missing value yields "" through the GetValue default. A stored number is turned into
        /// its decimal text, so a DWORD of 45 reads as "45".
        /// </summary>
        private static string ReadString(RegistryKey objKey, string name)
        {
            if (objKey == null)
            {
                return "";
            }
            return Convert.ToString(objKey.GetValue(name, ""));
        }

        /// <summary>
        /// Convert.ToInt32 accepts both a stored number and numeric text, so a string value "20"
        /// reads as 20. Non-numeric text throws FormatException out of Reader, after the finally
        /// block has closed the key.
        /// </summary>
        private static int ReadInt(RegistryKey objKey, string name, int defaultValue)
        {
            if (objKey == null)
            {
                return defaultValue;
            }
            return Convert.ToInt32(objKey.GetValue(name, defaultValue));
        }

        /// <summary>
        /// Any nonzero stored number counts as true; a missing value reads as 0, so every boolean
        /// defaults to false.
        /// </summary>
        private static bool ReadBool(RegistryKey objKey, string name)
        {
            return ReadInt(objKey, name, 0) != 0;
        }

        /// <summary>
        /// 値をレジストリに書き込みます。
        /// </summary>
        private static void Write(string name, object value)
        {
            // CreateSubKey opens the key writable and creates it if missing, so the first setter
            // also works on a fresh machine. Each call opens and closes the key once.
            RegistryKey objKey = Registry.LocalMachine.CreateSubKey(REGISTRY_KEY);
            try
            {
                // SetValue chooses the registry type from the runtime type: an int is stored as a
                // DWORD and a string as a string value.
                objKey.SetValue(name, value);
            }
            finally
            {
                objKey.Close();
            }
        }

        /// <summary>
        /// For a bool argument, overload resolution picks this method over the object one. The
        /// value is stored as 1 or 0, which is what ReadBool expects.
        /// </summary>
        private static void Write(string name, bool value)
        {
            Write(name, value ? 1 : 0);
        }

        // 取得した定義ファイルを自動展開しない
        public bool NoAutoDeploySetting
        {
            get { return this.m_blnNoAutoDeploySetting; }
            // The field is assigned before Write, so if the registry write throws, the field
            // already holds the new value.
            set { this.m_blnNoAutoDeploySetting = value; Write("NoAutoDeploySetting", value); }
        }

        // 定義ファイル保存先
        public string SaveFolderPath
        {
            get { return this.m_strSaveFolderPath; }
            set { this.m_strSaveFolderPath = value; Write("SaveFolderPath", value); }
        }

        // 最後に展開した定義ファイル名
        public string LastDefFile
        {
            get { return this.m_strLastDefFile; }
            set { this.m_strLastDefFile = value; Write("LastDefFile", value); }
        }

        // ダウンロードサイトのURL（管理者がレジストリに設定）
        public string BaseURL
        {
            // Read-only here; it comes only from the registry through Reader.
            get { return this.m_strBaseURL; }
        }

        // 定義ファイル実行時の引数（管理者がレジストリに設定）
        public string SetupSwitch
        {
            // Read-only here as well; it is loaded only by Reader.
            get { return this.m_strSetupSwitch; }
        }

        // プロキシサーバのアドレス
        public string ProxyAddress
        {
            get { return this.m_strProxyAddress; }
            set { this.m_strProxyAddress = value; Write("ProxyAddress", value); }
        }

        // プロキシサーバのポート
        public int ProxyPort
        {
            // Stored as a DWORD; an absent value reads back as 80.
            get { return this.m_intProxyPort; }
            set { this.m_intProxyPort = value; Write("ProxyPort", value); }
        }

        // プロキシ認証を使用する
        public bool CredentialSetting
        {
            get { return this.m_blnCredentialSetting; }
            set { this.m_blnCredentialSetting = value; Write("CredentialSetting", value); }
        }

        // プロキシ認証ユーザID
        public string CredentialUser
        {
            get { return this.m_strCredentialUser; }
            set { this.m_strCredentialUser = value; Write("CredentialUser", value); }
        }

        // プロキシ認証パスワード
        public string CredentialPassword
        {
            get { return this.m_strCredentialPassword; }
            set { this.m_strCredentialPassword = value; Write("CredentialPassword", value); }
        }

        // SMTPサーバ
        public string SMTPServer
        {
            get { return this.m_strSMTPServer; }
            set { this.m_strSMTPServer = value; Write("SMTPServer", value); }
        }

        // SMTP認証を使用する
        public bool SMTPAuthSetting
        {
            get { return this.m_blnSMTPAuthSetting; }
            set { this.m_blnSMTPAuthSetting = value; Write("SMTPAuthSetting", value); }
        }

        // SMTP認証ユーザID
        public string SMTPUser
        {
            get { return this.m_strSMTPUser; }
            set { this.m_strSMTPUser = value; Write("SMTPUser", value); }
        }

        // SMTP認証パスワード
        public string SMTPPassword
        {
            get { return this.m_strSMTPPassword; }
            set { this.m_strSMTPPassword = value; Write("SMTPPassword", value); }
        }

        // 送信元アドレス
        public string MailFrom
        {
            get { return this.m_strMailFrom; }
            set { this.m_strMailFrom = value; Write("MailFrom", value); }
        }

        // 送信先アドレス
        public string MailTo
        {
            get { return this.m_strMailTo; }
            set { this.m_strMailTo = value; Write("MailTo", value); }
        }

        // 送信タイトル
        public string MailSubject
        {
            get { return this.m_strMailSubject; }
            set { this.m_strMailSubject = value; Write("MailSubject", value); }
        }

        // 処理終了時にメール通知を行う
        public bool MailSetting
        {
            get { return this.m_blnMailSetting; }
            set { this.m_blnMailSetting = value; Write("MailSetting", value); }
        }

        // チェック周期（分）
        public int CheckSequence
        {
            // Minutes; the default is 30.
            get { return this.m_intCheckSequence; }
            set { this.m_intCheckSequence = value; Write("CheckSequence", value); }
        }

        // リトライ回数
        public int RetryLimit
        {
            get { return this.m_intRetryLimit; }
            set { this.m_intRetryLimit = value; Write("RetryLimit", value); }
        }

        // リトライ周期（秒）
        public int RetrySequence
        {
            // Seconds; the default is 15.
            get { return this.m_intRetrySequence; }
            set { this.m_intRetrySequence = value; Write("RetrySequence", value); }
        }

        // 処理開始時にpingによるネットワーク接続状態のチェックを行う
        public bool IsConnectCheck
        {
            get { return this.m_blnIsConnectCheck; }
            set { this.m_blnIsConnectCheck = value; Write("IsConnectCheck", value); }
        }
    }
}
