/*
 * Reads a download page over HTTP, extracts the link and MD5 hash of the newest definition file,
 * then downloads that file, checks its hash and writes it to the temp folder. GetDownloadInfo must
 * run first: it fills the file name, download URL and expected hash that GetDefinitionFile needs.
 * GetDefinitionFile then sets the local path exposed by DefinitionFilePath. Both methods use the
 * same retry loop, proxy and credential settings, and both report failure by throwing.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Threading;
using System.Security.Cryptography;

namespace NAVDefUpdateService
{
    public class SiteReader
    {
        /// <summary>
        /// Number of request attempts, not extra retries: 1 means a single try. A value of 0 or
        /// less makes no request at all and fails with the "retried" message.
        /// </summary>
        private int m_intRetryLimit;
        /// <summary>
        /// Seconds to sleep after each WebException before the next attempt.
        /// </summary>
        private int m_intRetrySequence;
        private string m_strBaseURL;
        /// <summary>
        /// Proxy URI string; when empty, no proxy is assigned to the request.
        /// </summary>
        private string m_strProxyInfo;
        /// <summary>
        /// When true, the user name and password are attached to the proxy only.
        /// </summary>
        private bool m_blnCredentialSetting;
        private string m_strCredentialUser;
        private string m_strCredentialPassword;
        private int m_intCheckSequence;
        /// <summary>
        /// Absolute download URL built by GetDownloadInfo; GetDefinitionFile refuses to run while
        /// it is empty.
        /// </summary>
        private string m_strDownloadSiteURL;
        /// <summary>
        /// Bare file name taken from the link, shaped like DDDDDDDD-DDD-x86.exe.
        /// </summary>
        private string m_strDefFileName;
        /// <summary>
        /// Expected hash text read from the page. It stays empty if no MD5 line follows the link,
        /// and then the later comparison fails.
        /// </summary>
        private string m_strMD5Value;
        /// <summary>
        /// Temp folder plus file name. It is set at the start of GetDefinitionFile, before the
        /// download has succeeded.
        /// </summary>
        private string m_strLocalDefFilePath;

        public SiteReader(string BaseURL, string ProxyInfo, int RetryLimit, int RetrySequence)
        {
            // Only one trailing slash is removed, so a base ending in "defs/" becomes "defs"; all
            // constructors that take a base URL do the same.
            if (!BaseURL.EndsWith("/"))
            {
                this.m_strBaseURL = BaseURL;
            }
            else
            {
                this.m_strBaseURL = BaseURL.Remove(BaseURL.Length - 1, 1);
            }

            this.m_strProxyInfo = ProxyInfo;
            this.m_blnCredentialSetting = false;
            this.m_strCredentialUser = "";
            this.m_strCredentialPassword = "";
            this.m_intRetryLimit = RetryLimit;
            this.m_strDownloadSiteURL = "";
            this.m_strDefFileName = "";
            this.m_strMD5Value = "";
            this.m_strLocalDefFilePath = "";
            this.m_intCheckSequence = 60;
            this.m_intRetrySequence = RetrySequence;
        }

        public SiteReader(string BaseURL, int RetryLimit, int RetrySequence)
        {
            if (!BaseURL.EndsWith("/"))
            {
                this.m_strBaseURL = BaseURL;
            }
            else
            {
                this.m_strBaseURL = BaseURL.Remove(BaseURL.Length - 1, 1);
            }

            this.m_strProxyInfo = "";
            this.m_blnCredentialSetting = false;
            this.m_strCredentialUser = "";
            this.m_strCredentialPassword = "";
            this.m_intRetryLimit = RetryLimit;
            this.m_strDownloadSiteURL = "";
            this.m_strDefFileName = "";
            this.m_strMD5Value = "";
            this.m_strLocalDefFilePath = "";
            this.m_intCheckSequence = 60;
            this.m_intRetrySequence = RetrySequence;
        }

        /// <summary>
        /// Defaults to one attempt and a 15-second wait, so a single failed request is final.
        /// </summary>
        public SiteReader(string BaseURL, string ProxyInfo)
        {
            if (!BaseURL.EndsWith("/"))
            {
                this.m_strBaseURL = BaseURL;
            }
            else
            {
                this.m_strBaseURL = BaseURL.Remove(BaseURL.Length - 1, 1);
            }

            this.m_strProxyInfo = ProxyInfo;
            this.m_blnCredentialSetting = false;
            this.m_strCredentialUser = "";
            this.m_strCredentialPassword = "";
            this.m_intRetryLimit = 1;
            this.m_strDownloadSiteURL = "";
            this.m_strDefFileName = "";
            this.m_strMD5Value = "";
            this.m_strLocalDefFilePath = "";
            this.m_intCheckSequence = 60;
            this.m_intRetrySequence = 15;
        }

        public SiteReader(string BaseURL)
        {
            if (!BaseURL.EndsWith("/"))
            {
                this.m_strBaseURL = BaseURL;
            }
            else
            {
                this.m_strBaseURL = BaseURL.Remove(BaseURL.Length - 1, 1);
            }

            this.m_strProxyInfo = "";
            this.m_blnCredentialSetting = false;
            this.m_strCredentialUser = "";
            this.m_strCredentialPassword = "";
            this.m_intRetryLimit = 1;
            this.m_strDownloadSiteURL = "";
            this.m_strDefFileName = "";
            this.m_strMD5Value = "";
            this.m_strLocalDefFilePath = "";
            this.m_intCheckSequence = 60;
            this.m_intRetrySequence = 15;
        }

        /// <summary>
        /// With an empty base URL, GetDownloadInfo throws until BaseURL is set.
        /// </summary>
        public SiteReader()
        {
            this.m_strBaseURL = "";
            this.m_strProxyInfo = "";
            this.m_blnCredentialSetting = false;
            this.m_strCredentialUser = "";
            this.m_strCredentialPassword = "";
            this.m_intRetryLimit = 1;
            this.m_strDownloadSiteURL = "";
            this.m_strDefFileName = "";
            this.m_strMD5Value = "";
            this.m_strLocalDefFilePath = "";
            this.m_intCheckSequence = 60;
            this.m_intRetrySequence = 15;
        }

        /// <summary>
        /// プロキシ情報
        /// </summary>
        public string ProxyInfo
        {
            set { this.m_strProxyInfo = value; }
        }

        // BASIC認証使用
        public bool CredentialSetting
        {
            set { this.m_blnCredentialSetting = value; }
        }

        // BASIC認証時ユーザー名
        public string CredentialUser
        {
            set { this.m_strCredentialUser = value; }
        }

        // BASIC認証時パスワード
        public string CredentialPassword
        {
            set { this.m_strCredentialPassword = value; }
        }

        // ベースURL
        public string BaseURL
        {
            // Unlike the constructors, this setter stores the value as given, trailing slash
            // included.
            set { this.m_strBaseURL = value; }
        }
        
        // 再取得指示回数
        public int RetryLimit
        {
            set { this.m_intRetryLimit = value; }
        }

        // 再取得指示秒数
        public int RetrySequence
        {
            set { this.m_intRetrySequence = value; }
        }
        public int CheckSequence
        {
            set { this.m_intCheckSequence = value; }
        }

        // ローカルに保存した定義ファイルのフルパス
        public string DefinitionFilePath
        {
            // Empty until GetDefinitionFile runs, and set even if that download then fails.
            get { return this.m_strLocalDefFilePath; }
        }

        // ダウンロードサイトから取得した該当定義ファイル名
        public string DefinitionFileName
        {
            // Empty until GetDownloadInfo has matched a link.
            get { return this.m_strDefFileName; }
        }

        /// <summary>
        /// ダウンロードサイトのダウンロードサイトURLと定義ファイル名、定義ファイルのMD5ハッシュ値を取得する
        /// 取得中にエラーが発生した場合は Exception をスローします（例外をキャッチして下さい）。
        /// </summary>
        public void GetDownloadInfo()
        {
            // A base URL is required before any request is made.
            if (this.m_strBaseURL.Equals(""))
            {
                throw new Exception("ベースURLが指定されていません。");
            }

            Stream objStream = null;
            HttpWebRequest objHttpWebRequest = null;
            HttpWebResponse objHttpWebResponse = null;
            Encoding enc;
            StreamReader objStreamReader = null;
            StringBuilder strMessage = new StringBuilder();

            try
            {
                // A 200 response ends the loop early. A WebException is recorded with its attempt
                // number and, for protocol errors, the URI, status code and description; the
                // thread then sleeps m_intRetrySequence seconds and tries again. Any other
                // exception ends the method at once. Example: limit 3 and wait 15 with every
                // attempt failing gives three recorded messages and about 45 seconds of sleep.
                for (int i = 0; i < this.m_intRetryLimit; i++)
                {
                    try
                    {
                        objHttpWebRequest = (HttpWebRequest)WebRequest.Create(this.m_strBaseURL);
                        objHttpWebRequest.Timeout = 300000; // 5 minute timeout
                        objHttpWebRequest.UserAgent = "NAVDefUpdateService";
                        
                        // The proxy is set only when one is given; otherwise the request keeps its
                        // default proxy setting.
                        if (!this.m_strProxyInfo.Equals(""))
                        {
                            objHttpWebRequest.Proxy = new WebProxy(this.m_strProxyInfo);
                            if (this.m_blnCredentialSetting)
                            {
                                objHttpWebRequest.Proxy.Credentials = new NetworkCredential(this.m_strCredentialUser, this.m_strCredentialPassword);
                            }
                        }

                        objHttpWebResponse = (HttpWebResponse)objHttpWebRequest.GetResponse();
                        
                        // A response that neither throws nor returns 200 starts the next attempt
                        // immediately, without the wait.
                        if (objHttpWebResponse != null && objHttpWebResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            /* ファイルURLの取得に成功した */
                            break;
                        }
                    }
                    catch (WebException e)
                    {
                        strMessage.Append(i + 1);
                        strMessage.Append("回目 : ");
                        strMessage.Append(e.Message);
                        strMessage.Append(Environment.NewLine);

                        // ProtocolError means the server answered with an error status, so
                        // e.Response holds an HttpWebResponse whose details are added to the
                        // message.
                        if (e.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpWebResponse objWebResponse = (HttpWebResponse)e.Response;
                            strMessage.Append(objWebResponse.ResponseUri.ToString());
                            strMessage.Append(Environment.NewLine);
                            strMessage.Append(objWebResponse.StatusCode.ToString());
                            strMessage.Append(" : ");
                            strMessage.Append(objWebResponse.StatusDescription);
                            strMessage.Append(Environment.NewLine);
                        }

                        if (objHttpWebResponse != null)
                        {
                            objHttpWebResponse.Close();
                        }

                        /* 再取得指示秒数待機 */
                        Thread.Sleep(this.m_intRetrySequence * 1000);
                        continue;
                    }
                    catch (Exception ee)
                    {
                        if (objHttpWebResponse != null)
                        {
                            objHttpWebResponse.Close();
                        }

                        throw ee;
                    }
                }

                // Reached with null when no attempt produced a response; the collected per-attempt
                // messages go into the exception text.
                if (objHttpWebResponse == null)
                {
                    throw new Exception("指定回数リトライしましたが、" + this.m_strBaseURL + "よりファイルURLを取得できませんでした。" + Environment.NewLine + strMessage);
                }
                    
                objStream = objHttpWebResponse.GetResponseStream();
                // The page is decoded as Shift_JIS.
                enc = Encoding.GetEncoding("SHIFT_JIS");
                objStreamReader = new StreamReader(objStream, enc);

                // Matches an anchor whose quoted href has no whitespace and ends in eight digits,
                // a hyphen, three digits and -x86.exe; only the first matching line is used.
                Regex objRegex = new Regex(@"\<a href\s*=\s*""(?<link>\S+\d{8}\-\d{3}\-x86\.exe)""\>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                string strHref = "";

                string strBuffer = "";

                // Peek returns -1 at the end of the stream, which ends the scan.
                while (0 <= objStreamReader.Peek())
                {
                    strBuffer = objStreamReader.ReadLine();

                    if (objRegex.IsMatch(strBuffer))
                    {
                        strHref = objRegex.Match(strBuffer).Result("${link}");

                        // After the link is found, the regex is replaced by one that looks for a
                        // line with an "MD5" anchor followed by the hash word and another anchor.
                        // The first such line supplies m_strMD5Value, and the outer scan stops
                        // whether or not one was found.
                        objRegex = new Regex(@"\<a href\s*=\s*""\S+""\>MD5\</a\>:\s*(?<md5>\w+)\s*\<a href\s*=\s*""", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                        while (0 <= objStreamReader.Peek())
                        {
                            strBuffer = objStreamReader.ReadLine();

                            if (objRegex.IsMatch(strBuffer))
                            {
                                this.m_strMD5Value = objRegex.Match(strBuffer).Result("${md5}");
                                break;
                            }
                        }

                        break;
                    }
                }

                // A page with no matching link is an error.
                if (strHref.Equals(""))
                {
                    throw new Exception("定義ファイルダウンロードサイトのリンク取得に失敗しました。");
                }

                // Keeps only the file name from the href. The greedy \S+ backtracks just far
                // enough to leave the last eight-digit-hyphen-three-digit-x86.exe run for the
                // group.
                objRegex = new Regex(@"\S+(?<file>\d{8}\-\d{3}\-x86\.exe)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                this.m_strDefFileName = objRegex.Match(strHref).Result("${file}");

                // Checks whether the href already begins with a scheme, host and slash. If it does
                // not, the scheme and host taken from the base URL are put directly in front of
                // it, so a root-relative href starting with a slash becomes an absolute URL on the
                // same host.
                objRegex = new Regex(@"(?<base>https?://[^\f\n\r\t\v/]+)/", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                if (!objRegex.IsMatch(strHref))
                {
                    this.m_strDownloadSiteURL = objRegex.Match(this.m_strBaseURL).Result("${base}") + strHref;
                }
                else
                {
                    this.m_strDownloadSiteURL = strHref;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closes the reader, stream and response on every path; the request itself holds
                // nothing to close.
                if (objStreamReader != null)
                {
                    objStreamReader.Close();
                    objStreamReader = null;
                }

                if (objStream != null)
                {
                    objStream.Close();
                    objStream = null;
                }

                if (objHttpWebResponse != null)
                {
                    objHttpWebResponse.Close();
                    objHttpWebResponse = null;
                }

                if (objHttpWebRequest != null)
                {
                    objHttpWebRequest = null;
                }
            }
        }

        /// <summary>
        /// ダウンロードサイトより最新の定義ファイルをローカルにダウンロードする
        /// 取得中にエラーが発生した場合は Exception をスローします（例外をキャッチして下さい）。
        /// </summary>
        public void GetDefinitionFile()
        {
            // Requires a successful GetDownloadInfo call first.
            if (this.m_strDownloadSiteURL.Equals(""))
            {
                throw new Exception("定義ファイルダウンロードサイトURLが指定されていません。");
            }

            // Path.GetTempPath ends with a directory separator, so the file name is appended
            // directly.
            this.m_strLocalDefFilePath = Path.GetTempPath() + this.m_strDefFileName;

            Stream objStream = null;
            HttpWebRequest objHttpWebRequest = null;
            HttpWebResponse objHttpWebResponse = null;
            BinaryWriter objBinaryWriter = null;
            FileStream objFileStream = null;
            BinaryReader objBinaryReader = null;
            StringBuilder strMessage = new StringBuilder();

            try
            {
                // Same attempt, logging and wait behaviour as in GetDownloadInfo, but against the
                // download URL.
                for (int i = 0; i < this.m_intRetryLimit; i++)
                {
                    try
                    {
                        objHttpWebRequest = (HttpWebRequest)WebRequest.Create(this.m_strDownloadSiteURL);
                        objHttpWebRequest.Timeout = 300000; // 5 minute timeout
                        objHttpWebRequest.UserAgent = "NAVDefUpdateService";

                        if (!this.m_strProxyInfo.Equals(""))
                        {
                            objHttpWebRequest.Proxy = new WebProxy(this.m_strProxyInfo);
                            if (this.m_blnCredentialSetting)
                            {
                                objHttpWebRequest.Proxy.Credentials = new NetworkCredential(this.m_strCredentialUser, this.m_strCredentialPassword);
                            }
                        }

                        objHttpWebResponse = (HttpWebResponse)objHttpWebRequest.GetResponse();

                        if (objHttpWebResponse != null && objHttpWebResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            /* 定義ファイルの取得に成功した */
                            break;
                        }
                    }
                    catch (WebException e)
                    {
                        strMessage.Append(i + 1);
                        strMessage.Append("回目 : ");
                        strMessage.Append(e.Message);
                        strMessage.Append(Environment.NewLine);

                        if (e.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpWebResponse objWebResponse = (HttpWebResponse)e.Response;
                            strMessage.Append(objWebResponse.ResponseUri.ToString());
                            strMessage.Append(Environment.NewLine);
                            strMessage.Append(objWebResponse.StatusCode.ToString());
                            strMessage.Append(" : ");
                            strMessage.Append(objWebResponse.StatusDescription);
                            strMessage.Append(Environment.NewLine);
                        }

                        if (objHttpWebResponse != null)
                        {
                            objHttpWebResponse.Close();
                        }

                        /* 再取得指示秒数待機 */
                        Thread.Sleep(this.m_intRetrySequence * 1000);
                        continue;
                    }
                    catch (Exception ee)
                    {
                        if (objHttpWebResponse != null)
                        {
                            objHttpWebResponse.Close();
                        }

                        throw ee;
                    }
                }

                if (objHttpWebResponse == null)
                {
                    throw new Exception("指定回数リトライしましたが、" + this.m_strDownloadSiteURL + "より該当定義ファイルを受信できませんでした。" + Environment.NewLine + strMessage);
                }

                objStream = objHttpWebResponse.GetResponseStream();
                // The whole body is read into memory, sized by the server's Content-Length;
                // ReadBytes returns fewer bytes if the stream ends early.
                int contentLength = (int)objHttpWebResponse.ContentLength;
                objBinaryReader = new BinaryReader(objStream);
                Byte[] Buffer = objBinaryReader.ReadBytes(contentLength);
                objBinaryReader.Close();
                objBinaryReader = null;
                objStream.Close();
                objStream = null;

                // The hash is written as two lowercase hex digits per byte, 32 characters for 16
                // bytes, and compared with the page's value ignoring case. A mismatch throws
                // before anything is written to disk.
                MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                Byte[] bytMD5Value = md5CSP.ComputeHash(Buffer);
                StringBuilder strMD5Value = new StringBuilder();
                foreach (Byte bytPass in bytMD5Value)
                {
                    strMD5Value.Append(bytPass.ToString("x2"));
                }

                if (this.m_strMD5Value.ToUpper() != strMD5Value.ToString().ToUpper())
                {
                    throw new Exception("取得ファイルのMD5ハッシュ値が一致しませんでした。");
                }

                // FileMode.Create overwrites any leftover file of the same name in the temp
                // folder.
                objFileStream = new FileStream(this.m_strLocalDefFilePath, FileMode.Create);
                objBinaryWriter = new BinaryWriter(objFileStream);
                objBinaryWriter.Write(Buffer);
                objBinaryWriter.Flush();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Releases whatever is still open. On the success path the reader and stream are
                // already null, so only the writer, file stream and response are closed here.
                if (objBinaryReader != null)
                {
                    objBinaryReader.Close();
                    objBinaryReader = null;
                }

                if (objStream != null)
                {
                    objStream.Close();
                    objStream = null;
                }

                if (objBinaryWriter != null)
                {
                    objBinaryWriter.Close();
                    objBinaryWriter = null;
                }

                if (objFileStream != null)
                {
                    objFileStream.Close();
                    objFileStream = null;
                }

                if (objHttpWebResponse != null)
                {
                    objHttpWebResponse.Close();
                    objHttpWebResponse = null;
                }

                if (objHttpWebRequest != null)
                {
                    objHttpWebRequest = null;
                }
            }
        }
    }
}
