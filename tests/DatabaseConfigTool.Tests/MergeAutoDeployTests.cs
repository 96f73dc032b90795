// Auto deploy (job 11) and merging two Game databases (job 10), through the form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DatabaseConfigTool.Tests
{
    /// <summary>
    /// Drives auto deploy and the Merge tab against the databases it creates; xUnit makes a new
    /// instance for each test, so each test gets its own folder, which Dispose removes.
    /// </summary>
    public class MergeAutoDeployTests : IDisposable
    {
        /// <summary>
        /// The first eight hex digits of a new GUID keep folders of separate runs apart.
        /// </summary>
        readonly string dir = "/tmp/dbconfig_deploy_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Each entry is "table:check name", split on ':' by the tests; these are the check
        /// constraints whose definitions a merge combines.
        /// </summary>
        static readonly string[] Checks = { "FamilyInfo:CK_FamilyInfo", "GDeletedNickNameHistory:CK_GDeletedNickNameHistory", "GQuests_Repeat:CK_GQuests_Repeat",
            "GQuests_Complete:CK_GQuests_Complete", "GSkill:CK_GSkill", "GSpirit:CK_GSpirit", "GUnit:CK_GUnit_UnitUID", "GUnitNickName:CK_GUnitNickName" };

        /// <summary>Ticks Game01..GameNN and every other database, picks a fresh folder and clicks Auto deploy.</summary>
        void Deploy(FormDriver d, int games)
        {
            Directory.CreateDirectory(dir);
            d.Do(() =>
            {
                // With Begin at 1 and End at games, the deploy covers Game01 up to GameNN, for
                // example Game01 to Game03 when games is 3.
                d.Get<NumericUpDown>("numericGameEnd").Value = games;
                d.Get<NumericUpDown>("numericGameBegin").Value = 1;
                // The path is set as the server sees it, not as the test sees it.
                d.Get<TextBox>("t_path").Text = CreateScriptTests.OnServer(dir);
            });
            d.Click("b_Autodeploy");
        }

        static string Check(StandIn s, string db, string table, string name)
        {
            // Reads the check's SQL text from the catalog, matching the table through object_id
            // and the constraint by name.
            return (string)s.Scalar(db, "select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[" + table + "]') and name = '" + name + "'");
        }

        /// <summary>A check's definition without brackets and parentheses, as SQL Server and the stand-in may place them differently.</summary>
        static string Flat(string check)
        {
            // For example "([UnitUID]>(0))" becomes "UnitUID>0", so two definitions compare equal
            // however they were bracketed.
            return System.Text.RegularExpressions.Regex.Replace(check, @"[()\[\]]", "");
        }

        static long Count(StandIn s, string db, string table)
        {
            return Convert.ToInt64(s.Scalar(db, "select count(*) from " + table));
        }

        /// <summary>Picks source and target on the Merge tab and clicks Start.</summary>
        static void Merge(FormDriver d, string from, string to, bool multi, bool tabLock)
        {
            d.Do(() =>
            {
                FormDriver.Show(d.Get<Button>("b_MergeStart"));
                d.Get<ComboBox>("comboBox_fromDB").SelectedItem = from;
                d.Get<ComboBox>("comboBox_toDB").SelectedItem = to;
                d.Get<CheckBox>("c_Multithreading").Checked = multi;
                d.Get<CheckBox>("c_TabLock").Checked = tabLock;
            });
            d.Click("b_MergeStart");
        }

        /// <summary>dataGridView_Merge by table: CheckColumn, SourceRows, DestinationRows, CompletedRows, ErrMessage.</summary>
        static Dictionary<string, string[]> Rows(FormDriver d)
        {
            // A row is keyed by its source table, or by its destination table when the source has
            // none, as for a table that was dropped in the source. The array index matches the
            // order of the column names: 0 check result, 1 source rows, 2 destination rows, 3
            // completed rows, 4 error.
            return d.Invoke(() => d.Get<DataGridView>("dataGridView_Merge").Rows.Cast<DataGridViewRow>().ToDictionary(
                r => (string)(r.Cells["SourceTable"].Value ?? r.Cells["DestinationTable"].Value),
                r => new[] { "CheckColumn", "SourceRows", "DestinationRows", "CompletedRows", "ErrMessage" }.Select(c => r.Cells[c].Value == null ? null : r.Cells[c].Value.ToString()).ToArray()));
        }

        /// <summary>Waits until every row's copy has ended (a final count or an error).</summary>
        static Dictionary<string, string[]> Finished(FormDriver d)
        {
            for (var until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(200))
            {
                var rows = Rows(d);
                // && binds before ||: a row has ended when it has an error, or a completed count
                // without a "%" progress mark. After three minutes the rows are returned as they
                // are, and the asserts that follow fail on them.
                if (rows.Values.All(r => r[4] != null || r[3] != null && !r[3].Contains("%")) || DateTime.Now > until) return rows;
            }
        }

        public void Dispose()
        {
            // The folder is made only when a test deploys, so it may be absent here.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void AutoDeployCreatesScriptsNumbersAndLinksEveryDatabase()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                Deploy(d, 2);
                Assert.Null(d.Box());
                Assert.True(d.Invoke(() => d.Form.Enabled));
                var vers = d.Invoke(() => d.Get<DataGridView>("dataGridView_dbVer").Rows.Cast<DataGridViewRow>()
                    .ToDictionary(r => (string)r.Cells["DatabaseName"].Value, r => (string)r.Cells["History"].Value));
                // Every ticked database gets at least one version entry in the grid's history
                // column.
                foreach (var db in new[] { "Account", "Game01", "Limit", "renbezo", "renbezo_Analysis", "Shop", "Statistics" })
                    Assert.StartsWith("Ver:", vers[db]);
                // Game02 gets only the 0004 and 0005 scripts.
                Assert.Equal("Ver:0004; Ver:0005; ", vers["Game02"]);
                Assert.Equal(1, s.Scalar("Account", "select dbo.GroupNo()"));
                foreach (var g in new[] { "Game01", "Game02" })
                    foreach (var c in Checks.Select(c => c.Split(':')))
                        Assert.NotNull(Check(s, g, c[0], c[1]));
                // Game02's UnitUID check spans 1000000000001 to 2000000000000, a range separate
                // from Game01's.
                Assert.Contains("1000000000001", Check(s, "Game02", "GUnit", "CK_GUnit_UnitUID"));
                Assert.Contains("2000000000000", Check(s, "Game02", "GUnit", "CK_GUnit_UnitUID"));
                s.Query("Game01", "insert into GUnit (UserUID, deleted) values (7, 0)");
                s.Query("Game02", "insert into GUnit (UserUID, deleted) values (7, 0)");
                // One unit added in each game database gets the first ID of that database's range,
                // 1 and 1000000000001, and Account's view lists both.
                Assert.Equal(new object[] { 1L, 1000000000001L }, s.Query("Account", "select UnitUID from v_GUnit_all order by UnitUID").Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
                // Both game databases end up selected in the game list.
                Assert.Equal(2, d.Invoke(() => d.Get<ListBox>("GameCheckList").SelectedItems.Count));
                // The insert must fail: 5 lies outside Game02's UnitUID range.
                Assert.Throws<System.Data.SqlClient.SqlException>(() => s.Query("Game02", "insert into GSkill (UnitUID) values (5)"));
            }
        }

        [Fact]
        public void MergeJoinsGame01IntoGame02ThenGame03OneTableAtATime()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                Deploy(d, 3);
                Assert.Null(d.Box());
                // Game01 holds users 1 to 3, three units (user 2's marked deleted), two items, one
                // skill, user 3's storage at level 2, family counter 3 and the families Newb2 and
                // Guild.
                s.Query("Game01", "insert into GUser values (1); insert into GUser values (2); insert into GUser values (3);"
                    + "insert into GUnit (UserUID, deleted) values (1, 0); insert into GUnit (UserUID, deleted) values (1, 0); insert into GUnit (UserUID, deleted) values (2, 1);"
                    + "insert into GItem default values; insert into GItem default values; insert into GSkill values (2);"
                    + "insert into GUserStorageSet values (3, 2); update FamilySet set CurrentNo = 3;"
                    + "insert into FamilyInfo (FamilyName, FamilyType) values (N'Newb2', 1); insert into FamilyInfo (FamilyName, FamilyType) values (N'Guild', 2)");
                // Game02 shares user 3 with Game01 and also holds user 4, so the merge meets one
                // duplicate user; its family counter is 5.
                s.Query("Game02", "insert into GUser values (3); insert into GUser values (4);"
                    + "insert into GUnit (UserUID, deleted) values (3, 0); insert into GUnit (UserUID, deleted) values (4, 0); insert into GItem default values;"
                    + "insert into GUserStorageSet values (3, 1); insert into GUserStorageSet values (4, 1); update FamilySet set CurrentNo = 5;"
                    + "insert into FamilyInfo (FamilyName, FamilyType) values (N'Newb5', 1)");
                s.Query("Game03", "insert into GUser values (9); insert into GUnit (UserUID, deleted) values (9, 0); insert into GItem default values; update FamilySet set CurrentNo = 1");
                // A unit count of 9 for Game01 that the merge must not carry over to Game02.
                s.Query("Account", "insert into MUserUnitCount values (N'Game01', 1, 9)");
                // The checks are read before any merge, as the later expectations are built from
                // these definitions.
                var before = Checks.Select(c => c.Split(':')).ToDictionary(c => c[0], c => new[] { Check(s, "Game01", c[0], c[1]), Check(s, "Game02", c[0], c[1]), Check(s, "Game03", c[0], c[1]) });
                // Reopening lets the form see the rows and databases changed behind it.
                s.Reopen(d);

                Merge(d, "Game01", "Game02", true, false);
                Assert.Null(d.Box());
                var rows = Finished(d);
                Assert.Equal(14, rows.Count);
                Assert.All(rows.Values, r => Assert.Equal("OK!", r[0]));
                // GUser: three source rows and two target rows, but only two are copied, as user 3
                // is already in the target.
                Assert.Equal(new[] { "3", "2" }, rows["GUser"].Skip(1).Take(2));
                Assert.Equal(new[] { "3", "2" }, rows["GUnit"].Skip(1).Take(2));
                Assert.All(rows.Values, r => Assert.Null(r[4]));
                Assert.Equal("2", rows["GUser"][3]);
                // All three source units are copied, the deleted one included: 2 + 3 = 5 units in
                // Game02.
                Assert.Equal("3", rows["GUnit"][3]);
                Assert.Equal("0", rows["GQuests_Repeat"][3]);
                foreach (var c in Checks.Select(c => c.Split(':')))
                    Assert.Equal(Flat(before[c[0]][0] + " OR " + before[c[0]][1]), Flat(Check(s, "Game02", c[0], c[1])));
                Assert.Equal(4, Count(s, "Game02", "GUser"));
                Assert.Equal(5, Count(s, "Game02", "GUnit"));
                // The copied units keep their Game01 IDs, so Game02's lowest unit ID becomes 1.
                Assert.Equal(1L, s.Scalar("Game02", "select min(UnitUID) from GUnit"));
                Assert.Equal(3, Count(s, "Game02", "GItem"));
                Assert.Equal(1, Count(s, "Game02", "GSkill"));
                // User 3 is in both storage tables; the merged row keeps level 2 from Game01 over
                // level 1 from Game02.
                Assert.Equal("3:2 4:1", string.Join(" ", s.Query("Game02", "select UserUID, StorageLevel from GUserStorageSet order by UserUID").Rows.Cast<System.Data.DataRow>().Select(r => r[0] + ":" + r[1])));
                // Source family names are renumbered past the target's counter: Newb2 with
                // Game02's counter 5 becomes Newb7.
                Assert.Equal("Guild Newb5 Newb7", string.Join(" ", s.Query("Game02", "select FamilyName from FamilyInfo order by FamilyName").Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
                // The family counter becomes the sum of both, 3 + 5 = 8.
                Assert.Equal(8, s.Scalar("Game02", "select CurrentNo from FamilySet"));
                // The expected counts match the merged non-deleted units per user: user 1 has two,
                // users 3 and 4 one each; the 9 typed for Game01 is gone.
                Assert.Equal("Game02:1:2 Game02:3:1 Game02:4:1", string.Join(" ", s.Query("Account", "select DBName, UserUID, UnitCount from MUserUnitCount order by DBName, UserUID").Rows.Cast<System.Data.DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2])));
                var log = d.Invoke(() => d.Get<TextBox>("t_log").Text);
                // The log pads each table name to a fixed column before its result.
                Assert.Contains("GUnit" + new string(' ', 20) + "OK!", log);
                Assert.Contains("Delete 1 rows!", log);

                // The same merge again does nothing; a check missing in the source leaves the target's as it is.
                Merge(d, "Game01", "Game02", true, false);
                Assert.Null(d.Box());
                // A second identical merge leaves the family counter at 8.
                Assert.Equal(8, s.Scalar("Game02", "select CurrentNo from FamilySet"));
                var skill = Check(s, "Game02", "GSkill", "CK_GSkill");
                s.Query("Game03", "alter table GSkill drop constraint CK_GSkill");

                // Game03 goes in single-threaded with table locks.
                Merge(d, "Game03", "Game02", false, true);
                Assert.Null(d.Box());
                // The grid is read once here, without waiting through Finished.
                rows = Rows(d);
                Assert.All(rows.Values, r => Assert.Null(r[4]));
                Assert.Equal("1", rows["GUnit"][3]);
                Assert.Equal("0", rows["GSkill"][3]);
                Assert.Equal(6, Count(s, "Game02", "GUnit"));
                // One more unit and counter 8 + 1 = 9 after Game03 joins.
                Assert.Equal(9, s.Scalar("Game02", "select CurrentNo from FamilySet"));
                // Game03 no longer has CK_GSkill, so Game02's check must read as it did before
                // this merge.
                Assert.Equal(Flat(skill), Flat(Check(s, "Game02", "GSkill", "CK_GSkill")));
                // The newest source comes first: Game03's check OR the target's, which is already
                // Game01's OR Game02's.
                Assert.Equal(Flat(string.Join(" OR ", before["GUnit"][2], before["GUnit"][0], before["GUnit"][1])), Flat(Check(s, "Game02", "GUnit", "CK_GUnit_UnitUID")));
            }
        }

        [Fact]
        public void DifferentTablesAreNotMergedAndStopEndsACopy()
        {
            using (var s = new StandIn())
            using (var d = s.Start())
            {
                Deploy(d, 3);
                // GSkill gains a column and GDepositPoint is dropped in Game01, so both tables
                // differ from Game02.
                s.Query("Game01", "insert into GUser values (1); alter table GSkill add Lv int null; drop table GDepositPoint");
                s.Query("Game02", "insert into GUser values (1)");
                // One item, then fifteen inserts that each double the table with IDs past the
                // current count: 1, then 2, then 3 and 4, and so on, ending with 2^15 = 32768 rows
                // numbered 1 to 32768.
                s.Query("Game03", "insert into GUnit (UserUID, deleted) values (1, 0); set identity_insert GItem on; insert into GItem (ItemUID) values (1)"
                    + string.Concat(Enumerable.Repeat("; insert into GItem (ItemUID) select ItemUID + (select count(*) from GItem) from GItem", 15)));
                var check = Check(s, "Game02", "GUnit", "CK_GUnit_UnitUID");
                s.Reopen(d);

                Merge(d, "Game01", "Game02", true, false);
                // A difference stops the merge with a box reading "Difference!".
                Assert.Equal("Difference!", d.CloseBox());
                var rows = Rows(d);
                Assert.Equal("Difference!", rows["GSkill"][0]);
                // GDepositPoint is missing in the source, so it has no source row count, and the
                // target shows 0.
                Assert.Equal(new[] { "Difference!", null, "0" }, rows["GDepositPoint"].Take(3));
                Assert.Equal("OK!", rows["GUnit"][0]);
                Assert.All(rows.Values, r => Assert.Null(r[3]));
                // With differences found nothing is copied: no completed counts, the same check,
                // one user in each database.
                Assert.Equal(check, Check(s, "Game02", "GUnit", "CK_GUnit_UnitUID"));
                Assert.Equal(1, Count(s, "Game01", "GUser"));
                Assert.Equal(1, Count(s, "Game02", "GUser"));

                Merge(d, "Game03", "Game02", true, false);
                // Stop is clicked while the large GItem table is still being copied.
                d.Click("b_MergeStop");
                rows = Finished(d);
                Assert.NotNull(rows["GItem"][4]);
                // GItem ends with an error and a count still showing "%", while GUnit's single row
                // finished without one.
                Assert.Contains("%", rows["GItem"][3]);
                Assert.Equal(new[] { "1", null }, rows["GUnit"].Skip(3));
                // Fewer than the 32768 source rows may reach Game02 once the copy is stopped.
                Assert.InRange(Count(s, "Game02", "GItem"), 0, 32767);
                Assert.Null(d.Box());
            }
        }
    }
}
