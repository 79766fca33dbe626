// スタンドイン: Windows のサービス制御マネージャの代わりです。
// Windows 以外のビルドで System.ServiceProcess.ServiceController の代わりに NAVDefSetup へ組み込まれ、
// サービスの開始と停止を mono-service に任せます。frmSetup が呼ぶメンバーだけを持ちます。
// ロックファイルは <一時フォルダ>/<ServiceName>.lock です（README の mono-service の起動コマンドと同じ）。
// Status は最初に読んだ値を Refresh まで保持します（WaitForStatus は待つ間に Refresh します）。
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// Only Stopped and Running exist here, with the real enum's values; pending and paused states
    /// are never reported.
    /// </summary>
    internal enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    internal class ServiceController
    {
        private string m_strServiceName = "";
        private bool m_blnStatusKnown = false;
        private ServiceControllerStatus m_objStatus;

        public string ServiceName
        {
            get { return this.m_strServiceName; }
            set { this.m_strServiceName = value; }
        }

        // mono-service がサービスのプロセスIDを書くロックファイル
        private string LockFile
        {
            get { return Path.Combine(Path.GetTempPath(), this.m_strServiceName + ".lock"); }
        }

        // 動いているサービスのプロセスID（動いていなければ 0）
        private int ProcessId
        {
            get
            {
                try
                {
                    int intProcessId = Convert.ToInt32(File.ReadAllText(this.LockFile).Trim());
                    return Process.GetProcessById(intProcessId).HasExited ? 0 : intProcessId;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!this.m_blnStatusKnown)
                {
                    this.m_objStatus = this.ProcessId != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                    this.m_blnStatusKnown = true;
                }
                return this.m_objStatus;
            }
        }

        // 保持している Status を捨て、次に読むときに調べ直す
        public void Refresh()
        {
            this.m_blnStatusKnown = false;
        }

        // NAVDefSetup.exe と同じフォルダの <ServiceName>.exe を mono-service で起動する
        public void Start()
        {
            // 異常終了したサービスのロックファイルが残っていると mono-service は起動しないため消す
            if (this.ProcessId == 0)
            {
                File.Delete(this.LockFile);
            }
            string strFolder = Path.GetDirectoryName(typeof(ServiceController).Assembly.Location);
            Run("mono-service", "-l:" + this.LockFile + " " + Path.Combine(strFolder, this.m_strServiceName + ".exe"));
        }

        // SIGTERM を送ると mono-service が OnStop を呼び、ロックファイルを消す
        public void Stop()
        {
            int intProcessId = this.ProcessId;
            if (intProcessId == 0)
            {
                throw new InvalidOperationException(this.m_strServiceName + " は起動していません。");
            }
            Run("kill", Convert.ToString(intProcessId));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            this.Refresh();
            while (this.Status != desiredStatus)
            {
                Thread.Sleep(250);
                this.Refresh();
            }
        }

        private static void Run(string fileName, string arguments)
        {
            ProcessStartInfo objStartInfo = new ProcessStartInfo(fileName, arguments);
            objStartInfo.UseShellExecute = false;
            Process.Start(objStartInfo).WaitForExit();
        }
    }
}
