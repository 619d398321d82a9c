/*
 * Provides shared UI and helpers for the data centre. EditRegionTree lets the user edit the
 * administrative-region index in a grid, checks each code's length against the cumulative level
 * lengths from the region-code settings, and rewrites the table in one SQLite transaction. The
 * remaining helpers encode text as Base64, locate the template system database and point the
 * current business database at a project folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseDC.DC;
using Bridador.BaseDC.XzDw;
using Bridador.BaseGisOper;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 数据中心的公共界面
    /// </summary>
    public class DcPublicUIInvoker
    {
        /// <summary>
        /// 编辑行政区划索引；bUnconstrained 为假时代码长度须为某级的累计长度
        /// </summary>
        /// <param name="bReadOnly">只看不改</param>
        /// <param name="bUnconstrained">不受代码长度约束</param>
        public static bool EditRegionTree(bool bReadOnly = false, bool bUnconstrained = false)
        {
            DataTable dt = DcDataBase.ReadTable(XzqIndexTable.strTable);
            using (Form frm = new Form())
            {
                DataGridView grid = new DataGridView() { Dock = DockStyle.Fill, DataSource = dt, ReadOnly = bReadOnly };
                Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK, Enabled = !bReadOnly };
                frm.Text = "行政区划";
                frm.Width = 600;
                frm.Height = 480;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Controls.Add(grid);
                frm.Controls.Add(btnOk);
                // Read-only mode always returns false after the form closes, as does closing it
                // any way other than the OK button.
                if (frm.ShowDialog() != DialogResult.OK || bReadOnly)
                {
                    return false;
                }
            }
            List<int> lstLen = GetLevelLengths();
            // Deleted rows are skipped because their values can no longer be read.
            foreach (DataRow row in dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
            {
                // A null code becomes an empty string of length 0 and is judged like any other
                // length.
                string strCode = Convert.ToString(row[FN_COMM_MG.strXzqdm]);
                // With levels of 2,2,2,3,3,3 the allowed lengths are 2,4,6,9,12,15: code 420100
                // (length 6) passes, while a 7-digit code fails and nothing is saved.
                if (!bUnconstrained && !lstLen.Contains(strCode.Length))
                {
                    MessageBox.Show(string.Format("行政区代码【{0}】的长度不是任何一级的代码长度", strCode), "提示");
                    return false;
                }
            }
            using (SQLiteConnection conn = DcDataBase.Open())
            using (SQLiteTransaction trans = conn.BeginTransaction())
            {
                // The whole table is deleted and rebuilt from the grid, so rows removed in the
                // grid disappear from the database. If an insert throws, the uncommitted
                // transaction is rolled back on dispose and the old rows remain.
                new SQLiteCommand("DELETE FROM " + XzqIndexTable.strTable, conn, trans).ExecuteNonQuery();
                foreach (DataRow row in dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                {
                    SQLiteCommand cmd = new SQLiteCommand(string.Format("INSERT INTO {0} ([{1}],[{2}],[{3}]) VALUES (@c,@n,@y)",
                        XzqIndexTable.strTable, FN_COMM_MG.strXzqdm, FN_COMM_MG.strXzqmc, XzqIndexTable.strYear), conn, trans);
                    // Values are passed as parameters, while table and column names come from the
                    // shared name constants.
                    cmd.Parameters.AddWithValue("@c", row[FN_COMM_MG.strXzqdm]);
                    cmd.Parameters.AddWithValue("@n", row[FN_COMM_MG.strXzqmc]);
                    cmd.Parameters.AddWithValue("@y", row[XzqIndexTable.strYear]);
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            return true;
        }

        /// <summary>
        /// 各级行政区代码的累计长度
        /// </summary>
        private static List<int> GetLevelLengths()
        {
            RegionCodeLengthXml xml = new RegionCodeLengthXml();
            xml.Load();
            // Settings are loaded and applied before the level lengths are read.
            xml.Apply();
            List<int> lstLen = new List<int>();
            int nSum = 0;
            // Order matters: each entry is the sum of this level and all higher ones, giving one
            // cumulative length per level from province down to group.
            foreach (string strKey in new string[] { "ProvinceLength", "CityLength", "CountryLength", "CountrySideLength", "VillageLength", "GroupLength" })
            {
                nSum += Convert.ToInt32(xml[strKey]);
                lstLen.Add(nSum);
            }
            return lstLen;
        }
    }

    /// <summary>
    /// 编码
    /// </summary>
    public class Coding
    {
        public static string EncodeBase64(string str)
        {
            // Null is treated as an empty string, which encodes to an empty result; text is
            // encoded as UTF-8 before conversion.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str ?? ""));
        }
    }

    /// <summary>
    /// 本模块的库与连接
    /// </summary>
    public class ThisOper
    {
        /// <summary>
        /// 模板系统库(配置文件夹下 ini\SysTemplate.mdb)；不存在且 bAllowMissing 为假时为空串
        /// </summary>
        public static string GetTemplateSysDbPath(bool bAllowMissing)
        {
            string strPath = System.IO.Path.Combine(Bridador.BaseOper.BaseOperate.GetMainConfigPath(), "ini", "SysTemplate.mdb");
            // With bAllowMissing true, the path is returned even if the file does not exist.
            return bAllowMissing || System.IO.File.Exists(strPath) ? strPath : "";
        }

        /// <summary>
        /// 当前业务库设为工程文件夹下的 data.db：本次运行中（程序的设置文件不改，下次运行仍按其设置或文档）
        /// </summary>
        public static bool bridadorSetCurConnectionStr(string strPrjDir)
        {
            // An empty folder leaves the current business database unchanged.
            if (string.IsNullOrEmpty(strPrjDir))
            {
                return false;
            }
            // Only the in-memory setting changes; the folder is not checked to exist, and data.db
            // is not created here.
            Bridador.BaseGisOper.BaseGlobalOper.m_strCurBusinessDb = System.IO.Path.Combine(strPrjDir, "data.db");
            return true;
        }
    }
}
