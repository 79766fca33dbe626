/*
 * Reports whether a host answers one ICMP echo within five seconds, turning any exception into
 * false.
 */
using System;
using System.Net.NetworkInformation;

namespace lansavo.NAVDefUpdater.Utility
{
    /// <summary>
    /// ネットワーク接続の確認を行います。
    /// </summary>
    public class Ping
    {
        /// <summary>
        /// ホストがpingに応答するか（名前解決できないホストは応答なし）
        /// </summary>
        public bool PingHost(string host)
        {
            try
            {
                // The timeout is 5000 ms; a name that cannot be resolved throws, and the catch
                // below turns that into false.
                PingReply objReply = new System.Net.NetworkInformation.Ping().Send(host, 5000);
                return objReply.Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
