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
            // Both of the first tests start with null and no StandIn server. The second test
            // checks that the program then has no Connect.
            using (var d = FormDriver.Start(null))
            {
                Assert.Equal("Open Database", d.LoginTitle);
                Assert.True(d.Invoke(() => d.Form.Visible));
                var tabs = d.Invoke(() => d.Get<TabControl>("tabControl1").TabPages.Count);
                // There are 9 tab pages, and tab_GameServer is captioned "Game Server".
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
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                var no = d.Get<MaskedTextBox>("m_GameNo");
                // "x" in m_GameNo is rejected with one "Invalid data" box, and the same text is
                // written to t_log.
                d.Do(() => { FormDriver.Show(no); no.Text = "x"; });
                Assert.Equal("Invalid data", d.CloseBox());
                Assert.Null(d.Box());
                Assert.Contains("Invalid data", d.Invoke(() => d.Get<TextBox>("t_log").Text));
                // The test waits 1.5 s before reading InvalidDataStatus, so it does not depend on
                // the label becoming visible at once.
                System.Threading.Thread.Sleep(1500);
                Assert.True(d.Invoke(() => d.Get<ToolStripStatusLabel>("InvalidDataStatus").Visible));
                // Clear Log leaves t_log empty.
                d.Click("clearLogToolStripMenuItem");
                Assert.Equal("", d.Invoke(() => d.Get<TextBox>("t_log").Text));
            }
        }
    }
}
