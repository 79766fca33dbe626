/*
 * xUnit tests that drive the settings form frmSetup through reflection on its private fields and
 * methods, against an isolated registry and a real service process started with mono-service. For
 * each test, the constructor resets the settings, stops any running service, and seeds three
 * values before creating the form, which loads them as it is built. Run invokes a private method
 * while a WinForms timer closes every other open form and returns its caption, so a message box
 * neither blocks the test nor goes unnoticed. Dispose stops the service again so the next test
 * starts with none running.
 */
extern alias Setup;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using frmSetup = Setup::NAVDefSetup.frmSetup;

namespace NAVDefUpdater.Tests
{
    /// <summary>
    /// The settings window as Main creates it (needs an X display: xvfb-run).
    /// </summary>
    public class SetupFormTests : IDisposable
    {
        /// <summary>
        /// This must match the lock file path the form's ServiceController uses for
        /// NAVDefUpdateService, because it is read to find the service's process ID.
        /// </summary>
        static readonly string LockFile = Path.Combine(Path.GetTempPath(), "NAVDefUpdateService.lock");
        readonly frmSetup form;

        public SetupFormTests()
        {
            // Reset comes before the seeds so that values left by an earlier test do not leak into
            // this one.
            TestEnvironment.Reset();
            StopService();
            TestEnvironment.SetValue("LastDefFile", "20241201-005-x86.exe");
            TestEnvironment.SetValue("CheckSequence", 45);
            TestEnvironment.SetValue("MailTo", "admin@example.com");
            // The form is created last because it reads the registry values and the service state
            // when constructed.
            form = new frmSetup();
        }

        public void Dispose()
        {
            form.Dispose();
            StopService();
        }

        /// <summary>
        /// GetField returns null for an unknown name, which then throws here. Renaming a field in
        /// frmSetup therefore breaks the tests at run time, not at compile time.
        /// </summary>
        T Field<T>(string name)
        {
            return (T)typeof(frmSetup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        void SetText(string box, string text)
        {
            Field<Control>(box).Text = text;
        }

        /// <summary>Runs Setup as the 設定 button does; closes a message box it shows and returns its caption.</summary>
        string RunSetup()
        {
            return Run("Setup", null);
        }

        /// <summary>Runs one of the form's methods; closes a message box it shows and returns its caption.</summary>
        string Run(string method, object[] arguments)
        {
            string caption = null;
            // A WinForms timer ticks on the UI thread. A modal message box shown by the invoked
            // method runs a message loop, so Tick can fire and close it.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
            closer.Interval = 200;
            closer.Tick += delegate
            {
                // The open forms are copied first because closing a form removes it from
                // Application.OpenForms during the loop.
                Form[] forms = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                foreach (Form open in forms)
                {
                    // Every form except the one under test is closed; caption keeps the text of
                    // the last one closed, or stays null when none was shown.
                    if (open != form)
                    {
                        caption = open.Text;
                        open.Close();
                    }
                }
            };
            closer.Start();
            // An exception thrown by the invoked method arrives wrapped in a
            // TargetInvocationException.
            typeof(frmSetup).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
            closer.Stop();
            return caption;
        }

        static int ServiceProcess()
        {
            try
            {
                // The lock file holds the service's process ID as text. A missing file, bad text
                // or an unknown process all give 0.
                Process process = Process.GetProcessById(int.Parse(File.ReadAllText(LockFile).Trim()));
                return process.HasExited ? 0 : process.Id;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        static void StopService()
        {
            int id = ServiceProcess();
            if (id != 0)
            {
                // After the kill, this waits up to 100 × 100 ms = 10 s for the process to exit.
                Process.Start("kill", id.ToString()).WaitForExit();
                for (int i = 0; i < 100 && ServiceProcess() != 0; i++)
                {
                    Thread.Sleep(100);
                }
            }
            // a service killed while it starts leaves its lock file, which stops mono-service from starting again
            File.Delete(LockFile);
        }

        [Fact]
        public void LoadsTheStoredValuesIntoItsFields()
        {
            // The label shows the version taken from the LastDefFile seeded in the constructor.
            Assert.Equal("2024/12/01 rev.005", Field<Label>("lblVerNumber").Text);
            Assert.Equal("45", Field<TextBox>("txtCheckSequence").Text);
            // RetrySequence was not seeded, so the text is RegiInfo's default of 15.
            Assert.Equal("15", Field<TextBox>("txtRetrySequence").Text);
            Assert.Equal("admin@example.com", Field<TextBox>("txtMailTo").Text);
            // The service is stopped, so the status button offers to start it; the settings button
            // is disabled right after loading.
            Assert.Equal("開始", Field<Button>("btnStatus").Text);
            Assert.False(Field<Button>("btnSetup").Enabled);
        }

        [Fact]
        public void SetupWithGoodInputWritesTheValuesAndStartsTheService()
        {
            SetText("txtCheckSequence", "20");
            SetText("txtProxyAddress", "localhost");
            // An empty port is saved as 80, as the assertion below checks.
            SetText("txtProxyPort", "");
            Field<CheckBox>("chkMailSetting").Checked = true;
            SetText("txtSMTPServer", "127.0.0.1");
            SetText("txtMailFrom", "navdef@example.com");

            // A null caption means Setup showed no message box.
            Assert.Null(RunSetup());

            Assert.Equal(20, TestEnvironment.GetValue("CheckSequence"));
            Assert.Equal("localhost", TestEnvironment.GetValue("ProxyAddress"));
            Assert.Equal(80, TestEnvironment.GetValue("ProxyPort"));
            // The checked box is stored as 1.
            Assert.Equal(1, TestEnvironment.GetValue("MailSetting"));
            Assert.Equal("navdef@example.com", TestEnvironment.GetValue("MailFrom"));
            Assert.NotEqual(0, ServiceProcess());
            Assert.Equal("停止", Field<Button>("btnStatus").Text);
            Assert.False(Field<Button>("btnSetup").Enabled);
        }

        [Fact]
        public void TheTimerShowsAServiceStartedOutsideTheWindow()
        {
            string service = Path.Combine(Path.GetDirectoryName(typeof(frmSetup).Assembly.Location), "NAVDefUpdateService.exe");
            // The service is started outside the form, then the loop waits up to 10 s for its
            // process ID to appear.
            Process.Start("mono-service", "-l:" + LockFile + " " + service).WaitForExit();
            for (int i = 0; i < 100 && ServiceProcess() == 0; i++)
            {
                Thread.Sleep(100);
            }

            // The timer handler is called directly instead of waiting for the form's timer to
            // fire.
            Assert.Null(Run("OnCheckService", new object[] { null, EventArgs.Empty }));

            Assert.Equal("停止", Field<Button>("btnStatus").Text);
            Assert.True(Field<MenuItem>("mnItemEnd").Enabled);
        }

        [Fact]
        public void AStopThatFailsFromTheMenuShowsAMessage()
        {
            object[] click = new object[] { null, EventArgs.Empty };
            Assert.Null(Run("mnItemStart_Click", click));
            Assert.NotEqual(0, ServiceProcess());
            // The service is stopped behind the form's back, so the menu's stop finds no process,
            // fails, and shows a message.
            StopService();

            Assert.Equal("サービスの操作に失敗しました。", Run("mnItemEnd_Click", click));
        }

        [Theory]
        [InlineData("txtCheckSequence", "")]
        [InlineData("txtProxyAddress", "no-such-host.invalid")]
        [InlineData("chkMailSetting", "")]
        public void SetupWithABadValueWritesNothing(string box, string text)
        {
            SetText("txtMailFrom", "navdef@example.com");
            // Checking the mail box leaves the other mail fields as loaded, which Setup rejects.
            if (box == "chkMailSetting")
            {
                Field<CheckBox>(box).Checked = true;
            }
            else
            {
                SetText(box, text);
            }

            Assert.Equal("入力値エラー", RunSetup());

            // MailFrom still absent shows that even the valid field was not written, and
            // CheckSequence keeps its seeded 45.
            Assert.Null(TestEnvironment.GetValue("MailFrom"));
            Assert.Equal(45, TestEnvironment.GetValue("CheckSequence"));
            // 0 means no service process was started.
            Assert.Equal(0, ServiceProcess());
        }

        [Fact]
        public void TheErrorIconIsClearedOnceTheValueIsCorrected()
        {
            ErrorProvider errors = Field<ErrorProvider>("errorProvider");
            TextBox interval = Field<TextBox>("txtCheckSequence");
            TextBox mailTo = Field<TextBox>("txtMailTo");
            Field<CheckBox>("chkMailSetting").Checked = true;
            form.Show();

            interval.Text = "ten";
            // ValidationConstraints.None validates all child controls, so each box's Validating
            // handler runs and sets or clears its error.
            form.ValidateChildren(ValidationConstraints.None);
            Assert.Equal("正の整数型", errors.GetError(interval));
            interval.Text = "10";
            form.ValidateChildren(ValidationConstraints.None);
            // A cleared error reads back as an empty string, not null.
            Assert.Equal("", errors.GetError(interval));

            mailTo.Text = "admin.example.com";
            form.ValidateChildren(ValidationConstraints.None);
            Assert.Equal("メールアドレス形式", errors.GetError(mailTo));
            mailTo.Text = "admin@example.com";
            form.ValidateChildren(ValidationConstraints.None);
            Assert.Equal("", errors.GetError(mailTo));
        }
    }
}
