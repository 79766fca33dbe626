/*
 * Lets the framework's install tooling register the service. The RunInstaller attribute marks the
 * class for discovery, and InitializeComponent adds a process installer that runs the service
 * under LocalSystem and a service installer set to start automatically.
 */
using System.Timers;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;

using lansavo.NAVDefUpdater.Utility;

namespace NAVDefUpdateService
{
    [RunInstallerAttribute(true)]
    public class NAVDefUpdateServiceInstaller : Installer
    {
        private ServiceProcessInstaller m_objServiceProcessInstaller;
        /// <summary>
        /// Its ServiceName is set to the same name the service assigns itself, so the installed
        /// entry matches the running service.
        /// </summary>
        private ServiceInstaller m_objServiceInstaller;
        /// <summary>
        /// 必須のデザイナ変数。
        /// </summary>
        private System.ComponentModel.Container components = null;

        public NAVDefUpdateServiceInstaller()
        {
            InitializeComponent();
        }

        #region コンポーネント デザイナで生成されたコード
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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            m_objServiceProcessInstaller = new ServiceProcessInstaller();
            m_objServiceInstaller = new ServiceInstaller();
            // 
            // m_objServiceProcessInstaller
            // 
            m_objServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            m_objServiceProcessInstaller.Password = null;
            m_objServiceProcessInstaller.Username = null;
            // 
            // m_objServiceInstaller
            // 
            m_objServiceInstaller.ServiceName = "NAVDefUpdateService";
            m_objServiceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.AddRange(new Installer[] { m_objServiceProcessInstaller, m_objServiceInstaller });
        }

        #endregion
    }
}
