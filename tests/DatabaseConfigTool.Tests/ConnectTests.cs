// Job 1: connecting through the Login dialog, at start and from File > Open Database.
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DatabaseConfigTool.Tests
{
    public class ConnectTests
    {
        [Fact]
        public void LoginConnectsAndFillsTheTabs()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                // A successful start leaves no message box open. The status bar shows the
                // connected label, not the disconnected one. The server tree's first node carries
                // the server's name, and the folder tree lists a C: drive.
                Assert.Null(d.Box());
                Assert.True(d.Invoke(() => d.Get<ToolStripStatusLabel>("ConnectStatus").Visible));
                Assert.False(d.Invoke(() => d.Get<ToolStripStatusLabel>("DisconnectStatus").Visible));
                Assert.Equal(s.Server, d.Invoke(() => d.Get<TreeView>("treeView1").Nodes[0].Text));
                Assert.Contains("C:", d.Invoke(() => d.Get<TreeView>("dbPath").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

                // Reopening goes through the Login dialog a second time. It must again bring no
                // box and leave the connection Open.
                s.Reopen(d);
                Assert.Null(d.Box());
                Assert.True(d.Invoke(() => d.Form.Connect.State == System.Data.ConnectionState.Open));
                Assert.True(d.Invoke(() => d.Get<ToolStripStatusLabel>("ConnectStatus").Visible));
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheDialogStays()
        {
            using (var s = new StandIn())
            using (var d = FormDriver.Start(FormDriver.Login, "wrong", s.Server))
            {
                Assert.Contains("Login failed for user 'sa'.", d.CloseBox());
                Assert.True(d.Invoke(() => Application.OpenForms.OfType<Login>().Single().Visible));
                d.Invoke(() => d.AnswerLogin(null, null));
                // After the dialog is answered with nulls, the main form is awaited for up to 100
                // polls of 50 ms, about 5 seconds.
                for (int i = 0; i < 100 && d.Form == null; i++) Thread.Sleep(50);
                Assert.True(d.Invoke(() => d.Get<ToolStripStatusLabel>("DisconnectStatus").Visible));
                Assert.Null(d.Box());
            }
        }
    }
}
