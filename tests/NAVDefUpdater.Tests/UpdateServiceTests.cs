/*
 * Tests the service's download-and-deploy cycle against a local download site, stored settings and
 * a loopback SMTP peer. SiteReader is driven directly: GetDownloadInfo has to run before
 * GetDefinitionFile, and the file it saves is checked against the bytes the site served.
 * UpdateNAVTests first writes settings through TestEnvironment, then runs one private UpdateNAV
 * pass by reflection. After that pass it checks the save folder, the recorded LastDefFile, the
 * event log and any mail sent.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace NAVDefUpdater.Tests
{
    public class SiteReaderTests
    {
        const string FileName = "20241201-005-x86.exe";

        [Fact]
        public void ReadsThePageThenDownloadsAndChecksTheFile()
        {
            using (DownloadSite site = new DownloadSite(FileName))
            {
                // Both readers are built with 1 and 0 as their numeric arguments, and the one in
                // FailsAfterItsRetries uses 2 and 0.
                NAVDefUpdateService.SiteReader reader = new NAVDefUpdateService.SiteReader(site.BaseURL, 1, 0);
                reader.GetDownloadInfo();
                reader.GetDefinitionFile();

                Assert.Equal(FileName, reader.DefinitionFileName);
                Assert.Equal(site.Content, File.ReadAllBytes(reader.DefinitionFilePath));
                File.Delete(reader.DefinitionFilePath);
            }
        }

        [Fact]
        public void FailsOnAWrongMd5()
        {
            // The second argument gives the site an MD5 that cannot match the served bytes, so the
            // failure is expected only when the file is checked.
            using (DownloadSite site = new DownloadSite(FileName, "0123456789abcdef0123456789abcdef"))
            {
                NAVDefUpdateService.SiteReader reader = new NAVDefUpdateService.SiteReader(site.BaseURL, 1, 0);
                reader.GetDownloadInfo();

                Exception error = Assert.Throws<Exception>(() => reader.GetDefinitionFile());
                Assert.Contains("MD5", error.Message);
            }
        }

        [Fact]
        public void FailsAfterItsRetries()
        {
            // Nothing is expected to listen on this port, so every attempt fails and the reader
            // runs out of retries.
            string url = "http://localhost:" + TestEnvironment.FreePort() + "/index.html";
            NAVDefUpdateService.SiteReader reader = new NAVDefUpdateService.SiteReader(url, 2, 0);

            Exception error = Assert.Throws<Exception>(() => reader.GetDownloadInfo());
            Assert.Contains("指定回数リトライしましたが", error.Message);
            // With 2 as the second argument, the message must name the second attempt.
            Assert.Contains("2回目", error.Message);
        }
    }

    public class UpdateNAVTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and cannot
        /// see another test's files.
        /// </summary>
        readonly string saveFolder = Path.Combine(TestEnvironment.Folder, "save-" + Guid.NewGuid().ToString("N"));

        public UpdateNAVTests()
        {
            TestEnvironment.Reset();
            Directory.CreateDirectory(saveFolder);
            // These values override stored defaults such as the RetrySequence of 15 checked in
            // RegiInfoTests.
            TestEnvironment.SetValue("NoAutoDeploySetting", 1);
            TestEnvironment.SetValue("SaveFolderPath", saveFolder);
            TestEnvironment.SetValue("RetrySequence", 0);
        }

        public void Dispose()
        {
            Directory.Delete(saveFolder, true);
        }

        /// <summary>Runs one check as the service's timer does.</summary>
        static void UpdateNAV()
        {
            // The instance is thrown away at once, so only its constructor's effects matter before
            // the private static UpdateNAV is invoked with no arguments.
            new NAVDefUpdateService.NAVDefUpdateService();
            typeof(NAVDefUpdateService.NAVDefUpdateService).GetMethod("UpdateNAV", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void SavesANewFileRemovesTheOldOneAndRecordsLastDefFile()
        {
            File.WriteAllText(Path.Combine(saveFolder, "20241130-001-x86.exe"), "old");
            TestEnvironment.SetValue("LastDefFile", "20241130-001-x86.exe");

            using (DownloadSite site = new DownloadSite("20241201-005-x86.exe"))
            {
                TestEnvironment.SetValue("BaseURL", site.BaseURL);
                UpdateNAV();
            }

            // Comparing against a one-element array proves the old file was deleted and only the
            // new one is left.
            Assert.Equal(new[] { Path.Combine(saveFolder, "20241201-005-x86.exe") }, Directory.GetFiles(saveFolder));
            Assert.Equal("20241201-005-x86.exe", TestEnvironment.GetValue("LastDefFile"));
            // The log text comes from the file name: 20241201-005 becomes 2024/12/01 rev.005.
            Assert.Contains("2024/12/01 rev.005", TestEnvironment.EventLog());
        }

        /// <summary>
        /// The site always offers 20241201-005. An equal LastDefFile is skipped as already
        /// deployed. A later date (20241202-001) or the same date with a higher revision (006) is
        /// skipped as older.
        /// </summary>
        [Theory]
        [InlineData("20241201-005-x86.exe", "既に展開済みの為")]
        [InlineData("20241202-001-x86.exe", "より古いバージョンの為")]
        [InlineData("20241201-006-x86.exe", "より古いバージョンの為")]
        public void SkipsAFileAlreadyDeployedOrOlder(string lastDefFile, string reason)
        {
            TestEnvironment.SetValue("LastDefFile", lastDefFile);

            using (DownloadSite site = new DownloadSite("20241201-005-x86.exe"))
            {
                TestEnvironment.SetValue("BaseURL", site.BaseURL);
                UpdateNAV();
                // A count of zero shows the skip happens before any file is fetched.
                Assert.Equal(0, site.Downloads);
            }

            Assert.Empty(Directory.GetFiles(saveFolder));
            Assert.Equal(lastDefFile, TestEnvironment.GetValue("LastDefFile"));
            Assert.Contains(reason, TestEnvironment.EventLog());
        }

        [Fact]
        public void SendsTheFailureMail()
        {
            TestEnvironment.SetValue("MailSetting", 1);
            TestEnvironment.SetValue("SMTPServer", "127.0.0.1");
            TestEnvironment.SetValue("MailFrom", "navdef@example.com");
            TestEnvironment.SetValue("MailTo", "admin@example.com");
            TestEnvironment.SetValue("MailSubject", "definitions");
            StringBuilder mail = new StringBuilder();
            // This has to bind port 25 on loopback because SMTPServer points at 127.0.0.1.
            TcpListener smtp = new TcpListener(IPAddress.Loopback, 25);
            smtp.Start();
            Thread peer = new Thread(() => ReceiveMail(smtp, mail));
            peer.Start();

            using (DownloadSite site = new DownloadSite("20241201-005-x86.exe", "0123456789abcdef0123456789abcdef"))
            {
                TestEnvironment.SetValue("BaseURL", site.BaseURL);
                UpdateNAV();
            }
            // The join has a timeout, so a run that never finishes its mail cannot block the test
            // forever.
            peer.Join(10000);
            smtp.Stop();

            // The wrong MD5 must be logged with the entry type shown and also reported by mail.
            Assert.Contains("EntryType: 1", TestEnvironment.EventLog());
            Assert.Contains("MD5", TestEnvironment.EventLog());
            Assert.Contains("RCPT TO: <admin@example.com>", mail.ToString());
            Assert.Contains("Subject: definitions", mail.ToString());
        }

        /// <summary>A minimal SMTP peer: answers each command and keeps what the client sent.</summary>
        static void ReceiveMail(TcpListener smtp, StringBuilder mail)
        {
            using (TcpClient client = smtp.AcceptTcpClient())
            using (StreamReader input = new StreamReader(client.GetStream()))
            using (StreamWriter output = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
            {
                output.WriteLine("220 localhost");
                bool data = false;
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    // Every line is kept, including the message body, which is why the Subject
                    // header can be asserted afterwards.
                    mail.AppendLine(line);
                    if (data)
                    {
                        // Inside DATA no line gets a reply until the lone "." that ends the
                        // message.
                        if (line == ".")
                        {
                            data = false;
                            output.WriteLine("250 OK");
                        }
                    }
                    else if (line.StartsWith("DATA"))
                    {
                        data = true;
                        output.WriteLine("354 go on");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        output.WriteLine("221 bye");
                        return;
                    }
                    else
                    {
                        output.WriteLine("250 OK");
                    }
                }
            }
        }
    }
}
