// スタンドイン: Windows のサービス制御マネージャの代わりです。
// Windows 以外のビルドで System.ServiceProcess.ServiceController の代わりに NAVDefSetup へ組み込まれ、
// サービスの開始と停止を mono-service に任せます。frmSetup が呼ぶメンバーだけを持ちます。
// ロックファイルは <一時フォルダ>/<ServiceName>.lock です（README の mono-service の起動コマンドと同じ）。
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    internal enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    internal class ServiceController
    {
        private string m_strServiceName = "";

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
            get { return this.ProcessId != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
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
            Run("kill", Convert.ToString(this.ProcessId));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (this.Status != desiredStatus)
            {
                Thread.Sleep(250);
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
