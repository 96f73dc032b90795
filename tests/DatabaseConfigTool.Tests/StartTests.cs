// The program starts, the Login dialog can be cancelled, and the Log tab (job 12).
using System.Windows.Forms;
using Xunit;

namespace DatabaseConfigTool.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginThenMainWindowWithEveryTab()
        {
            using (var d = FormDriver.Start(null))
            {
                Assert.Equal("Open Database", d.LoginTitle);
                Assert.True(d.Invoke(() => d.Form.Visible));
                var tabs = d.Invoke(() => d.Get<TabControl>("tabControl1").TabPages.Count);
                Assert.Equal(9, tabs);
                Assert.Equal("Game Server", d.Invoke(() => d.Get<TabPage>("tab_GameServer").Text));
                Assert.Null(d.Box());
            }
        }

        [Fact]
        public void CancelLeavesTheProgramUnconnected()
        {
            using (var d = FormDriver.Start(null))
            {
                Assert.True(d.Invoke(() => d.Get<ToolStripStatusLabel>("DisconnectStatus").Visible));
                Assert.False(d.Invoke(() => d.Get<ToolStripStatusLabel>("ConnectStatus").Visible));
                Assert.Null(d.Form.Connect);
                Assert.Null(d.Box());
            }
        }

        [Fact]
        public void MessagesLandInTheLogAndClearLogEmptiesIt()
        {
            using (var d = FormDriver.Start(null))
            {
                var port = d.Get<TextBox>("t_LicensePort1");
                d.Do(() => { FormDriver.Show(port); port.Text = "x"; });
                Assert.Equal("Invalid data", d.CloseBox());
                Assert.Null(d.Box());
                Assert.Contains("Invalid data", d.Invoke(() => d.Get<TextBox>("t_log").Text));
                d.Click("clearLogToolStripMenuItem");
                Assert.Equal("", d.Invoke(() => d.Get<TextBox>("t_log").Text));
            }
        }
    }
}
