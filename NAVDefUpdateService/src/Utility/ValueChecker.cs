/*
 * Static input checks: two regular expressions for positive integers and mail addresses, and a DNS
 * lookup for host names. The class cannot be instantiated, and the regex methods pass their
 * argument straight to Regex.IsMatch.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace lansavo.NAVDefUpdater.Utility
{
    /// <summary>
    /// 入力値のチェックを行います。
    /// </summary>
    public class ValueChecker
    {
        private ValueChecker()
        {
        }

        /// <summary>
        /// 数字のみで、0より大きい値か（空文字は不可）
        /// </summary>
        public static bool IsPositiveInteger(string value)
        {
            // Leading zeros are allowed, so "007" passes, while "0" and "" fail. There is no
            // length limit, so digits beyond the int range still pass.
            return Regex.IsMatch(value, @"^0*[1-9][0-9]*$");
        }

        /// <summary>
        /// メールアドレス形式か
        /// </summary>
        public static bool IsMailAddress(string value)
        {
            // At least one dot is required after the @, so a bare single-label domain fails.
            return Regex.IsMatch(value, @"^[\w\.\-\+]+@[\w\-]+(\.[\w\-]+)+$");
        }

        /// <summary>
        /// ホスト名がDNSで解決できるか
        /// </summary>
        public static bool IsExistsHost(string host)
        {
            try
            {
                // Any lookup failure, including a host with no addresses, gives false.
                return Dns.GetHostEntry(host).AddressList.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
