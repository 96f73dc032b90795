// Jobs 2 and 3: the Create tab makes the databases in a folder of the server, the Script tab runs the bls scripts on them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DatabaseConfigTool.Tests
{
    public class CreateScriptTests
    {
        /// <summary>
        /// The eight databases Create is expected to list. The Script test also uses it to check
        /// that each of them got an ExecuteDate.
        /// </summary>
        static readonly string[] All = { "Account", "Game01", "Game02", "Shop", "Statistics", "renbezo", "renbezo_Analysis", "Limit" };

        /// <summary>A fresh folder under /tmp, and its name on the server (C:\tmp\…).</summary>
        internal static string Folder() { return Directory.CreateDirectory("/tmp/dbcfg_" + Guid.NewGuid().ToString("N").Substring(0, 8)).FullName; }
        /// <summary>
        /// For example, /tmp/dbcfg_ab12cd34 becomes C:\tmp\dbcfg_ab12cd34, the form in which t_path
        /// shows that folder.
        /// </summary>
        internal static string OnServer(string dir) { return "C:" + dir.Replace('/', '\\'); }

        /// <summary>Types into a box as a user does: its tab shown, the box focused.</summary>
        internal static void Type(FormDriver d, string box, string text)
        {
            var t = d.Get<Control>(box);
            d.Do(() => { FormDriver.Show(t); t.Focus(); t.Text = text; });
        }

        internal static void Tick(FormDriver d, string box, bool on)
        {
            var c = d.Get<CheckBox>(box);
            d.Do(() => { FormDriver.Show(c); c.Checked = on; });
        }

        /// <summary>Closes the message boxes that come up one after another; returns their texts.</summary>
        internal static List<string> Boxes(FormDriver d)
        {
            var texts = new List<string>();
            while (d.Box() != null) texts.Add(d.CloseBox());
            return texts;
        }

        /// <summary>Selects the script of version ver on the Script tab and executes it; returns the boxes that came up.</summary>
        internal static List<string> Execute(FormDriver d, string ver)
        {
            var grid = d.Get<DataGridView>("dataGridView_Script");
            // Single throws unless exactly one row has that Ver, so a version missing from the
            // grid fails the test here. Making the row's first cell current selects that row for
            // b_Execute.
            d.Do(() => { FormDriver.Show(grid); grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Ver"].Value == ver).Cells[0]; });
            d.Click("b_Execute");
            return Boxes(d);
        }

        static Dictionary<string, string> History(FormDriver d)
        {
            // ToDictionary throws on a repeated DatabaseName, so each database must appear only
            // once in dataGridView_dbVer.
            return d.Invoke(() => d.Get<DataGridView>("dataGridView_dbVer").Rows.Cast<DataGridViewRow>()
                .ToDictionary(r => (string)r.Cells["DatabaseName"].Value, r => (string)r.Cells["History"].Value));
        }

        static string[] Listed(FormDriver d)
        {
            return d.Invoke(() => d.Get<ListView>("listView_AllDB").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
        }

        [Fact]
        public void CreateMakesTheTickedDatabasesInThePickedFolderAndRefusesAMissingOne()
        {
            string dir = Folder();
            try
            {
                using (var s = new StandIn())
                using (var d = s.Start())
                {
                    // The path first names a folder that does not exist; it borrows the fresh
                    // folder's name so that it cannot clash.
                    Type(d, "t_path", @"C:\tmp\no_such_folder_" + Path.GetFileName(dir));
                    // Autodeploy with that path brings no box. AccountCommit answers "Invalid
                    // data", createDB refuses the missing folder, and nothing is listed.
                    d.Click("b_Autodeploy");
                    Assert.Null(d.Box());
                    d.Click("b_AccountCommit");
                    Assert.Equal(new[] { "Invalid data" }, Boxes(d));
                    d.Click("b_createDB");
                    Assert.Equal(new[] { "The folder does not exist." }, Boxes(d));
                    Assert.Empty(Listed(d));

                    var begin = d.Get<NumericUpDown>("numericGameBegin");
                    var end = d.Get<NumericUpDown>("numericGameEnd");
                    // The two counters keep begin no greater than end. Raising begin to 3 pulls
                    // end up to 3, and lowering end to 2 pulls begin down to 2. Setting begin back
                    // to 1 leaves the range 1..2, that is Game01 and Game02.
                    d.Do(() => begin.Value = 3);
                    Assert.Equal(3, d.Invoke(() => end.Value));
                    d.Do(() => end.Value = 2);
                    Assert.Equal(2, d.Invoke(() => begin.Value));
                    d.Do(() => begin.Value = 1);

                    var tree = d.Get<TreeView>("dbPath");
                    // Picking C:, then tmp, then the fresh folder in the dbPath tree must fill
                    // t_path with the folder's server form and bring no box.
                    d.Do(() =>
                    {
                        FormDriver.Show(tree);
                        var c = tree.Nodes["C:"];
                        c.Expand();
                        c.Nodes["tmp"].Expand();
                        tree.SelectedNode = c.Nodes["tmp"].Nodes[Path.GetFileName(dir)];
                    });
                    Assert.Null(d.Box());
                    Assert.Equal(OnServer(dir), d.Invoke(() => d.Get<TextBox>("t_path").Text));
                    d.Click("b_createDB");
                    Assert.Empty(Boxes(d));

                    // The listed names are compared with All in sorted order, because the list's
                    // own order is not checked.
                    Assert.Equal(All.OrderBy(n => n), Listed(d).OrderBy(n => n));
                    // The files are checked by the names the tool gives them on disk. These carry
                    // _cn, use _log.ldf for logs and .ndf for extra files. The Interface names
                    // match no entry in All.
                    foreach (var f in new[] { "Account_cn.mdf", "Account_cn_log.ldf", "Game01_cn.mdf", "Game02_cn_Unit.ndf", "Game02_cn_log.ldf",
                        "Shop_cn_Sale.ndf", "Statistics_cn_Stats.ndf", "Interface_cn.mdf", "Interface_Analysis_cn_log.ldf", "Limit_cn.mdf" })
                        Assert.True(File.Exists(Path.Combine(dir, f)), f);
                    // After the create, each of these five check boxes must be both unchecked and
                    // disabled.
                    foreach (var c in new[] { "c_CreateAccount", "c_CreateShop", "c_CreateStatistics", "c_CreateRenbezo", "c_CreateRenbezoAnalysis" })
                        Assert.False(d.Invoke(() => d.Get<CheckBox>(c).Enabled || d.Get<CheckBox>(c).Checked), c);
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void ScriptsRunOnTheirDatabasesInVersionOrderOnce()
        {
            // The ninth script file is written later in the test and deleted in finally, whether
            // or not the test passes.
            string dir = Folder(), bls = Path.Combine(FormDriver.Root, "bls", "test_0009.bls");
            try
            {
                using (var s = new StandIn())
                using (var d = s.Start())
                {
                    // Only end is set, to 2; the later asserts on both Game01 and Game02 rely on
                    // that range.
                    d.Do(() => d.Get<NumericUpDown>("numericGameEnd").Value = 2);
                    Type(d, "t_path", OnServer(dir));
                    d.Click("b_createDB");
                    Assert.Empty(Boxes(d));
                    var grid = d.Get<DataGridView>("dataGridView_Script");
                    // Creating the databases fills the Script grid with versions 0001 to 0008.
                    // They are sorted before the compare because the grid's row order is not
                    // asserted.
                    Assert.Equal(new[] { "0001", "0002", "0003", "0004", "0005", "0006", "0007", "0008" },
                        d.Invoke(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Ver"].Value).OrderBy(v => v).ToArray()));
                    d.Click("b_scriptRefresh");
                    var filter = d.Get<ComboBox>("comboBox_ScriptDBFilter");
                    // The "Game" filter leaves two rows, the Game scripts 0004 and 0005, as the
                    // histories below show.
                    d.Do(() => { FormDriver.Show(filter); filter.SelectedItem = "Game"; });
                    Assert.Equal(2, d.Invoke(() => grid.Rows.Count));

                    // On fresh Game databases, 0005 is skipped because an earlier version has not
                    // run. No box comes up and the history stays empty, yet the preview already
                    // shows the script's text.
                    Assert.Empty(Execute(d, "0005"));
                    Assert.Contains("Must beforeVer, Skip Database Game01 !", d.Invoke(() => d.Get<TextBox>("t_log").Text));
                    Assert.Contains("Must beforeVer, Skip Database Game02 !", d.Invoke(() => d.Get<TextBox>("t_log").Text));
                    Assert.Contains("CREATE TABLE [dbo].[FamilySet]", d.Invoke(() => d.Get<TextBox>("t_script_preview").Text));
                    Assert.Equal("", History(d)["Game01"]);

                    // 0004 runs once per Game database, so two boxes come up and each history
                    // becomes "Ver:0004; ". Account is untouched, and object_id returning an int
                    // shows that GUnit was made in Game02.
                    Assert.Equal(new[] { "Script executed.", "Script executed." }, Execute(d, "0004"));
                    var h = History(d);
                    Assert.Equal("Ver:0004; ", h["Game01"]);
                    Assert.Equal("Ver:0004; ", h["Game02"]);
                    Assert.Equal("", h["Account"]);
                    Assert.IsType<int>(s.Scalar("Game02", "select object_id('GUnit')"));
                    // Running 0004 a second time raises no box and logs an "Executed!" skip for
                    // each Game database.
                    Assert.Empty(Execute(d, "0004"));
                    Assert.Contains("Executed! Skip Database Game02 !", d.Invoke(() => d.Get<TextBox>("t_log").Text));

                    d.Do(() => filter.SelectedItem = "");
                    // With the filter cleared, ExecuteAll runs every remaining script. The Game
                    // databases get 0005 only after 0004, so their histories read "Ver:0004;
                    // Ver:0005; ".
                    d.Click("b_ExecuteAll");
                    Assert.All(Boxes(d), b => Assert.Equal("Script executed.", b));
                    h = History(d);
                    Assert.Equal("Ver:0001; ", h["Statistics"]);
                    Assert.Equal("Ver:0002; ", h["Account"]);
                    Assert.Equal("Ver:0003; ", h["Shop"]);
                    Assert.Equal("Ver:0004; Ver:0005; ", h["Game01"]);
                    Assert.Equal("Ver:0004; Ver:0005; ", h["Game02"]);
                    Assert.Equal("Ver:0006; ", h["renbezo"]);
                    Assert.Equal("Ver:0007; ", h["renbezo_Analysis"]);
                    Assert.Equal("Ver:0008; ", h["Limit"]);
                    // The Version column holds the latest version run, 0005 for Game01. Every
                    // database in All must have a non-empty ExecuteDate.
                    Assert.Equal("Ver:0005", d.Invoke(() => d.Get<DataGridView>("dataGridView_dbVer").Rows.Cast<DataGridViewRow>()
                        .Single(r => (string)r.Cells["DatabaseName"].Value == "Game01").Cells["Version"].Value));
                    Assert.True(d.Invoke(() => d.Get<DataGridView>("dataGridView_dbVer").Rows.Cast<DataGridViewRow>()
                        .Where(r => All.Contains((string)r.Cells["DatabaseName"].Value)).All(r => !string.IsNullOrEmpty(r.Cells["ExecuteDate"].Value as string))));
                    // One table from each of six scripts must now exist in its database.
                    foreach (var t in new[] { "Statistics.LServerList", "Statistics.LLicenseServerInfo", "Account.MUserUnitCount", "Shop.ItemSaleList",
                        "Game01.GSpirit", "Game02.FamilySet" })
                        Assert.IsType<int>(s.Scalar(t.Split('.')[0], "select object_id('" + t.Split('.')[1] + "')"));

                    d.Click("b_scriptRefresh");
                    // After a refresh, every row is drawn in green (0,128,0); at this point every
                    // script has run on its databases.
                    Assert.True(d.Invoke(() => grid.Rows.Cast<DataGridViewRow>().All(r => r.DefaultCellStyle.ForeColor == Color.FromArgb(0, 128, 0))));

                    // A script whose last batch has no GO after it runs that batch too.
                    File.WriteAllText(bls, Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes("<?xml version=\"1.0\"?><ArrayOfSQLScript><SQLScript><ver>0009</ver>"
                        + "<dbName>Limit</dbName><sqlStr>CREATE TABLE [dbo].[LimitA] ([A] [int] NULL)\nGO\nCREATE TABLE [dbo].[LimitB] ([B] [int] NULL)</sqlStr>"
                        + "<fileName>0009_Limit.sql</fileName></SQLScript></ArrayOfSQLScript>")));
                    d.Click("b_scriptRefresh");
                    // The refresh picks up the new file. One box comes up, and both tables exist,
                    // so the trailing batch ran as well.
                    Assert.Equal(new[] { "Script executed." }, Execute(d, "0009"));
                    Assert.IsType<int>(s.Scalar("Limit", "select object_id('LimitA')"));
                    Assert.IsType<int>(s.Scalar("Limit", "select object_id('LimitB')"));
                }
            }
            finally { Directory.Delete(dir, true); File.Delete(bls); }
        }
    }
}
