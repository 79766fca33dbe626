/*
 * Runs as a Windows service that uses a timer to check a download page for a newer definition
 * file, downloads it, and then either runs it as an installer or moves it into a save folder.
 * OnStart arms the shared static timer with a 30-second first tick. Each tick calls UpdateNAV,
 * which reads settings through RegiInfo, resets the timer interval to the configured check period,
 * and calls SiteReader's GetDownloadInfo and then GetDefinitionFile. Every outcome, including
 * "nothing to do", ends by throwing UpdateSuccess or UpdateFailure, and their catch blocks write
 * to the Application event log and optionally send mail. The m_blnCanLoad flag keeps a tick from
 * starting a second run while one is still in progress.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using System.ComponentModel;
using System.Configuration.Install;
using System.Web;
using System.Web.Mail;
using lansavo.NAVDefUpdater.Utility;


namespace NAVDefUpdateService
{
    /// <summary>
    /// 定義ファイル更新サービスです。
    /// </summary>
    public class NAVDefUpdateService : ServiceBase
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Shared by every run: created in InitializeComponent, enabled by OnStart, disabled by
        /// OnStop, and its interval rewritten by each UpdateNAV call.
        /// </summary>
        static System.Timers.Timer m_objTimer = null;
        /// <summary>
        /// Path of the last downloaded file, kept across runs so that the next run and
        /// Process_Exited can delete it; empty until the first successful download.
        /// </summary>
        static string m_strDefinitionFilePath = "";
        /// <summary>
        /// Cleared at the start of UpdateNAV and set again in its finally block, so a tick that
        /// fires during a run skips it instead of starting another.
        /// </summary>
        static bool m_blnCanLoad = true;

        public NAVDefUpdateService()
        {
            // この呼び出しはデザイナで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// Writes one entry to the Application log under the service's source name. Any failure is
        /// swallowed, so logging can never break an update run or the mail error path. Callers use
        /// event ID 0 for success, 1 for an UpdateFailure, and 2 for other errors and for mail
        /// failures.
        /// </summary>
        private static void WriteEventLog(string message, EventLogEntryType type, int eventID)
        {
            EventLog Log = null;
            try
            {
                Log = new EventLog();
                Log.Log = "Application";
                Log.Source = "NAVDefUpdateService";
                Log.WriteEntry(message, type, eventID);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Log stays null if the constructor threw, so Close is called only on an object
                // that was created.
                if (Log != null)
                {
                    Log.Close();
                }
            }
        }

        /// <summary>
        /// Process entry point: hands one service instance to the service control manager, which
        /// then calls OnStart and OnStop.
        /// </summary>
        private static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new NAVDefUpdateService() };
            ServiceBase.Run(ServicesToRun);
        }
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            m_objTimer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(m_objTimer)).BeginInit();
            m_objTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            ((System.ComponentModel.ISupportInitialize)(m_objTimer)).EndInit();
            // 
            // ServiceName
            // 
            this.ServiceName = "NAVDefUpdateService";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The first tick comes 30,000 ms (30 s) after start. UpdateNAV then replaces the interval
        /// with the configured check period, so later ticks follow RegiInfo.CheckSequence.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            m_objTimer.Interval = 30000;
            m_objTimer.Enabled = true;
        }

        /// <summary>
        /// Disabling the timer stops new ticks; a run that is already inside UpdateNAV is not
        /// interrupted.
        /// </summary>
        protected override void OnStop()
        {
            m_objTimer.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each Elapsed event. While a run is still active the
        /// tick does nothing, so that check waits for the next interval.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (m_blnCanLoad)
            {
                UpdateNAV();
                GC.Collect();
            }
        }

        /// <summary>
        /// Performs one full check-and-update cycle. Control leaves the outer try only through an
        /// exception: UpdateSuccess for the up-to-date, older-file and completed cases,
        /// UpdateFailure for planned failures that carry a prepared message, and any other
        /// exception for unexpected errors. strMessage collects text across the stages and is
        /// reused by the catch blocks.
        /// </summary>
        private static void UpdateNAV()
        {
            // Cleared first and restored in finally, so even a failed run lets later ticks start
            // new runs.
            m_blnCanLoad = false;

            RegiInfo objRegiInfo = new RegiInfo();
            StringBuilder strMessage = new StringBuilder();
            SiteReader objSiteReader = null;
            string strMailSubject = "";

            try
            {
                // Removes the file left by the previous download before anything else, since the
                // static path survives between runs. File.Delete does not throw when the file is
                // already gone, for example after Process_Exited deleted it or it was moved into
                // the save folder.
                if (!m_strDefinitionFilePath.Equals(""))
                {
                    File.Delete(m_strDefinitionFilePath);
                }

                // Loads all settings; every configured value used below comes from this call.
                objRegiInfo.Reader();

                // CheckSequence is in minutes: 60 gives 60 * 1000 * 60 = 3,600,000 ms. It is set
                // before any network work, so the new period applies even if this run fails.
                m_objTimer.Interval = objRegiInfo.CheckSequence * 1000 * 60;

                if (objRegiInfo.ProxyAddress != "")
                {
                    objSiteReader = new SiteReader(objRegiInfo.BaseURL, "http://" + objRegiInfo.ProxyAddress + ":" + Convert.ToString(objRegiInfo.ProxyPort), objRegiInfo.RetryLimit, objRegiInfo.RetrySequence);
                }
                else
                {
                    objSiteReader = new SiteReader(objRegiInfo.BaseURL, objRegiInfo.RetryLimit, objRegiInfo.RetrySequence);
                }

                // Credentials are copied only when enabled. SiteReader attaches them to the proxy
                // only, so they have no effect without a proxy address.
                if (objRegiInfo.CredentialSetting)
                {
                    objSiteReader.CredentialSetting = objRegiInfo.CredentialSetting;
                    objSiteReader.CredentialUser = objRegiInfo.CredentialUser;
                    objSiteReader.CredentialPassword = objRegiInfo.CredentialPassword;
                }

                // A configured subject is used for every mail; the fixed subjects below are
                // applied only when it is empty.
                strMailSubject = objRegiInfo.MailSubject;

                try
                {
                    if (objRegiInfo.IsConnectCheck)
                    {
                        string strHost = objRegiInfo.BaseURL.Replace("https://", "").Replace("http://", "");
                        int intSlashIndex = strHost.IndexOf("/", 0);
                        if (intSlashIndex >= 0)
                        {
                            strHost = strHost.Substring(0, intSlashIndex);
                        }

                        Ping objPing = new Ping();

                        // When the host does not answer, the prepared message is thrown as
                        // UpdateFailure. The catch below sees a non-empty strMessage and keeps
                        // both this message and the subject chosen here.
                        if (!objPing.PingHost(strHost))
                        {
                            if (objRegiInfo.MailSubject.Equals(""))
                            {
                                strMailSubject = "[NAVDefUpdateService] 定義ファイル情報取得処理中止";
                            }

                            strMessage.Append("ホスト ");
                            strMessage.Append(strHost);
                            strMessage.Append(" へのネットワークの接続を試みました。");
                            strMessage.Append(Environment.NewLine);
                            strMessage.Append("ネットワーク接続の準備ができていない為、処理を中止しました。");

                            throw new UpdateFailure(strMessage.ToString());
                        }
                    }

                    // Fills SiteReader's file name, download URL and expected MD5 from the page;
                    // any error here is rewrapped by the catch below.
                    objSiteReader.GetDownloadInfo();
                }
                catch (Exception e2)
                {
                    // The "info retrieval failed" subject is chosen only when no subject is
                    // configured and no message was prepared, which excludes the ping path that
                    // already set its own subject.
                    if (objRegiInfo.MailSubject.Equals("") && strMessage.ToString().Equals(""))
                    {
                        strMailSubject = "[NAVDefUpdateService] 定義ファイル情報取得失敗";
                    }

                    // Only unexpected errors get the generic text plus the exception message and
                    // stack trace; a prepared message passes through unchanged.
                    if (strMessage.ToString().Equals(""))
                    {
                        strMessage.Append("最新定義ファイルの情報取得に失敗しました。");
                        strMessage.Append(Environment.NewLine);
                        strMessage.Append(e2.Message);
                        strMessage.Append(Environment.NewLine);
                        strMessage.Append(e2.StackTrace);
                    }

                    // Rethrown as UpdateFailure so that the outer handler logs it with event ID 1
                    // and mails it.
                    throw new UpdateFailure(strMessage.ToString());
                }

                // A name equal to the last deployed file means there is nothing to do. Success is
                // thrown, so this is logged as information without mail.
                if (objRegiInfo.LastDefFile.Equals(objSiteReader.DefinitionFileName))
                {
                    strMessage.Append("最新定義ファイル(");
                    strMessage.Append(objSiteReader.DefinitionFileName);
                    strMessage.Append(")は既に展開済みの為、HTTPによる取得処理を実行しませんでした。");
                    throw new UpdateSuccess(strMessage.ToString());
                }

                // The comparison needs a previous file name. When LastDefFile is empty, as on a
                // first run, the file is always downloaded.
                if (!objRegiInfo.LastDefFile.Equals(""))
                {
                    string strLastDate = "";
                    string strCurrentDate = "";
                    string strLastVersion = "";
                    string strCurrentVersion = "";
                    Regex objRegex;

                    // File names end in eight digits, a hyphen, three digits and -x86.exe. The
                    // eight-digit part and the three-digit revision are extracted separately and
                    // compared as numbers.
                    objRegex = new Regex(@"(?<date>\d{8})-\d{3}-x86\.exe", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    strLastDate = objRegex.Match(objRegiInfo.LastDefFile).Result("${date}");
                    strCurrentDate = objRegex.Match(objSiteReader.DefinitionFileName).Result("${date}");

                    objRegex = new Regex(@"\d{8}-(?<version>\d{3})-x86\.exe", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    strLastVersion = objRegex.Match(objRegiInfo.LastDefFile).Result("${version}");
                    strCurrentVersion = objRegex.Match(objSiteReader.DefinitionFileName).Result("${version}");

                    // The eight-digit part decides first, and the revision only when those parts
                    // are equal. Example: with equal eight-digit parts, revision 001 against a
                    // last revision 002 is older and skipped, while a larger eight-digit part
                    // always proceeds whatever its revision.
                    if (Convert.ToUInt64(strCurrentDate) < Convert.ToUInt64(strLastDate))
                    {
                        strMessage.Append("最新定義ファイル(");
                        strMessage.Append(objSiteReader.DefinitionFileName);
                        strMessage.Append(")は、既に展開済みの定義ファイル（");
                        strMessage.Append(objRegiInfo.LastDefFile);
                        strMessage.Append("）より古いバージョンの為、HTTPによる取得処理を実行しませんでした。");
                        throw new UpdateSuccess(strMessage.ToString());
                    }
                    else if (Convert.ToUInt64(strCurrentDate) == Convert.ToUInt64(strLastDate))
                    {
                        if (Convert.ToUInt64(strCurrentVersion) < Convert.ToUInt64(strLastVersion))
                        {
                            strMessage.Append("現在公開されている定義ファイル(");
                            strMessage.Append(objSiteReader.DefinitionFileName);
                            strMessage.Append(")は、既に展開済みの定義ファイル（");
                            strMessage.Append(objRegiInfo.LastDefFile);
                            strMessage.Append("）より古いバージョンの為、HTTPによる取得処理を実行しませんでした。");
                            throw new UpdateSuccess(strMessage.ToString());
                        }
                    }
                }

                // Downloads into the temp folder and verifies the MD5; a failure reaches the
                // generic catch.
                objSiteReader.GetDefinitionFile();

                // Stored statically so that Process_Exited and the next run can delete this file.
                m_strDefinitionFilePath = objSiteReader.DefinitionFilePath;

                // With auto-deploy, the downloaded file is run with the configured switches and
                // this thread blocks until it exits, which keeps m_blnCanLoad false for the whole
                // install.
                if (!objRegiInfo.NoAutoDeploySetting)
                {
                    System.Diagnostics.Process objProcess = new System.Diagnostics.Process();

                    objProcess.StartInfo.FileName = objSiteReader.DefinitionFilePath;
                    objProcess.StartInfo.Arguments = objRegiInfo.SetupSwitch;
                    objProcess.EnableRaisingEvents = true;
                    // Exited is raised only because EnableRaisingEvents is set; its handler
                    // deletes the downloaded file once the installer has finished.
                    objProcess.Exited += new EventHandler(Process_Exited);

                    objProcess.Start();

                    objProcess.WaitForExit();
                    objProcess.Close();
                }
                else
                {
                    // Without auto-deploy, the previously saved file (named by LastDefFile) is
                    // removed and the new one is moved into the save folder under its own name. A
                    // missing folder is reported as an UpdateFailure.
                    if (Directory.Exists(objRegiInfo.SaveFolderPath))
                    {
                        string strDeleteFile = objRegiInfo.SaveFolderPath + @"\" + objRegiInfo.LastDefFile;

                        if (File.Exists(strDeleteFile))
                        {
                            File.Delete(strDeleteFile);
                        }

                        File.Move(objSiteReader.DefinitionFilePath, objRegiInfo.SaveFolderPath + @"\" + Path.GetFileName(objSiteReader.DefinitionFilePath));
                    }
                    else
                    {
                        throw new UpdateFailure("取得した定義ファイルの保存に失敗しました。");
                    }
                }

                // Reached only after deployment or saving succeeded, so a failed run leaves the
                // previous name for the next comparison.
                objRegiInfo.LastDefFile = objSiteReader.DefinitionFileName;

                if (objRegiInfo.MailSubject.Equals(""))
                {
                    strMailSubject = "[NAVDefUpdateService] 定義ファイル展開完了";
                }

                strMessage.Append("最新定義ファイル(");
                strMessage.Append(objSiteReader.DefinitionFileName);
                strMessage.Append(")を展開しました。");
                strMessage.Append(Environment.NewLine);
                strMessage.Append("拡張バージョン番号: ");
                // Builds the version text from fixed positions in the name: characters 0-3, 4-5
                // and 6-7 joined by slashes, then characters 9-11 after " rev.". A name shaped
                // DDDDDDDD-RRR-x86.exe gives DDDD/DD/DD rev.RRR.
                strMessage.Append(objSiteReader.DefinitionFileName.Substring(0, 4));
                strMessage.Append(@"/");
                strMessage.Append(objSiteReader.DefinitionFileName.Substring(4, 2));
                strMessage.Append(@"/");
                strMessage.Append(objSiteReader.DefinitionFileName.Substring(6, 2));
                strMessage.Append(" rev.");
                strMessage.Append(objSiteReader.DefinitionFileName.Substring(9, 3));

                // メール送信処理
                if (objRegiInfo.MailSetting)
                {
                    // The success mail is sent here, before throwing, because the UpdateSuccess
                    // handler only logs.
                    SendMail(objRegiInfo.SMTPServer, objRegiInfo.MailFrom, objRegiInfo.MailTo, strMailSubject, strMessage.ToString(), objRegiInfo.SMTPAuthSetting, objRegiInfo.SMTPUser, objRegiInfo.SMTPPassword);
                }

                // Success is also signalled by an exception, so every outcome is logged in the
                // catch blocks below.
                throw new UpdateSuccess(strMessage.ToString());
            }
            catch(UpdateSuccess ee)
            {
                // Information entry with event ID 0. No mail is sent here, which covers the skip
                // cases as well.
                WriteEventLog(ee.Message, EventLogEntryType.Information, 0);
            }
            catch (UpdateFailure ee)
            {
                // Error entry with event ID 1, then mail using the subject chosen earlier. If the
                // subject is still empty, as for the save-folder failure with no configured
                // subject, SendMail sends nothing.
                WriteEventLog(ee.Message, EventLogEntryType.Error, 1);

                // メール送信処理
                if (objRegiInfo.MailSetting)
                {
                    SendMail(objRegiInfo.SMTPServer, objRegiInfo.MailFrom, objRegiInfo.MailTo, strMailSubject, ee.Message, objRegiInfo.SMTPAuthSetting, objRegiInfo.SMTPUser, objRegiInfo.SMTPPassword);
                }
            }
            catch (Exception e2)
            {
                // Handles errors that were not wrapped, such as failures in reading settings,
                // downloading or the MD5 check.
                if (objRegiInfo.MailSubject.Equals(""))
                {
                    strMailSubject = "[NAVDefUpdateService] 定義ファイル展開失敗";
                }

                // The generic text is added only when no stage has already written a message.
                if (strMessage.ToString().Equals(""))
                {
                    strMessage.Append("最新定義ファイルの展開に失敗しました。" + Environment.NewLine + e2.Message);
                }

                WriteEventLog(strMessage + Environment.NewLine + e2.Message, EventLogEntryType.Error, 2);

                // メール送信処理
                if (objRegiInfo.MailSetting)
                {
                    SendMail(objRegiInfo.SMTPServer, objRegiInfo.MailFrom, objRegiInfo.MailTo, strMailSubject, strMessage.ToString(), objRegiInfo.SMTPAuthSetting, objRegiInfo.SMTPUser, objRegiInfo.SMTPPassword);
                }
            }
            finally
            {
                // Always re-enables ticks, whatever the outcome.
                m_blnCanLoad = true;
                objSiteReader = null;
                objRegiInfo = null;
            }
        }

        /// <summary>
        /// Runs when the installer process started in UpdateNAV exits, and deletes the downloaded
        /// file it ran.
        /// </summary>
        static void Process_Exited(object sender, EventArgs e)
        {
            if (File.Exists(m_strDefinitionFilePath))
            {
                File.Delete(m_strDefinitionFilePath);
            }
        }

        /// <summary>
        /// メール送信処理
        /// </summary>
        static void SendMail(string SMTPServer, string MailFrom, string MailTo, string Subject, string Message, bool SMTPAuth, string SMTPAuthUser, string SMTPAuthPassword)
        {
            // Sends nothing, and returns silently, when either address fails
            // ValueChecker.IsMailAddress or when the server, subject or body is empty. Any send
            // error is caught and logged with event ID 2, so mail problems never end an update run
            // with an exception.
            try
            {
                if (!ValueChecker.IsMailAddress(MailFrom))
                {
                    return;
                }

                if (!ValueChecker.IsMailAddress(MailTo))
                {
                    return;
                }

                if (SMTPServer.Equals(""))
                {
                    return;
                }

                if (Subject.Equals(""))
                {
                    return;
                }

                if (Message.Equals(""))
                {
                    return;
                }

                MailMessage objMailMessage = new MailMessage();

                // SMTP authentication is enabled through the message's CDO configuration fields,
                // which supply the user name and password.
                if (SMTPAuth)
                {
                    objMailMessage.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 1;
                    objMailMessage.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"] = SMTPAuthUser;
                    objMailMessage.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"] = SMTPAuthPassword;
                }

                objMailMessage.Headers.Add("X-Mailer", "NAVDefUpdateService Mailer");
                objMailMessage.To = MailTo;
                objMailMessage.From = MailFrom;
                objMailMessage.Subject = Subject;
                objMailMessage.Body = Message;

                // SmtpMail.SmtpServer is a static setting, so the server is assigned just before
                // each send.
                SmtpMail.SmtpServer = SMTPServer;
                SmtpMail.Send(objMailMessage);
            }
            catch (Exception e2)
            {
                WriteEventLog("メール送信に失敗しました。設定を確認してください。" + Environment.NewLine + e2.Message, EventLogEntryType.Error, 2);
            }
        }
    }

    /// <summary>
    /// Carries a prepared failure message; UpdateNAV logs it as an error with event ID 1 and mails
    /// it when mail is enabled.
    /// </summary>
    public class UpdateFailure : Exception
    {
        public UpdateFailure()
        {
        }

        public UpdateFailure(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Used for control flow rather than for errors: thrown to end UpdateNAV with a message that is
    /// logged as information.
    /// </summary>
    public class UpdateSuccess : Exception
    {
        public UpdateSuccess()
        {
        }

        public UpdateSuccess(string message)
            : base(message)
        {
        }
    }
}
