/*
 * Checks that RegiInfo falls back to fixed defaults when nothing is stored. It also checks that a
 * value written by one instance, or stored directly through TestEnvironment, is read back by a
 * fresh instance's Reader. The ValueChecker and Ping tests check the input rules with sample
 * strings and hosts.
 */
using lansavo.NAVDefUpdater.Utility;
using Xunit;

namespace NAVDefUpdater.Tests
{
    public class RegiInfoTests
    {
        public RegiInfoTests()
        {
            // Clearing stored values first means the defaults test sees an empty store.
            TestEnvironment.Reset();
        }

        [Fact]
        public void ReaderGivesTheDefaultsWhereNothingIsStored()
        {
            RegiInfo info = new RegiInfo();
            info.Reader();

            Assert.Equal(30, info.CheckSequence);
            Assert.Equal(1, info.RetryLimit);
            Assert.Equal(15, info.RetrySequence);
            Assert.Equal(80, info.ProxyPort);
            Assert.Equal("", info.BaseURL);
            Assert.Equal("", info.LastDefFile);
            Assert.False(info.MailSetting);
        }

        [Fact]
        public void AValueSetThroughOneInstanceIsReadByANewOne()
        {
            // Values are assigned through properties with no save call, so the assertions show
            // each setter stores its value immediately.
            RegiInfo writer = new RegiInfo();
            writer.SaveFolderPath = "/srv/defs";
            writer.ProxyPort = 8080;
            writer.IsConnectCheck = true;
            // BaseURL is stored around RegiInfo, which shows Reader picks up values it did not
            // write itself.
            TestEnvironment.SetValue("BaseURL", "http://localhost/index.html");

            RegiInfo reader = new RegiInfo();
            reader.Reader();

            Assert.Equal("/srv/defs", reader.SaveFolderPath);
            Assert.Equal(8080, reader.ProxyPort);
            Assert.True(reader.IsConnectCheck);
            Assert.Equal("http://localhost/index.html", reader.BaseURL);
        }
    }

    public class ValueCheckerTests
    {
        [Theory]
        [InlineData("15", true)]
        [InlineData("0", false)]
        [InlineData("", false)]
        [InlineData("1a", false)]
        public void IsPositiveInteger(string value, bool expected)
        {
            Assert.Equal(expected, ValueChecker.IsPositiveInteger(value));
        }

        [Theory]
        [InlineData("admin@example.com", true)]
        [InlineData("admin.example.com", false)]
        [InlineData("", false)]
        public void IsMailAddress(string value, bool expected)
        {
            Assert.Equal(expected, ValueChecker.IsMailAddress(value));
        }

        [Theory]
        [InlineData("localhost", true)]
        [InlineData("no-such-host.invalid", false)]
        public void IsExistsHostAndPingHost(string host, bool expected)
        {
            // Both checks must agree: a resolvable host passes each, and an unresolvable name
            // fails each.
            Assert.Equal(expected, ValueChecker.IsExistsHost(host));
            Assert.Equal(expected, new Ping().PingHost(host));
        }
    }
}
