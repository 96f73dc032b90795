/*
 * Event handlers for the game and Account databases on this partial form. One handler limits a
 * game database's unit and family IDs to a range built from a numeric seed and reseeds its
 * identity columns. Others refresh, or drop and recreate, a set of Account views that UNION ALL
 * matching tables across the game databases chosen in GameCheckList. The last lists the size of
 * every user table in a chosen database. All of them share the Connect/connect connection and the
 * command and tran fields, switch the current database with ChangeDatabase before running SQL, and
 * report failures through SetLog and a message box titled with InvalidDataStatus.Text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace DatabaseConfigTool
{
	public partial class DatabaseSet : Form
	{
		/// <summary>
		/// Adds a check constraint on eight tables of the game database picked in Gamelist,
		/// limiting the ID column to a 10^12-wide window that starts at the seed. It then reseeds
		/// six identity columns to that seed. It runs only on an open connection, a numeric
		/// m_GameNo and a seed that passes IsNumeric(t_GameSeed, true); otherwise it returns
		/// without touching the database or refreshing.
		/// </summary>
		private void b_GameCommit_Click(object sender, EventArgs e)
		{
			if (Connect == null || Connect.State != ConnectionState.Open)
			{
				return;
			}
			if (!IsNumeric(m_GameNo))
			{
				return;
			}
			if (IsNumeric(t_GameSeed, true))
			{
				// The selected value is used directly as a database name for ChangeDatabase, so
				// the list must carry database names as values.
				string name = Gamelist.SelectedValue.ToString();
				string seed = t_GameSeed.Text.Trim();
				try
				{
					Connect.ChangeDatabase(name);
					// The eight constraint replacements share one transaction, so a failure on any
					// table undoes the drops and adds already done on the others.
					tran = Connect.BeginTransaction();
					// Each statement first drops an existing constraint of the same name, so the
					// click can be repeated with a new seed. The trailing dot makes each bound a
					// decimal literal. Example: seed 2000000000000 gives FamilyUID between
					// 2000000000000. and 2999999999999., the upper bound being seed +
					// 1000000000000 - 1.
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_FamilyInfo]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[FamilyInfo] DROP CONSTRAINT [CK_FamilyInfo]\r\nALTER TABLE FamilyInfo ADD CONSTRAINT CK_FamilyInfo CHECK (FamilyUID >= " + seed + ". AND FamilyUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GDeletedNickNameHistory]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GDeletedNickNameHistory] DROP CONSTRAINT [CK_GDeletedNickNameHistory]\r\nALTER TABLE GDeletedNickNameHistory ADD CONSTRAINT CK_GDeletedNickNameHistory CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GQuests_Repeat]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GQuests_Repeat] DROP CONSTRAINT [CK_GQuests_Repeat]\r\nALTER TABLE GQuests_Repeat ADD CONSTRAINT CK_GQuests_Repeat CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GQuests_Complete]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GQuests_Complete] DROP CONSTRAINT [CK_GQuests_Complete]\r\nALTER TABLE GQuests_Complete ADD CONSTRAINT CK_GQuests_Complete CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GSkill]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GSkill] DROP CONSTRAINT [CK_GSkill]\r\nALTER TABLE GSkill ADD CONSTRAINT CK_GSkill CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					// GSpirit's column is written unitUID here, unlike the UnitUID used for the
					// other tables.
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GSpirit]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GSpirit] DROP CONSTRAINT [CK_GSpirit]\r\nALTER TABLE GSpirit ADD CONSTRAINT CK_GSpirit CHECK (unitUID >= " + seed + ". AND unitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GUnit_UnitUID]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GUnit] DROP CONSTRAINT [CK_GUnit_UnitUID]\r\nALTER TABLE GUnit ADD CONSTRAINT CK_GUnit_UnitUID CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					command = new SqlCommand("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CK_GUnitNickName]') AND type in (N'C'))\r\n    ALTER TABLE [dbo].[GUnitNickName] DROP CONSTRAINT [CK_GUnitNickName]\r\nALTER TABLE GUnitNickName ADD CONSTRAINT CK_GUnitNickName CHECK (UnitUID >= " + seed + ". AND UnitUID <= " + (long.Parse(seed) + 1000000000000L - 1L) + ".)", Connect);
					command.Transaction = tran;
					command.ExecuteNonQuery();
					// Commit happens before the reseeds, which run with no transaction assigned
					// and cannot be undone by the rollback below.
					tran.Commit();
					// DBCC CHECKIDENT RESEED sets each table's current identity value to the seed,
					// so new rows are numbered from there on; GUserMail, GDepositPoint and GItem
					// are reseeded but get no check constraint above.
					command = new SqlCommand("DBCC CHECKIDENT ('FamilyInfo'   , RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
					command = new SqlCommand("DBCC CHECKIDENT ('GUserMail'    , RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
					command = new SqlCommand("DBCC CHECKIDENT ('GDepositPoint', RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
					command = new SqlCommand("DBCC CHECKIDENT ('GUnit'        , RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
					command = new SqlCommand("DBCC CHECKIDENT ('GItem'        , RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
					command = new SqlCommand("DBCC CHECKIDENT ('GUnitPet'     , RESEED," + seed + ")", Connect);
					command.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// After a successful Commit the transaction's Connection is null, so a failed
					// reseed skips the rollback and leaves the committed constraints in place.
					// Only a failure before the commit rolls back.
					if (tran != null && tran.Connection != null)
					{
						tran.Rollback();
					}
					SetLog(ex.Message.ToString());
					MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				finally
				{
				}
				// Runs after both success and a caught failure, so the view of the game reflects
				// whatever state the database ended in.
				RefreshGame();
			}
		}

		/// <summary>
		/// Reloads Gamelist, the source of the database used by the seed commit.
		/// </summary>
		private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{
			InitializeGameList();
		}

		/// <summary>
		/// Reloads GameCheckList, the source of the databases that the view rebuild unions
		/// together.
		/// </summary>
		private void b_Refresh_Click(object sender, EventArgs e)
		{
			InitializeGameCheckList();
		}

		/// <summary>
		/// Marks every entry of GameCheckList as selected, so a rebuild then spans all listed
		/// databases; an empty list leaves the selection unchanged.
		/// </summary>
		private void b_selectAll_Click(object sender, EventArgs e)
		{
			if (GameCheckList.Items != null && GameCheckList.Items.Count > 0)
			{
				for (int i = 0; i < GameCheckList.Items.Count; i++)
				{
					GameCheckList.SetSelected(i, true);
				}
			}
		}

		/// <summary>
		/// Runs sp_refreshview on each of the nine Account views that exists, which updates a
		/// view's stored metadata after the columns of its underlying tables change; views built
		/// with select * need this to pick up new columns.
		/// </summary>
		private void b_RefreshView_Click(object sender, EventArgs e)
		{
			if (Connect == null || Connect.State != ConnectionState.Open)
			{
				return;
			}
			// AccountValid with an empty string must succeed before anything runs against the
			// Account database.
			if (!AccountValid(""))
			{
				return;
			}
			try
			{
				// No transaction here: each refresh is a separate statement, so a failure partway
				// leaves the earlier views refreshed and skips the checklist reload.
				Connect.ChangeDatabase("Account");
				SetLog("refresh view v_FamilyInfo_Name_all");
				// The IF EXISTS guard lets a missing view pass silently instead of failing the
				// whole sequence.
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_FamilyInfo_Name_all'))\r\nexec sp_refreshview 'v_FamilyInfo_Name_all'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GDeletedNickNameHistory_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GDeletedNickNameHistory_all'))\r\nexec sp_refreshview 'v_GDeletedNickNameHistory_all'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GQuests_Complete_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GQuests_Complete_All'))\r\nexec sp_refreshview 'v_GQuests_Complete_All'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GQuests_Complete_Repeat_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GQuests_Complete_Repeat_all'))\r\nexec sp_refreshview 'v_GQuests_Complete_Repeat_all'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GQuests_Repeat_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GQuests_Repeat_All'))\r\nexec sp_refreshview 'v_GQuests_Repeat_All'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GSkill_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GSkill_All'))\r\nexec sp_refreshview 'v_GSkill_All'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GSpirit_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GSpirit_All'))\r\nexec sp_refreshview 'v_GSpirit_All'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GUnit_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GUnit_all'))\r\nexec sp_refreshview 'v_GUnit_all'", Connect);
				command.ExecuteNonQuery();
				SetLog("refresh view v_GUnitNickName_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'v_GUnitNickName_all'))\r\nexec sp_refreshview 'v_GUnitNickName_all'", Connect);
				command.ExecuteNonQuery();
				InitializeGameCheckList();
			}
			catch (Exception ex)
			{
				SetLog(ex.Message.ToString());
				MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
			}
		}

		/// <summary>
		/// Drops the nine Account views and recreates each as a UNION ALL over the databases
		/// selected in GameCheckList, all in one transaction. A failed create therefore also
		/// restores the dropped views.
		/// </summary>
		private void b_Rebuild_Click(object sender, EventArgs e)
		{
			if (Connect == null || Connect.State != ConnectionState.Open)
			{
				return;
			}
			if (!AccountValid(""))
			{
				return;
			}
			try
			{
				Connect.ChangeDatabase("Account");
				tran = Connect.BeginTransaction();
				SetLog("Drop v_FamilyInfo_Name_all");
				// All drops run before any create, because v_GQuests_Complete_Repeat_all is
				// rebuilt from the same tables as the other quest views and every name must be
				// free.
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_FamilyInfo_Name_all')\r\nDROP VIEW  v_FamilyInfo_Name_all", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GDeletedNickNameHistory_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GDeletedNickNameHistory_all')\r\nDROP VIEW  v_GDeletedNickNameHistory_all", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GQuests_Complete_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GQuests_Complete_All')\r\nDROP VIEW  v_GQuests_Complete_All", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GQuests_Complete_Repeat_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GQuests_Complete_Repeat_all')\r\nDROP VIEW  v_GQuests_Complete_Repeat_all", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GQuests_Repeat_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GQuests_Repeat_All')\r\nDROP VIEW  v_GQuests_Repeat_All ", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GSkill_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GSkill_All')\r\nDROP VIEW  v_GSkill_All ", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GSpirit_All");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GSpirit_All')\r\nDROP VIEW  v_GSpirit_All ", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GUnit_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GUnit_all')\r\nDROP VIEW  v_GUnit_all ", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Drop v_GUnitNickName_all");
				command = new SqlCommand("IF EXISTS (SELECT * FROM sys.views WHERE name = 'v_GUnitNickName_all')\r\nDROP VIEW  v_GUnitNickName_all ", Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_FamilyInfo_Name_all");
				// Each selected database adds one select line followed by a union all line; the
				// last union all is cut off after the loop.
				string sql = "create view v_FamilyInfo_Name_all as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string name = GameCheckList.GetItemText(GameCheckList.Items[index]);
					// Doubling any ] keeps the database name valid inside its bracket quoting.
					sql = sql + "\r\nselect * from [" + name.Replace("]", "]]") + "].dbo.FamilyInfo";
					sql += "\r\nunion all";
				}
				// Cutting ten characters removes the final "\nunion all" and leaves a stray
				// carriage return, which SQL treats as whitespace. With nothing selected, the cut
				// eats into the "create view" header instead, the statement fails, and the catch
				// rolls back the drops.
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GDeletedNickNameHistory_all");
				sql = "create view v_GDeletedNickNameHistory_all as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string dbName = GameCheckList.GetItemText(GameCheckList.Items[index]);
					// The group number comes from the database name's last two characters.
					// Example: Game07 gives 7, emitted as "7 GameGroupID". A name not ending in
					// two digits throws a FormatException, and the whole rebuild rolls back.
					int groupId = int.Parse(dbName.Substring(dbName.Length - 2));
					sql = sql + "\r\nselect *," + groupId.ToString() + " GameGroupID from [" + dbName.Replace("]", "]]") + "].dbo.GDeletedNickNameHistory";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GQuests_Complete_All");
				sql = "create view v_GQuests_Complete_All as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string name = GameCheckList.GetItemText(GameCheckList.Items[index]);
					sql = sql + "\r\nselect * from [" + name.Replace("]", "]]") + "].dbo.GQuests_Complete";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GQuests_Repeat_All");
				sql = "create view v_GQuests_Repeat_All as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string name = GameCheckList.GetItemText(GameCheckList.Items[index]);
					sql = sql + "\r\nselect * from [" + name.Replace("]", "]]") + "].dbo.GQuests_Repeat";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GSkill_All");
				sql = "create view v_GSkill_All as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string name = GameCheckList.GetItemText(GameCheckList.Items[index]);
					sql = sql + "\r\nselect * from [" + name.Replace("]", "]]") + "].dbo.GSkill";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GSpirit_All");
				sql = "create view v_GSpirit_All as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string name = GameCheckList.GetItemText(GameCheckList.Items[index]);
					sql = sql + "\r\nselect * from [" + name.Replace("]", "]]") + "].dbo.GSpirit";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GUnit_all");
				sql = "create view v_GUnit_all as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string dbName = GameCheckList.GetItemText(GameCheckList.Items[index]);
					int groupId = int.Parse(dbName.Substring(dbName.Length - 2));
					sql = sql + "\r\nselect *," + groupId.ToString() + " GameGroupID from [" + dbName.Replace("]", "]]") + "].dbo.GUnit";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GUnitNickName_all");
				sql = "create view v_GUnitNickName_all as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string dbName = GameCheckList.GetItemText(GameCheckList.Items[index]);
					int groupId = int.Parse(dbName.Substring(dbName.Length - 2));
					sql = sql + "\r\nselect *," + groupId.ToString() + " GameGroupID from [" + dbName.Replace("]", "]]") + "].dbo.GUnitNickName";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				SetLog("Create v_GQuests_Complete_Repeat_all");
				// This view unions both GQuests_Complete and GQuests_Repeat from every selected
				// database, tagged with the same group number, so UNION ALL needs the two tables
				// to have the same number of compatible columns.
				sql = "create view v_GQuests_Complete_Repeat_all as ";
				foreach (int index in GameCheckList.SelectedIndices)
				{
					string dbName = GameCheckList.GetItemText(GameCheckList.Items[index]);
					int groupId = int.Parse(dbName.Substring(dbName.Length - 2));
					sql = sql + "\r\nselect *," + groupId.ToString() + " GameGroupID from [" + dbName.Replace("]", "]]") + "].dbo.GQuests_Complete";
					sql += "\r\nunion all";
					sql = sql + "\r\nselect *," + groupId.ToString() + " GameGroupID from [" + dbName.Replace("]", "]]") + "].dbo.GQuests_Repeat";
					sql += "\r\nunion all";
				}
				command = new SqlCommand(sql.Substring(0, sql.Length - 10), Connect);
				command.Transaction = tran;
				command.ExecuteNonQuery();
				// Only this commit keeps the new views; until then every drop and create is
				// pending.
				tran.Commit();
			}
			catch (Exception ex)
			{
				// The Connection check skips the rollback if the transaction was already committed
				// or rolled back.
				if (tran != null && tran.Connection != null)
				{
					tran.Rollback();
				}
				SetLog(ex.Message.ToString());
				MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
			}
		}

		/// <summary>
		/// Shows, for the database of the focused list item, one row per user table with the output
		/// of sp_spaceused; an empty or missing name does nothing.
		/// </summary>
		private void listView_DBList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listView_DBList.FocusedItem != null)
			{
				string dbName = listView_DBList.FocusedItem.Text;
				if (dbName != null && dbName != "")
				{
					try
					{
						connect.ChangeDatabase(dbName);
						source = new BindingSource();
						// The batch builds one script that inserts sp_spaceused output for each
						// user table into a table variable, skipping dtproperties and sysdiagrams.
						// It then selects the rows ordered by table name, and set nocount on keeps
						// the insert row counts out of the results. The six declared columns match
						// the six columns that sp_spaceused returns for a table.
						source.DataSource = GetData("declare @str varchar(max)\r\nset @str = 'set nocount on;' + char(13)\r\nset @str = @str + 'declare @space table (name varchar(255),row int,reserved varchar(20),data varchar(20),index_size varchar(20),unused varchar(20));' + char(13)\r\nselect @str = @str + 'insert into @space exec sp_spaceused ''' + name + ''';' + char(13) from sysobjects where xtype = 'u' and name not in('dtproperties','sysdiagrams')\r\nselect @str = @str + 'select * from @space '\r\nselect @str = @str + 'order by name;'\r\nexec (@str)");
						dataGridView_tableInfo.DataSource = source;
						// AllCells sizes each column to its widest value, including the header.
						dataGridView_tableInfo.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
					}
					catch (Exception ex)
					{
						SetLog(ex.Message.ToString());
						MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					finally
					{
						reader.Close();
					}
				}
			}
		}
	}
}
