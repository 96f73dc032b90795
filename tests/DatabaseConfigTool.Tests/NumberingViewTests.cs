// Jobs 6 to 9: Account and Game numbering, the union views and table info, on databases made by the scripts.
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static DatabaseConfigTool.Tests.CreateScriptTests;

namespace DatabaseConfigTool.Tests
{
    /// <summary>
    /// Each test starts its own StandIn server and program and disposes both at the end, so no test
    /// sees databases or form state left by another.
    /// </summary>
    public class NumberingViewTests
    {
        /// <summary>Creates Account, Game01, Game02, Shop and Statistics through the Create tab, runs every script, reopens the database.</summary>
        static void MakeDatabases(StandIn s, FormDriver d)
        {
            string dir = Folder();
            d.Do(() =>
            {
                FormDriver.Show(d.Get<Control>("b_createDB"));
                d.Get<TextBox>("t_path").Text = OnServer(dir);
                // Unticking these three boxes and setting numericGameEnd to 2 gives the set named
                // in the summary, with Game01 and Game02 as the only game databases.
                foreach (var c in new[] { "c_CreateRenbezo", "c_CreateRenbezoAnalysis", "c_CreateLimit" }) d.Get<CheckBox>(c).Checked = false;
                d.Get<NumericUpDown>("numericGameEnd").Value = 2;
            });
            d.Click("b_createDB");
            // A null Box means the Create click raised no message box, so any error from the
            // create step fails the setup here.
            Assert.Null(d.Box());
            d.Click("b_scriptRefresh");
            d.Click("b_ExecuteAll");
            // Boxes comes from CreateScriptTests through the static using, and every message it
            // returns must be the success text, so one failing script fails every test that calls
            // this.
            Assert.All(Boxes(d), b => Assert.Equal("Script executed.", b));
            // Reopen logs in again and opens the database, so the program works with the databases
            // the scripts have just made.
            s.Reopen(d);
            Assert.Null(d.Box());
        }

        /// <summary>
        /// Selects exactly the items whose display text is in names, clearing any earlier selection
        /// first. Names that are not in the list are skipped without error. With no names, the list
        /// ends with nothing selected, which later tests use before b_Refresh.
        /// </summary>
        static void Pick(FormDriver d, string list, params string[] names)
        {
            d.Do(() =>
            {
                var l = d.Get<ListBox>(list);
                FormDriver.Show(l);
                l.ClearSelected();
                for (int i = 0; i < l.Items.Count; i++)
                    if (names.Contains(l.GetItemText(l.Items[i]))) l.SetSelected(i, true);
            });
        }

        /// <summary>
        /// Reads one cell on the UI thread. Convert.ToString turns a null or DBNull value into an
        /// empty string, so an unset cell never throws here.
        /// </summary>
        static string Cell(FormDriver d, string grid, int row, string column)
        {
            return d.Invoke(() => Convert.ToString(d.Get<DataGridView>(grid).Rows[row].Cells[column].Value));
        }

        /// <summary>
        /// Returns the display texts of the selected GameCheckList items in list order, which is
        /// the order the array assertions compare against.
        /// </summary>
        static string[] Selected(FormDriver d)
        {
            return d.Invoke(() => { var l = d.Get<ListBox>("GameCheckList"); return l.SelectedItems.Cast<object>().Select(l.GetItemText).ToArray(); });
        }

        [Fact]
        public void AccountGroupNumberReseedsWritesGroupNoAndRefreshShowsIt()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                MakeDatabases(s, d);
                // MUser gets a row before any reseed, so it is a table that already held rows when
                // the group number is committed.
                s.Query("Account", "insert into MUser default values");

                // An input of "x" is rejected with an "Invalid data" box and leaves the seed
                // empty.
                Type(d, "m_AccountNo", "x");
                Assert.Equal("Invalid data", d.CloseBox());
                Assert.Equal("", d.Invoke(() => d.Get<TextBox>("t_AccountSeed").Text));
                // Committing the bad value may raise any number of "Invalid data" boxes, and the
                // loop closes each one. object_id then still returns NULL, which arrives as
                // DBNull, so no GroupNo function was created.
                d.Click("b_AccountCommit");
                while (d.Box() != null) Assert.Equal("Invalid data", d.CloseBox());
                Assert.Equal(DBNull.Value, s.Scalar("Account", "select object_id('dbo.GroupNo')"));

                Type(d, "m_AccountNo", "2");
                Assert.Equal("1000000000000001", d.Invoke(() => d.Get<TextBox>("t_AccountSeed").Text));
                d.Click("b_AccountCommit");
                Assert.Null(d.Box());
                Assert.Equal(2, s.Scalar("Account", "select dbo.GroupNo()"));
                // SQL Server's rule: a table that held rows goes on from seed + 1, one that never did starts at the seed.
                s.Query("Account", "insert into MUser default values");
                Assert.Equal(1000000000000002L, s.Scalar("Account", "select max(UserUID) from MUser"));
                // ItemSaleList never held a row, so its first UID is the seed itself. LServerList
                // in Statistics gets 10001 instead of a value from the group seed.
                s.Query("Shop", "insert into ItemSaleList default values");
                Assert.Equal(1000000000000001L, s.Scalar("Shop", "select max(UID) from ItemSaleList"));
                s.Query("Statistics", "insert into LServerList (Name) values (N'n')");
                Assert.Equal(10001, s.Scalar("Statistics", "select max(UID) from LServerList"));

                // Unticked, the seed is typed by hand and the group number leaves it alone.
                d.Do(() => { FormDriver.Show(d.Get<Control>("m_AccountNo")); d.Get<CheckBox>("c_AccountAutoNumeric").Checked = false; });
                Assert.True(d.Invoke(() => d.Get<TextBox>("t_AccountSeed").Enabled));
                Type(d, "m_AccountNo", "5");
                // With the box unticked, typing 5 leaves the seed at the committed value. Ticking
                // it again recomputes the seed from the typed 5.
                Assert.Equal("1000000000000001", d.Invoke(() => d.Get<TextBox>("t_AccountSeed").Text));
                d.Do(() => d.Get<CheckBox>("c_AccountAutoNumeric").Checked = true);
                Assert.Equal("4000000000000001", d.Invoke(() => d.Get<TextBox>("t_AccountSeed").Text));

                // The box is emptied before Refresh, so the "2" read back must come from the
                // database and not from the last typed value.
                Type(d, "m_AccountNo", "");
                d.Click("b_AccountRefresh");
                Assert.Null(d.Box());
                Assert.Equal("2", d.Invoke(() => d.Get<MaskedTextBox>("m_AccountNo").Text));
                Assert.Equal("Account, Shop and Statistics are ready.", d.Invoke(() => d.Get<Label>("l_PublicStatus").Text));
                // Of the 11 rows, only row 0 shows 1000000000000002, the value MUser reached. Row
                // 10 shows 10001, as LServerList did, and the nine rows between show the untouched
                // seed.
                Assert.Equal(11, d.Invoke(() => d.Get<DataGridView>("dataGridView_Account").Rows.Count));
                Assert.Contains("current identity value '1000000000000002'", Cell(d, "dataGridView_Account", 0, "Info"));
                for (int i = 1; i < 10; i++)
                    Assert.Contains("current identity value '1000000000000001'", Cell(d, "dataGridView_Account", i, "Info"));
                Assert.Contains("current identity value '10001'", Cell(d, "dataGridView_Account", 10, "Info"));
            }
        }

        [Fact]
        public void GameCommitSetsTheRangeReseedsAndRollsBackWhenARowIsOutside()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                MakeDatabases(s, d);
                // This GUnit row takes UnitUID 1, which is below the range that group 2 will get.
                s.Query("Game02", "insert into GUnit (UserUID) values (1)");
                Pick(d, "Gamelist", "Game02");
                Assert.Equal("2", d.Invoke(() => d.Get<MaskedTextBox>("m_GameNo").Text));
                Assert.Equal("1000000000001", d.Invoke(() => d.Get<TextBox>("t_GameSeed").Text));

                // The unit 1 already there is outside the range: the whole transaction is rolled back.
                d.Click("b_GameCommit");
                Assert.Contains("CK_GUnit_UnitUID", d.CloseBox());
                // Zero check constraints remain in Game02, so constraints added before the GUnit
                // one failed were undone as well.
                Assert.Equal(0, s.Scalar("Game02", "select count(*) from sys.check_constraints"));

                s.Query("Game02", "delete from GUnit");
                d.Click("b_GameCommit");
                Assert.Null(d.Box());
                s.Query("Game02", "insert into GUnit (UserUID) values (2)");
                // GUnit held a row before the reseed, so its next value is seed + 1. FamilyInfo
                // never held one, so it starts at the seed.
                Assert.Equal(1000000000002L, s.Scalar("Game02", "select max(UnitUID) from GUnit"));
                s.Query("Game02", "insert into FamilyInfo (FamilyName) values (N'f')");
                Assert.Equal(1000000000001L, s.Scalar("Game02", "select max(FamilyUID) from FamilyInfo"));
                // The GSkill check refuses 5, which is below the range, and the next insert shows
                // that 1999999999999, inside the range, is accepted.
                var refused = Assert.Throws<SqlException>(() => s.Query("Game02", "insert into GSkill (UnitUID) values (5)"));
                Assert.Contains("CK_GSkill", refused.Message);
                s.Query("Game02", "insert into GSkill (UnitUID) values (1999999999999)");
                // Game01 gets no constraint, so the commit acts only on the picked database.
                Assert.Equal(DBNull.Value, s.Scalar("Game01", "select object_id('CK_GUnit_UnitUID')"));

                Pick(d, "Gamelist", "Game01");
                // Switching to Game01 leaves the grid unbound. It is filled again by b_GameRefresh
                // after Game02 is picked.
                Assert.Null(d.Invoke(() => d.Get<DataGridView>("dataGridView_Game").DataSource));
                Pick(d, "Gamelist", "Game02");
                d.Click("b_GameRefresh");
                Assert.Null(d.Box());
                // The patterns allow optional brackets, parentheses and a trailing decimal point
                // around each bound, so differently formatted definitions of the same range still
                // match. Row 8 names its column unitUID, with that casing.
                Assert.Matches(@"^\(*\[?FamilyUID\]?\s*>=\s*\(?1000000000001\.\)?\s+AND\s+\[?FamilyUID\]?\s*<=\s*\(?2000000000000\.\)*$", Cell(d, "dataGridView_Game", 0, "Check"));
                Assert.Matches(@"^\(*\[?UnitUID\]?\s*>=\s*\(?1000000000001\.\)?\s+AND\s+\[?UnitUID\]?\s*<=\s*\(?2000000000000\.\)*$", Cell(d, "dataGridView_Game", 2, "Check"));
                Assert.Matches(@"^\(*\[?unitUID\]?\s*>=\s*\(?1000000000001\.\)?\s+AND\s+\[?unitUID\]?\s*<=\s*\(?2000000000000\.\)*$", Cell(d, "dataGridView_Game", 8, "Check"));
                // Row 2, the UnitUID row, shows the identity GUnit reached after one insert. Row
                // 10 still shows the seed.
                Assert.Contains("current identity value '1000000000002'", Cell(d, "dataGridView_Game", 2, "Info"));
                Assert.Contains("current identity value '1000000000001'", Cell(d, "dataGridView_Game", 10, "Info"));
            }
        }

        [Fact]
        public void RebuildMakesUnionViewsThatRefreshMarksAsCovered()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                MakeDatabases(s, d);
                s.Query("Game01", "insert into GUnit (UserUID) values (11)");
                // Each game gets one unit with a distinct UserUID (11 and 22), so the union view's
                // rows can be told apart.
                s.Query("Game02", "insert into GUnit (UserUID) values (22)");

                Pick(d, "GameCheckList", "Game02");
                d.Click("b_Rebuild");
                Assert.Null(d.Box());
                // The selection is cleared before b_Refresh, so the selection that follows comes
                // from Refresh marking the databases the views already cover.
                Pick(d, "GameCheckList");
                d.Click("b_Refresh");
                Assert.Equal(new[] { "Game02" }, Selected(d));

                d.Click("b_selectAll");
                Assert.Equal(new[] { "Game01", "Game02" }, Selected(d));
                d.Click("b_Rebuild");
                Assert.Null(d.Box());
                var units = s.Query("Account", "select * from v_GUnit_all order by GameGroupID");
                // The view keeps the GUnit columns and appends GameGroupID last.
                Assert.Equal(new[] { "UnitUID", "UserUID", "deleted", "GameGroupID" }, units.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
                // GameGroupID is the database number. Game01 gives 1 for UserUID 11, and Game02
                // gives 2 for UserUID 22. UserUID comes back as a long and GameGroupID as an int.
                Assert.Equal(new object[] { 11L, 1, 22L, 2 }, units.Rows.Cast<System.Data.DataRow>().SelectMany(r => new[] { r["UserUID"], r["GameGroupID"] }));
                Pick(d, "GameCheckList");
                d.Click("b_Refresh");
                Assert.Equal(new[] { "Game01", "Game02" }, Selected(d));

                d.Click("b_RefreshView");
                Assert.Null(d.Box());
                Assert.Equal(new[] { "Game01", "Game02" }, Selected(d));

                // A database whose name does not end in two digits: the rebuild fails and the views stay as they were.
                s.Query("master", "create database GameQA");
                d.Click("b_Refresh");
                Pick(d, "GameCheckList", "GameQA");
                d.Click("b_Rebuild");
                Assert.NotNull(d.CloseBox());
                // v_GUnit_all still holds the two earlier rows after the failed rebuild.
                Assert.Equal(2, s.Query("Account", "select * from v_GUnit_all").Rows.Count);
            }
        }

        [Fact]
        public void WithoutTheDatabasesAccountCommitIsRefusedAndTheStatusSaysSo()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                // No MakeDatabases call is made here, so the server has no Account database when
                // the commit runs.
                Type(d, "m_AccountNo", "2");
                d.Click("b_AccountCommit");
                Assert.StartsWith("Database 'Account' does not exist.", d.CloseBox());
                // Only one box appears for the refused commit.
                Assert.Null(d.Box());
                Assert.Equal("Account, Shop or Statistics lacks tables: execute the scripts first.", d.Invoke(() => d.Get<Label>("l_PublicStatus").Text));
                Assert.Equal(0, d.Invoke(() => d.Get<DataGridView>("dataGridView_Account").Rows.Count));
            }
        }

        [Fact]
        public void PickingADatabaseShowsEachTableWithRowsAndSizes()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                MakeDatabases(s, d);
                // Three GUnit rows are inserted in one batch, so Game01's row count for GUnit is
                // 3.
                s.Query("Game01", "insert into GUnit (UserUID) values (1) insert into GUnit (UserUID) values (2) insert into GUnit (UserUID) values (3)");
                d.Do(() =>
                {
                    var l = d.Get<ListView>("listView_DBList");
                    FormDriver.Show(l);
                    var item = l.Items.Cast<ListViewItem>().Single(i => i.Text == "Game01");
                    l.FocusedItem = item;
                    item.Selected = true;
                });
                Assert.Null(d.Box());
                var rows = d.Invoke(() => d.Get<DataGridView>("dataGridView_tableInfo").Rows.Cast<DataGridViewRow>()
                    .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToArray());
                var tables = s.Query("Game01", "select name from sysobjects where xtype = 'u' order by name").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]);
                Assert.Equal(15, tables.Count());
                // The grid lists every user table of Game01 in name order, 15 of them, with the
                // row count in column 1.
                Assert.Equal(tables, rows.Select(r => r[0]));
                Assert.Equal("3", rows.Single(r => r[0] == "GUnit")[1]);
                // FamilySet shows 1 row although the test inserted none, so that row comes from
                // the scripts.
                Assert.Equal("1", rows.Single(r => r[0] == "FamilySet")[1]);
                Assert.Equal("0", rows.Single(r => r[0] == "GSkill")[1]);
                // Every column after the first two is a size written as a whole number followed by
                // " KB".
                Assert.All(rows, r => Assert.All(r.Skip(2), size => Assert.Matches("^[0-9]+ KB$", size)));
            }
        }
    }
}
