// Jobs 4 and 5: the Game Server tab adds, modifies and deletes server sets; the License tab keeps the licence servers.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static DatabaseConfigTool.Tests.CreateScriptTests;

namespace DatabaseConfigTool.Tests
{
    /// <summary>
    /// Tests run against a database opened through StandIn and the form started by it; each test
    /// makes its own folder with Folder and deletes it in finally, even when an assertion fails.
    /// </summary>
    public class GameServerTests
    {
        /// <summary>Creates only Statistics in dir, runs its script, refreshes the Game Server tab.</summary>
        static void Statistics(FormDriver d, string dir)
        {
            // Unticks the six other create boxes, so the create step writes only the Statistics
            // database into dir.
            foreach (var c in new[] { "c_CreateAccount", "c_CreateGame", "c_CreateShop", "c_CreateRenbezo", "c_CreateRenbezoAnalysis", "c_CreateLimit" })
                Tick(d, c, false);
            Type(d, "t_path", OnServer(dir));
            d.Click("b_createDB");
            // The create step must raise no message box at all.
            Assert.Empty(Boxes(d));
            d.Click("b_scriptRefresh");
            // After the script list is refreshed, running script 0001 must report exactly one
            // message, "Script executed.".
            Assert.Equal(new[] { "Script executed." }, Execute(d, "0001"));
            // The server tree is refreshed so it matches the database the script just built.
            d.Click("b_refreshServerList");
        }

        /// <summary>
        /// Fills a new set from the center and outer IPs only, leaving t_GameIP untyped; the second
        /// test expects the game row to carry the center IP in that case. It returns whatever box
        /// the add raised.
        /// </summary>
        static string AddSet(FormDriver d, string name, string id, string ip)
        {
            d.Click("b_new");
            Type(d, "t_ServerName", name);
            Type(d, "t_SetID", id);
            Type(d, "t_CenterIP", ip);
            // Every server of the set gets this same outer IP, as the OutIP checks below show.
            Type(d, "t_CenterIPO", "1.2.3.4");
            d.Click("b_add");
            return Said(d);
        }

        /// <summary>The text of the box that came up ("" if none). A status already shown brings no box up again.</summary>
        static string Said(FormDriver d) { return string.Join("|", Boxes(d)); }

        static DataTable Set(StandIn s, int id)
        {
            // Ordered by ServerType, so row index t-1 holds server type t for a complete set of
            // seven.
            return s.Query("Statistics", "select * from LServerList where ServerSetID = " + id + " order by ServerType");
        }

        /// <summary>
        /// sql is appended after "from", so a caller can pass a table with a where clause, as the
        /// square table counts do.
        /// </summary>
        static int Count(StandIn s, string sql) { return Convert.ToInt32(s.Scalar("Statistics", "select count(*) from " + sql)); }

        static string[] Tree(FormDriver d)
        {
            // Each set is a child of the tree's first root node; a node's Name is the set ID and
            // its Text is the server name, so set 1 named S1 reads "1=S1".
            return d.Invoke(() => d.Get<TreeView>("treeView1").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Name + "=" + n.Text).ToArray());
        }

        static void Select(FormDriver d, string id)
        {
            var tree = d.Get<TreeView>("treeView1");
            // The tree's tab page is selected first; Nodes[id] finds the child whose Name (key)
            // equals the set ID.
            d.Do(() => { FormDriver.Show(tree); tree.SelectedNode = tree.Nodes[0].Nodes[id]; });
        }

        static string Text(FormDriver d, string box) { return d.Invoke(() => d.Get<TextBox>(box).Text); }

        [Fact]
        public void AddMakesSevenServersProxiesAndPlazasAndRefusesDuplicatesAndBadIPs()
        {
            string dir = Folder();
            try
            {
                using (var s = new StandIn())
                using (var d = s.Start())
                {
                    Statistics(d, dir);
                    d.Click("b_new");
                    Type(d, "t_ServerName", "S1");
                    Type(d, "t_SetID", "1");
                    Type(d, "t_GameIP", "10.0.1.3");
                    Type(d, "t_CenterIP", "10.0.1.1");
                    Type(d, "t_CenterIPO", "1.2.3.4");
                    d.Click("b_add");
                    Assert.Equal("Server set added.", Said(d));

                    // One add makes seven rows, one for each server type 1 to 7, named from the
                    // server name with a suffix; the game server (type 3) keeps the bare name.
                    var rows = Set(s, 1).Rows.Cast<DataRow>().ToArray();
                    Assert.Equal(new[] { "S1_Center", "S1_Login", "S1", "S1_Village", "S1_Chat", "S1_DBAgent", "S1_Verify" }, rows.Select(r => (string)r["Name"]));
                    for (int t = 1; t <= 7; t++)
                    {
                        var r = rows[t - 1];
                        Assert.Equal(t, Convert.ToInt32(r["ServerType"]));
                        // Ports follow the type: for t = 3, Port1 is 20000 + 300 = 20300 and Port2
                        // is 20301; for t = 7 they are 20700 and 20701.
                        Assert.Equal((20000 + t * 100) + " " + (20001 + t * 100), r["Port1"] + " " + r["Port2"]);
                        // Only the game server (type 3) takes the game IP; the other six take the
                        // center IP.
                        Assert.Equal(t == 3 ? "10.0.1.3" : "10.0.1.1", r["IP"]);
                        Assert.Equal("1.2.3.4", r["OutIP"]);
                        Assert.Equal(3000, Convert.ToInt32(r["MaxConcurrentUser"]));
                    }
                    // The center and login proxy tables each get a row pointing at the UID of the
                    // type 1 and type 2 server.
                    Assert.Equal(rows[0]["UID"].ToString(), s.Scalar("Statistics", "select ServerUID from LCenterProxy where ServerSetID = 1").ToString());
                    Assert.Equal(rows[1]["UID"].ToString(), s.Scalar("Statistics", "select ServerUID from LLoginProxy where ServerSetID = 1").ToString());
                    // Five plaza rows of SquareType 3 are made on the game server's IP.
                    Assert.Equal(new[] { "Plaza 1", "Plaza 2", "Plaza 3", "Plaza 4", "Plaza 5" },
                        s.Query("Statistics", "select SquareName from LSquareTable where IP = '10.0.1.3' and SquareType = 3 order by SquareName").Rows.Cast<DataRow>().Select(r => (string)r[0]));
                    Assert.Equal(new[] { "1=S1" }, Tree(d));

                    // Three refused adds, for a duplicate name, a duplicate set ID and an IP octet
                    // of 300, must leave the table at its seven rows.
                    Assert.Equal("The server name is in use.", AddSet(d, "S1", "2", "10.0.2.1"));
                    Assert.Equal("The set ID is in use.", AddSet(d, "S2", "1", "10.0.2.1"));
                    Assert.Equal("Invalid data", AddSet(d, "S2", "2", "10.0.2.300"));
                    Assert.Equal(7, Count(s, "LServerList"));

                    Assert.Equal("Server set added.", AddSet(d, "S2", "2", "10.0.2.1"));
                    Assert.Equal(new[] { "1=S1", "2=S2" }, Tree(d));
                    // Two sets give 2 × 7 = 14 server rows, two of each proxy row and 2 × 5 = 10
                    // plazas.
                    Assert.Equal(14, Count(s, "LServerList"));
                    Assert.Equal(2, Count(s, "LCenterProxy"));
                    Assert.Equal(2, Count(s, "LLoginProxy"));
                    Assert.Equal(10, Count(s, "LSquareTable"));
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void SelectFillsTheFormModifyChangesTheRowsDeleteRemovesTheSet()
        {
            string dir = Folder();
            try
            {
                using (var s = new StandIn())
                using (var d = s.Start())
                {
                    Statistics(d, dir);
                    Assert.Equal("Server set added.", AddSet(d, "S1", "1", "10.0.1.1"));
                    AddSet(d, "S2", "2", "10.0.2.1");
                    Assert.Equal(14, Count(s, "LServerList"));
                    Select(d, "1");
                    Assert.Equal(new[] { "S1", "1", "10.0.1.1", "1.2.3.4", "3000" },
                        new[] { "t_ServerName", "t_SetID", "t_GameIP", "t_VerifyIPO", "t_MaxUser" }.Select(b => Text(d, b)));

                    Type(d, "t_ServerName", "S2");
                    d.Click("b_Modify");
                    // Renaming set 1 to S2, which set 2 uses, is refused.
                    Assert.Equal("The server name is in use.", Said(d));
                    Type(d, "t_ServerName", "S1");
                    Type(d, "t_GameIP", "10.0.1.9");
                    Type(d, "t_MaxUser", "500");
                    d.Click("b_Modify");
                    Assert.Equal("Server set modified.", Said(d));
                    var rows = Set(s, 1).Rows.Cast<DataRow>().ToArray();
                    Assert.Equal(7, rows.Length);
                    Assert.All(rows, r => Assert.Equal(500, Convert.ToInt32(r["MaxConcurrentUser"])));
                    // Only the game row's IP changes; the center and login rows keep 10.0.1.1.
                    Assert.Equal(new[] { "10.0.1.1", "10.0.1.1", "10.0.1.9" }, rows.Take(3).Select(r => (string)r["IP"]));
                    Assert.Equal(5, Count(s, "LSquareTable where IP = '10.0.1.9'"));
                    Assert.Equal(0, Count(s, "LSquareTable where IP = '10.0.1.1'"));
                    // Set 2 is untouched by the change to set 1: its user limit stays 3000.
                    Assert.All(Set(s, 2).Rows.Cast<DataRow>(), r => Assert.Equal(3000, Convert.ToInt32(r["MaxConcurrentUser"])));

                    // The verify row (type 7) is removed straight from the database, so the form
                    // reads a set missing one server.
                    s.Query("Statistics", "delete from LServerList where ServerSetID = 1 and ServerType = 7");
                    d.Click("b_refreshServerList");
                    Select(d, "1");
                    // With no type 7 row, the verify IP box comes up empty.
                    Assert.Equal("", Text(d, "t_VerifyIP"));
                    Type(d, "t_VerifyIP", "10.0.1.7");
                    Type(d, "t_VerifyIPO", "1.2.3.4");
                    d.Click("b_Modify");
                    // The box text is not checked here; only the rows written by the modify are.
                    Said(d);
                    var verify = Set(s, 1).Rows[6];
                    // Modify makes the missing row again with the set's name and suffix and the
                    // port from the type rule: 20000 + 7 × 100 = 20700.
                    Assert.Equal("S1_Verify 20700 10.0.1.7", verify["Name"] + " " + verify["Port1"] + " " + verify["IP"]);

                    Select(d, "2");
                    Assert.Equal("10.0.2.1", Text(d, "t_GameIP"));
                    d.Click("b_del");
                    Assert.Equal("Server set deleted.", Said(d));
                    Assert.Equal(0, Set(s, 2).Rows.Count);
                    Assert.Equal(7, Count(s, "LServerList"));
                    // Deleting set 2 removes its seven servers, its proxy rows and its plazas,
                    // leaving one row in each proxy table.
                    Assert.Equal("1,1", Count(s, "LCenterProxy") + "," + Count(s, "LLoginProxy"));
                    Assert.Equal(0, Count(s, "LSquareTable where IP = '10.0.2.1'"));
                    Assert.Equal(new[] { "1=S1" }, Tree(d));
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void LicenceServersAreStoredAndReadBackAndBadPortsRefused()
        {
            string dir = Folder();
            try
            {
                using (var s = new StandIn())
                using (var d = s.Start())
                {
                    Statistics(d, dir);
                    Assert.Equal("Server set added.", AddSet(d, "S1", "1", "10.0.1.1"));
                    Type(d, "t_LicenseIP1", "10.1.0.1");
                    Type(d, "t_LicensePort1", "30010");
                    Type(d, "t_LicenseIP2", "10.1.0.2");
                    Type(d, "t_LicensePort2", "70000");
                    // Typing 70000 into the second port leaves 30018 in the box, so the
                    // out-of-range value is not kept.
                    Assert.Equal("30018", Text(d, "t_LicensePort2"));
                    d.Click("b_ModifyLicense");
                    // Storing licence servers raises no box.
                    Assert.Empty(Boxes(d));
                    Assert.Equal(new[] { "10.1.0.1:30010", "10.1.0.2:30018" },
                        s.Query("Statistics", "select IP1, Port1 from LLicenseServerInfo order by IP1").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
                    var grid = d.Get<DataGridView>("dataGridView_License");
                    // The licence grid lists one row, S1's game server (type 3), with port 20300
                    // from the type rule and the outer IP.
                    Assert.Equal(new[] { "S1:3:20300:1.2.3.4" }, d.Invoke(() => grid.Rows.Cast<DataGridViewRow>()
                        .Select(r => r.Cells["Name"].Value + ":" + r.Cells["ServerType"].Value + ":" + r.Cells["Port"].Value + ":" + r.Cells["OutIP"].Value).ToArray()));

                    Type(d, "t_LicensePort1", "0");
                    // A port of 0 is refused as soon as it is typed, and the modify that follows
                    // leaves the stored 30010 in place.
                    Assert.Equal("Invalid data", Said(d));
                    d.Click("b_ModifyLicense");
                    Said(d);
                    Assert.Equal(30010, Convert.ToInt32(s.Scalar("Statistics", "select Port1 from LLicenseServerInfo where IP1 = '10.1.0.1'")));

                    Type(d, "t_LicenseIP1", "10.9.9.9");
                    Type(d, "t_LicenseIP2", "10.9.9.8");
                    // The IPs typed just before are not stored; after reopening, the boxes show
                    // the stored values again.
                    s.Reopen(d);
                    Assert.Empty(Boxes(d));
                    Assert.Equal(new[] { "10.1.0.1", "30010", "10.1.0.2", "30018" },
                        new[] { "t_LicenseIP1", "t_LicensePort1", "t_LicenseIP2", "t_LicensePort2" }.Select(b => Text(d, b)));
                }
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
