/*
 * Lets the user view and edit a three-column table of region code, region name and zone number,
 * and saves it to one of two stores chosen by the global config's
 * RegionAndTapeNumber.Relationship. In Second mode the rows come from and go back to a table in an
 * Access database whose path is cut out of the text given through setPath. In First mode they come
 * from and go back to the XML RegionZoneCfg. FormRegionZone_Load fills m_rz_dt and binds it to the
 * grid; Add, Delete and Import edit that same table; Confirm writes it out and closes with
 * DialogResult.OK. setPath must be set before the form loads in Second mode.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Data;
using System.Data.OleDb;
using Bridador.BaseOper;
using System.Data;
namespace Bridador.Survey
{
    public class FormRegionZone : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// These three names are the column names of m_rz_dt, of the database table and of the
        /// Excel sheet's header row, and rows are read and written by these names, so every store
        /// must use the same text.
        /// </summary>
        public const string COL_REGIONCODE = "行政区代码";
        public const string COL_REGIONNAME = "行政区名";
        public const string COL_ZONE = "带号";
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnConcel;
        private DevExpress.XtraEditors.SimpleButton btnConfirm;
        private DevExpress.XtraEditors.SimpleButton btnDel;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraGrid.GridControl gridcRegionZone;
        private DevExpress.XtraGrid.Views.Grid.GridView gvRegionZone;
        private DevExpress.XtraEditors.SimpleButton btnImport;
        /// <summary>
        /// Config last read or built in First mode; Confirm replaces it with one rebuilt from the
        /// grid table.
        /// </summary>
        private RegionZoneCfg m_rz_cfg = null;
        /// <summary>
        /// Table the grid edits, built with three string columns in Load; it stays null if loading
        /// failed.
        /// </summary>
        private DataTable m_rz_dt = null;
        /// <summary>
        /// Text set through setPath and parsed by GetMDBFilePath; the empty default means no
        /// database path.
        /// </summary>
        private string strPath = "";
        private System.ComponentModel.IContainer components = null;
        public FormRegionZone()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Write-only; expected to hold segments split by ';' whose second segment has the form
        /// "name=path", such as the data source part of an OLE DB connection string.
        /// </summary>
        public string setPath
        {
            set
            {
                this.strPath = value;
            }
        }
        private void FormRegionZone_Load(object sender, EventArgs e)
        {
            // Relationship picks the store: Second reads the Access table, First reads the XML
            // config, and any other value only logs.
            KZMJGlobalCfg cfg = KZMJGlobalCfg.GetCfg();
                if (EnumRelationBalMode.Second == cfg.RegionAndTapeNumber.Relationship)
                {
                    string strfilePath = GetMDBFilePath();
                    if (strfilePath == null)
                    {
                        DebugTool.yDebugStrTime("获取.mdb数据库失败！");
                        return;
                    }
                    DataTable dt = GetFrmData(strfilePath);

                    if (dt == null)
                    {
                        DebugTool.yDebugStrTime("取出行政区与带号关系数据表失败！");
                        return;
                    }
                    this.m_rz_dt = dt;
                    gridcRegionZone.DataSource = m_rz_dt;

                    // Widths are set after binding because the grid creates its columns from the
                    // bound table; a table with fewer than three columns would make these indexers
                    // throw.
                    this.gvRegionZone.Columns[0].MaxWidth = 100;
                    this.gvRegionZone.Columns[1].MaxWidth = 100;
                    this.gvRegionZone.Columns[2].MaxWidth = 100;

                }
                else if (cfg.RegionAndTapeNumber.Relationship == EnumRelationBalMode.First)
                {
                    // Import is hidden in First mode, so Excel rows can only be added to the
                    // database-backed table.
                    this.btnImport.Visible = false;

                    // If this returns null, m_rz_dt stays null and Add, Delete
                    // and Import will throw on it.
                    RegionZoneCfg rz_cfg = RegionZoneCfg.LoadConfig();
                    this.m_rz_cfg = rz_cfg;
                    this.gvRegionZone.OptionsView.ShowGroupPanel = false;
                    if (m_rz_cfg == null)
                    {
                        DebugTool.yDebugStrTime("取出行政区与带号关系数据表失败！");
                        return;
                    }

                    // GetFrmRZDt returns an empty table with the three columns for an empty
                    // config, so the grid still has its columns below.
                    this.m_rz_dt = GetFrmRZDt(m_rz_cfg);
                    this.gridcRegionZone.DataSource = this.m_rz_dt;

                    this.gvRegionZone.Columns[0].MaxWidth = 100;
                    this.gvRegionZone.Columns[1].MaxWidth = 100;
                    this.gvRegionZone.Columns[2].MaxWidth = 100;
                }
                else
                {
                    DebugTool.yDebugStrTime("省级控制面积计算设置xml出错");
                }


        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // NewRow gives a row whose three cells are all DBNull; adding it at once makes the
            // grid show it, and MoveLast focuses it for the user to fill in.
            DataRow theDataRow = this.m_rz_dt.NewRow();
            this.m_rz_dt.Rows.Add(theDataRow);
            this.gvRegionZone.MoveLast();
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // A negative handle is not a data row (no row focused, or a group row), so there is
            // nothing to remove.
            if (this.gvRegionZone.FocusedRowHandle < 0)
            {
                return;
            }
            
            // The row handle is mapped to its data row, so sorting, filtering or grouping does
            // not change which row is removed.
            this.m_rz_dt.Rows.Remove(this.gvRegionZone.GetDataRow(this.gvRegionZone.FocusedRowHandle));
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // m_rz_dt is null when Load failed or met an unknown mode; nothing is saved and the
            // form stays open.
            if (m_rz_dt == null)
            {
                DebugTool.yDebugStrTime("取出行政区与带号关系数据表失败！");
                return;
            }
            
            KZMJGlobalCfg cfg = KZMJGlobalCfg.GetCfg();

            if (EnumRelationBalMode.Second == cfg.RegionAndTapeNumber.Relationship)
            {
                int theDataRowNum = this.m_rz_dt.Rows.Count;
                string code = "";
                string name = "";
                string tt = "";
                OleDbConnection conn = null;//创建OleDbConnection对象

                conn = new OleDbConnection();

                string strfilePath = GetMDBFilePath();
                // With no database path the handler returns before closing, so the dialog stays
                // open and the database is not touched.
                if (string.IsNullOrEmpty(strfilePath))
                {
                    return;
                }
                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + strfilePath;//设置访问数据库oledb 的连接字符串   
                conn.Open();//连接open

                if (!(conn.State == ConnectionState.Open))
                {
                    DebugTool.yDebugStrTime("数据库连接失败 ");
                }

                // Deleting every stored row first makes the database table match the grid exactly,
                // including rows taken out by Delete; DataRowCollection.Remove drops rows from
                // Rows, so the loop below sees only the remaining rows.
                string delSql = "delete  * from BRIDADOR_RegionZoneCfg";
                OleDbCommand cmd_del = new OleDbCommand(delSql, conn);
                cmd_del.ExecuteNonQuery();
                for (int i = 0; i < theDataRowNum; i++)
                {
                    OleDbCommand cmd_insert = conn.CreateCommand();//创建insert插入命令
                    // Each value goes through ToString, so the DBNull cells of a new row the user
                    // left empty are stored as empty strings.
                    code = this.m_rz_dt.Rows[i][COL_REGIONCODE].ToString();
                    name = this.m_rz_dt.Rows[i][COL_REGIONNAME].ToString();
                    tt = this.m_rz_dt.Rows[i][COL_ZONE].ToString();
                    //如果是字符的话要插入单引号，交给查询助手帮忙
                    cmd_insert.CommandText = "Insert into BRIDADOR_RegionZoneCfg(行政区代码,行政区名,带号) " +
                                              "Values(@行政区代码, @行政区名,@带号)";
                    // OLE DB binds parameters by position, not by name, so these three must be
                    // added in the same order as the placeholders in the VALUES list.
                    cmd_insert.Parameters.AddWithValue("@行政区代码", code);
                    cmd_insert.Parameters.AddWithValue("@行政区名", name);
                    cmd_insert.Parameters.AddWithValue("@带号", tt);

                    cmd_insert.ExecuteNonQuery();//执行SQL语句
                }
                conn.Close();//关闭连接
            }
            else if (cfg.RegionAndTapeNumber.Relationship == EnumRelationBalMode.First)
            {
                // First mode rebuilds the config from the grid table and writes it with SaveCfg;
                // GetCfgRZDt turns the zone text into a number.
                this.m_rz_cfg = GetCfgRZDt(this.m_rz_dt);

                this.m_rz_cfg.SaveCfg();
            }
            else
            {
                DebugTool.yDebugStrTime("省级控制面积计算设置xml出错");
                return;
            }
            // Only the two save paths reach this point, so a caller can take OK to mean the table
            // was saved.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            // Appends rows from an Excel workbook to m_rz_dt and keeps the rows already there.
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Title = "请选择行政区代码与带号映射关系表";
            Dialog.Filter = "工作薄(*.xls;*.xlsx)|*.xls|(*.xlsx)|*.xlsx";
            if (Dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string sPath = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=Excel 8.0",
             Dialog.FileName);
            OleDbConnection ExcelConn = new OleDbConnection(sPath);
            ExcelConn.Open();
            string strExcel = "";
            OleDbDataAdapter myCommand = null;
            System.Data.DataSet ds = null;
            // The sheet must be named Sheet1, and its first row is read as headers, so it must
            // contain the three column names; a missing name makes the row indexers below throw.
            strExcel = "select * from [Sheet1$]";
            // The adapter is given the connection string, not ExcelConn, so Fill opens and closes
            // a connection of its own.
            myCommand = new OleDbDataAdapter(strExcel, sPath);
            DataTable dt = new DataTable();
            ds = new System.Data.DataSet();

            try
            {
                myCommand.Fill(ds, "table1");
            }
            catch (Exception ee)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请关闭当前工作的Excel表！" + ee.ToString());
                DebugTool.yDebugStrTime("打开excel表失败");
                return;
            }
            DataTable theExceldt = ds.Tables[0];
            int theExceldtRows = theExceldt.Rows.Count;
            this.gridcRegionZone.DataSource = theExceldt;

            for (int i = 0; i < theExceldtRows; i++)
            {
                // Reading stops at the first row whose three cells are all empty, so anything
                // below a blank line is ignored; for example, rows 1 to 5 filled, row 6 blank and
                // row 7 filled imports 5 rows.
                if (theExceldt.Rows[i][FormRegionZone.COL_REGIONCODE].ToString() == ""
                    && theExceldt.Rows[i][FormRegionZone.COL_REGIONNAME].ToString() == ""
                    && theExceldt.Rows[i][FormRegionZone.COL_ZONE].ToString() == "")
                {
                    break;
                }
                string theRegionCode = theExceldt.Rows[i][FormRegionZone.COL_REGIONCODE].ToString();
                string theRegionName = theExceldt.Rows[i][FormRegionZone.COL_REGIONNAME].ToString();
                string theRegionZone = theExceldt.Rows[i][FormRegionZone.COL_ZONE].ToString();
                
                // Values are added by position, so their order must match the column order built
                // in Load: code, name, zone.
                this.m_rz_dt.Rows.Add(new object[] { theRegionCode, theRegionName, theRegionZone });
            }
            // Binding goes back to m_rz_dt so the grid shows the old and imported rows together;
            // rebinding rebuilds the columns, so the widths are set again.
            this.gridcRegionZone.DataSource = m_rz_dt;

            this.gvRegionZone.Columns[0].MaxWidth = 100;
            this.gvRegionZone.Columns[1].MaxWidth = 100;
            this.gvRegionZone.Columns[2].MaxWidth = 100;

            ExcelConn.Close();
        }
        private void btnConcel_Click(object sender, EventArgs e)
        {
            // Cancel closes without saving, and the edits in m_rz_dt are written nowhere.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Turns the XML config into a three-column table. Returns an empty table with the three
        /// columns when the config is null or has no items.
        /// </summary>
        private DataTable GetFrmRZDt(RegionZoneCfg rzcfg)
        {
            DataTable rzTable = new DataTable();
            rzTable.Columns.Add(FormRegionZone.COL_REGIONCODE);
            rzTable.Columns.Add(FormRegionZone.COL_REGIONNAME);
            rzTable.Columns.Add(FormRegionZone.COL_ZONE);

            // The null test on the left short-circuits, so Length is read only on a non-null
            // config.
            if ((rzcfg==null)||(rzcfg!= null && (rzcfg.m_arrItems).Length == 0))
            {
                DebugTool.yDebugStrTime("获取行政区带号关系配置文件列表失败！");
                return rzTable;
            }

            RegionZoneCfgItem[] arrCfgItems = (rzcfg.m_arrItems);


            // Rows keep the order of the config's items.
            foreach (RegionZoneCfgItem cgfitem in arrCfgItems)
            {
                DataRow cfgitemRow = rzTable.NewRow();
                cfgitemRow[FormRegionZone.COL_REGIONCODE] = cgfitem.m_Code;
                cfgitemRow[FormRegionZone.COL_REGIONNAME] = cgfitem.m_Name;
                cfgitemRow[FormRegionZone.COL_ZONE] = cgfitem.m_Zone;
                rzTable.Rows.Add(cfgitemRow);
            }           
            return rzTable;
        }
        /// <summary>
        /// Builds a new RegionZoneCfg with one item per table row, in row order, copying code and
        /// name as text and converting the zone text with Convert.ToInt16, so "39" becomes 39.
        /// </summary>
        private RegionZoneCfg GetCfgRZDt(DataTable dt)
        {
            RegionZoneCfg resCfg = new RegionZoneCfg();
            resCfg.m_arrItems = new RegionZoneCfgItem[dt.Rows.Count];
            Object tmp = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                resCfg.m_arrItems[i] = new RegionZoneCfgItem();

                tmp = dt.Rows[i][FormRegionZone.COL_REGIONCODE];
                resCfg.m_arrItems[i].m_Code = (tmp == null) ? "" : tmp.ToString();
                tmp = dt.Rows[i][FormRegionZone.COL_REGIONNAME];
                resCfg.m_arrItems[i].m_Name = (tmp == null) ? "" : tmp.ToString();
                tmp = dt.Rows[i][FormRegionZone.COL_ZONE];
                // An empty cell holds DBNull, which Convert.ToInt16 rejects, as it rejects text
                // that is not a whole number from -32768 to 32767; the catch logs it and goes on,
                // and the item stays in the array with code and name set and its zone as the new
                // item left it.
                try
                {
                    resCfg.m_arrItems[i].m_Zone = (tmp == null) ? 0 : Convert.ToInt16(tmp);
                }
                catch (Exception e)
                {
                    //如果那天记录出现问题就跳过
                    DebugTool.yDebugStr(e.Message);
                    continue;
                }
                
            }
            return resCfg;
        }
        
        /// <summary>
        /// 获取应该存储数据的mdb文件
        /// </summary>
        private string GetMDBFilePath()
        {
            // Returns null for an empty path or when either split yields fewer than two parts;
            // Load logs the null as a failure and Confirm returns without saving.
            if (this.strPath == "")
            {
                return null;
            }
            // For "Provider=P;Data Source=D:\z.mdb" the first split gives "Provider=P" and "Data
            // Source=D:\z.mdb", and the second split yields "D:\z.mdb"; later segments, and any
            // text after a second '=', are dropped.
            string[] strSps = strPath.Split(';');
            if (strSps.Length < 2)
            {
                return null;
            }
            string[] pathSps = strSps[1].Split('=');
            if (pathSps.Length < 2)
            {
                return null;
            }
            return pathSps[1];
        }
        /// <summary>
        ///  获取在mdb中数据库的数据集
        /// </summary>
        private DataTable GetFrmData(string strFilePath)
        {
            if (strFilePath == null)
            {
                DebugTool.yDebugStrTime("无法获取到.mdb路径 ");
                return null;
            }
            try
            {
                OleDbConnection conn = null;//创建OleDbConnection对象

                conn = new OleDbConnection();

                conn.ConnectionString = "Provider=Microsoft.jet.oledb.4.0;Data Source=" + strFilePath;//设置访问数据库oledb 的连接字符串   
                conn.Open();//连接open

                if (!(conn.State == ConnectionState.Open))
                {
                    DebugTool.yDebugStrTime("数据库连接失败 ");
                    return null;
                }

                // The restriction array is catalog, schema, table name and table type, so the
                // result has a row only when a user table with exactly this name exists.
                var dtSource = conn.GetSchema("Tables", new[] { null, null, "BRIDADOR_RegionZoneCfg", "TABLE" });
                var exists = dtSource.Rows.Count > 0;


                //以下三行用来写新建表语句，用来如果没有表的话，新建一个新表
                if(!exists)
                {
                     // A missing table is created with three text columns, so the first load of a
                     // new database shows an empty grid instead of failing.
                     string CreateTableCmd ="CREATE TABLE BRIDADOR_RegionZoneCfg(行政区代码 string,行政区名 string,带号 string)";//创建Table语句
                     OleDbCommand cmd = new OleDbCommand(CreateTableCmd, conn);//创建命令
                     cmd.ExecuteNonQuery();
                }

                string Sql = "select * from BRIDADOR_RegionZoneCfg";//查询数据库的语句
                OleDbCommand mycmd = new OleDbCommand(Sql, conn);//创建查询命令
                OleDbDataReader myreader = mycmd.ExecuteReader();//创建DataReader读出查询内容
                string code = "";
                string name = "";
                string tt = "";

                //创建一个数据集 
                DataTable dt= new DataTable();
                dt.Columns.Add(FormRegionZone.COL_REGIONCODE);
                dt.Columns.Add(FormRegionZone.COL_REGIONNAME);
                dt.Columns.Add(FormRegionZone.COL_ZONE);

                while (myreader.Read())//循环读数据
                {
                    code = myreader[COL_REGIONCODE].ToString();
                    name = myreader[COL_REGIONNAME].ToString();
                    tt = myreader[COL_ZONE].ToString();
                    dt.Rows.Add(new object[] { code,name,tt });
                }
                conn.Close();//关闭连接
                return dt;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("读取数据库失败:" + ex.Message);
                return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides the layout, this wires each button's Click handler and the form's Load handler,
        /// so FormRegionZone_Load runs when the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnConcel = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirm = new DevExpress.XtraEditors.SimpleButton();
            this.btnDel = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.gridcRegionZone = new DevExpress.XtraGrid.GridControl();
            this.gvRegionZone = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnImport = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridcRegionZone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRegionZone)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnImport);
            this.panelControl1.Controls.Add(this.btnConcel);
            this.panelControl1.Controls.Add(this.btnConfirm);
            this.panelControl1.Controls.Add(this.btnDel);
            this.panelControl1.Controls.Add(this.btnAdd);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 431);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(445, 49);
            this.panelControl1.TabIndex = 2;
            // 
            // btnConcel
            // 
            this.btnConcel.Location = new System.Drawing.Point(285, 17);
            this.btnConcel.Name = "btnConcel";
            this.btnConcel.Size = new System.Drawing.Size(87, 27);
            this.btnConcel.TabIndex = 3;
            this.btnConcel.Text = "取消";
            this.btnConcel.Click += new System.EventHandler(this.btnConcel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(192, 17);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(87, 27);
            this.btnConfirm.TabIndex = 2;
            this.btnConfirm.Text = "确认";
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(99, 16);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(87, 27);
            this.btnDel.TabIndex = 1;
            this.btnDel.Text = "删除";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(6, 16);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(87, 27);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // gridcRegionZone
            // 
            this.gridcRegionZone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridcRegionZone.Location = new System.Drawing.Point(0, 0);
            this.gridcRegionZone.MainView = this.gvRegionZone;
            this.gridcRegionZone.Name = "gridcRegionZone";
            this.gridcRegionZone.Size = new System.Drawing.Size(445, 431);
            this.gridcRegionZone.TabIndex = 3;
            this.gridcRegionZone.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvRegionZone});
            // 
            // gvRegionZone
            // 
            this.gvRegionZone.GridControl = this.gridcRegionZone;
            this.gvRegionZone.Name = "gvRegionZone";
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(394, 17);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(46, 26);
            this.btnImport.TabIndex = 4;
            this.btnImport.Text = "导入";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // FormRegionZone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 480);
            this.Controls.Add(this.gridcRegionZone);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FormRegionZone";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "行政区与带号的映射关系";
            this.Load += new System.EventHandler(this.FormRegionZone_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridcRegionZone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRegionZone)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
