/*
 * Builds a land-class symbol annotation layer from the land parcel polygon class of the current
 * map. On load, land-class codes are read from the data dictionary table into m_dic. The legend
 * template named by the configuration is loaded into m_legendLyr, with one theme entry per code,
 * and both feed a grid in which every code starts ticked. The generate button collects the ticked
 * codes, prepares the DLTBFHZJ annotation class through CreateFhzjCls, and runs go_CreateDlbmFhzj
 * on a worker thread handed to a progress dialog, which writes one annotation at the label point
 * of each matching polygon. Symbol edits are written back to the legend template and its grid
 * image, and closing the form releases the dictionary and the template database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using MapGIS.GeoObjects;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System.IO;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using Bridador.DcMainUI;
using System.Runtime.Remoting;
using Bridador.BaseDC;
using MapGIS.Desktop.UI.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Bridador.Survey
{
    public partial class FrmCreateDltbFhzj : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set by InitializeDlbm; btnUpdate refuses to run while it is null.
        /// </summary>
        Map m_CurMap = null;
        /// <summary>
        /// Source polygon class, looked up by layer name on each click of the generate button and
        /// then read by the worker thread.
        /// </summary>
        SFeatureCls m_sfclsDltb = null;
        /// <summary>
        /// Target annotation class; found in the map, opened or created by CreateFhzjCls, then
        /// filled by go_CreateDlbmFhzj.
        /// </summary>
        SFeatureCls m_sfclsDltbfhzj = null;
        /// <summary>
        /// Maps each code to its name for the land classes kept by the filter in InitializeDlbm;
        /// its keys become the grid rows, in enumeration order.
        /// </summary>
        private Dictionary<string, string> m_dic = null;
        /// <summary>
        /// Theme entry per code; stays null when no legend template is found, which leaves grid
        /// images empty and makes btnEdit return at once.
        /// </summary>
        private Dictionary<string, UniqueThemeInfo> m_dic_DLBM_Info = null;
        /// <summary>
        /// Index of the first theme entry for each code, used by btnEdit to replace the matching
        /// legend item.
        /// </summary>
        private Dictionary<string, int> m_dic_DLBM_LegIdx = null;
        BridadorLegendLayer m_legendLyr = null;
        /// <summary>
        /// Grid backing table; its column order is the order InitializeGrid uses when it addresses
        /// grid columns by index.
        /// </summary>
        DataTable m_dtDlbm = new DataTable();
        private Guid m_sysLibGUID;
        /// <summary>
        /// System template database opened by InitializeData; btnUpdate only checks that it is
        /// present, and Realse closes it.
        /// </summary>
        DataBase m_dataBaseSub = null;
        /// <summary>
        /// Set when the annotation class is cleared or newly created, telling btnUpdate to add a
        /// map layer for it after generation.
        /// </summary>
        bool m_IsAdd2Map = false;
        public FrmCreateDltbFhzj()
        {
            InitializeComponent();            
        }

        private void FrmCreateDltbFhzj_Load(object sender, EventArgs e)
        {
            gridViewDlbm.OptionsView.ShowGroupPanel = false;
            // If the map or connection can't be read, the grid is left empty and no template
            // database is opened, so the generate button stops at its own null checks.
            if (!InitializeDlbm())
            {
                return;
            }
            InitializeGrid();
            InitializeData();
        }

        /// <summary>
        /// 初始化地类编码
        /// </summary>
        private bool InitializeDlbm()
        {
            MapGIS.PluginEngine.IApplication curApp = BaseGlobalOper.bridadorGetCurApplication();
            m_CurMap = BaseGlobalOper.bridadorGetCurMap(curApp);
            if (m_CurMap == null)
            {
                return false;
            }
            string strConnect = BaseGlobalOper.bridadorGetCurConnectionStr(curApp);
            if (string.IsNullOrEmpty(strConnect))
            {
                return false;
            }
            // Selects code and name from the dictionary table for the rows whose code type is the
            // land-class type.
            string strSql = string.Format("select {0},{1} from {2} where {3} = '{4}'", "代码", "代码名称", "BRIDADOR_DATADICTIONARY", "代码类型", "地类代码");

            CBaseDataDic dic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConnect);
            DataRow[] rows = dic.GetDataRow(strSql);
            // Only the returned rows are used after this, so the dictionary connection is closed
            // right away.
            dic.Close();
            if (rows == null)
            {
                return false;
            }
            int count = rows.Length;
            m_dic = new Dictionary<string, string>();
            for (int i = 0; i < count; i++)
            {
                string strKey = rows[i]["代码"].ToString();
                string strValue = rows[i]["代码名称"].ToString();
                // Keeps codes of four or more characters, plus exactly 05 and 09; other short
                // codes are dropped. For example 0101 and 05 are kept, 01 is not. For a repeated
                // code the first name seen wins.
                if (!(strKey.Length < 4 && strKey != "05") || strKey == "09")
                {
                    if (!m_dic.ContainsKey(strKey))
                    {
                        m_dic.Add(strKey, strValue);
                    }
                }
            }
            string strLayName = "";
            string strLegendxml = "";
            //根据图层简称获取图层名及图例模板路径
            if (!LegendCfg.GetInfoFromXml("地类图斑符号注记", ref strLayName, ref strLegendxml, "第三次土地调查", ""))
            {
                // A missing configuration entry or template file still returns true: the grid is
                // built with names only and symbol editing stays off.
                return true;
            }
            DebugTool.yDebugStr("图层简称:地类图斑符号注记");
            DebugTool.yDebugStr("图例模板路径:" + strLegendxml);

            if (!File.Exists(strLegendxml))
            {
                return true;
            }
            // The legend template supplies the symbol library GUID used to draw images, and the
            // unique-value theme keyed by land-class code.
            m_legendLyr = new BridadorLegendLayer(strLegendxml);
            m_sysLibGUID = m_legendLyr.SysLib.Guid;
            UniqueTheme theme = m_legendLyr.Theme as UniqueTheme;
            m_dic_DLBM_Info = new Dictionary<string, UniqueThemeInfo>();
            m_dic_DLBM_LegIdx = new Dictionary<string, int>();
            // Null entries are skipped but still advance i, so the stored index stays the theme
            // position; for a repeated value only the first entry and its index are kept.
            for (int i = 0; i < theme.Count; i++)
            {
                UniqueThemeInfo info = theme.GetItem(i);
                if (info == null)
                {
                    continue;
                }
                if (!m_dic_DLBM_Info.ContainsKey(info.Value))
                {
                    m_dic_DLBM_Info.Add(info.Value, info);
                }
                if (!m_dic_DLBM_LegIdx.ContainsKey(info.Value))
                {
                    m_dic_DLBM_LegIdx.Add(info.Value, i);
                }
            }

            return true;
        }

        private bool InitializeGrid()
        {
            // This column order fixes the grid column indexes 0 to 3 used below and the cell names
            // read by the button handlers.
            m_dtDlbm.Columns.Add("选择", typeof(bool));
            m_dtDlbm.Columns.Add("地类编码", typeof(string));
            m_dtDlbm.Columns.Add("地类名称", typeof(string));
            m_dtDlbm.Columns.Add("图例", typeof(Image));

            // Binding the table creates the grid columns, which must exist before Columns[index]
            // is used.
            gridCtrlDlbm.DataSource = m_dtDlbm;
            // A row height of 32 leaves room for the 30 by 30 legend images.
            gridViewDlbm.RowHeight = 32;

            RepositoryItemCheckEdit richeck = new RepositoryItemCheckEdit();
            gridViewDlbm.Columns[0].OptionsColumn.AllowMove = false;
            gridViewDlbm.Columns[0].ColumnEdit = richeck;
            gridViewDlbm.Columns[0].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[1].OptionsColumn.AllowMove = false;
            gridViewDlbm.Columns[1].OptionsColumn.AllowEdit = false;
            gridViewDlbm.Columns[1].OptionsColumn.ReadOnly = true;
            gridViewDlbm.Columns[1].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[1].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[2].OptionsColumn.AllowMove = false;
            gridViewDlbm.Columns[2].OptionsColumn.AllowEdit = false;
            gridViewDlbm.Columns[2].OptionsColumn.ReadOnly = true;
            gridViewDlbm.Columns[2].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[2].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[3].OptionsColumn.AllowMove = false;
            gridViewDlbm.Columns[3].OptionsColumn.AllowEdit = false;
            gridViewDlbm.Columns[3].OptionsColumn.ReadOnly = true;
            gridViewDlbm.Columns[3].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewDlbm.Columns[3].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            RepositoryItemPictureEdit ripic = new RepositoryItemPictureEdit();
            gridViewDlbm.Columns[3].ColumnEdit = ripic;
            // btnEdit indexes m_dtDlbm by the focused row handle, which relies on the view not
            // reordering rows; sorting is switched off here for that.
            gridViewDlbm.OptionsCustomization.AllowSort = false;
            gridViewDlbm.OptionsMenu.EnableColumnMenu = false;

            int count = m_dic.Count;

            // Every code starts ticked; a code with no theme entry still gets a row, with an empty
            // image cell.
            foreach (string strKey in m_dic.Keys)
            {
                DataRow row = m_dtDlbm.NewRow();
                row["选择"] = true;
                row["地类编码"] = strKey;
                row["地类名称"] = m_dic[strKey];
                GeomInfo geomInfo = null;
                UniqueThemeInfo info = null;
                if (m_dic_DLBM_Info != null)
                {
                    m_dic_DLBM_Info.TryGetValue(strKey, out info);
                }
                if (info != null)
                {
                    geomInfo = info.GeoInfo;
                    // Draws the code's symbol with the template's system library at 30 by 30
                    // pixels.
                    Image img = LegendConvertor.GetImageByDrawSymbol(geomInfo, new Size(30, 30), 9, m_sysLibGUID);
                    row["图例"] = img;
                }
                m_dtDlbm.Rows.Add(row);
            }
            return true;
        }

        private bool InitializeData()
        {
            // The template database is opened once and reused on later calls.
            if (m_dataBaseSub == null)
            {
                // The system hdf file is opened through the local MapGIS server; a failed
                // connection leaves m_dataBaseSub null.
                string strHdfFileName = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
                MapGIS.GeoDataBase.Server server = new MapGIS.GeoDataBase.Server();
                if (!server.Connect("MapGisLocal", "", ""))
                {
                    return false;
                }
                m_dataBaseSub = server.OpenGDB(strHdfFileName);
            }
            if (m_dataBaseSub == null)
            {
                DebugTool.yDebugStrTime("获取模板hdf失败！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Checks run in order: map, template database, source polygon class, then target
            // class. Each failure stops with a message, except CreateFhzjCls, which shows its own
            // message or none when the user declines.
            if (m_CurMap == null)
            {
                XtraMessageBox.Show("获取Map失败！");
                return;
            }
            if (m_dataBaseSub == null)
            {
                XtraMessageBox.Show("获取模板hdf失败！");
                return;
            }
            // Looked up by layer name on every click, so it reflects the map as it is at that
            // moment.
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(m_CurMap, "地类图斑", true);
            if (m_sfclsDltb == null)
            {
                XtraMessageBox.Show("获取地类图斑失败！");
                return;
            }
            if (!CreateFhzjCls())
            {
                return;
            }
            List<string> lstDamainName = new List<string>();
            object value = null;
            string selected = "false";
            bool boolSelected = false;
            string strDlbm = "";
            int count = m_dtDlbm.Rows.Count;
            // A tick is read by turning the cell into text and parsing it, so a DBNull cell counts
            // as unticked; rows with an empty code are skipped.
            for (int i = 0; i < count; i++)
            {
                selected = "false";
                boolSelected = false;
                strDlbm = "";
                DataRow row = m_dtDlbm.Rows[i];
                value = row["选择"];
                if (value != null)
                {
                    selected = value.ToString();
                }
                bool.TryParse(selected, out boolSelected);
                value = row["地类编码"];
                if (value != null)
                {
                    strDlbm = value.ToString();
                }
                if (boolSelected && !string.IsNullOrEmpty(strDlbm))
                {
                    lstDamainName.Add(strDlbm);
                }
            }
            if (lstDamainName.Count < 1)
            {
                XtraMessageBox.Show("请选择需要生成符号注记的地类！");
                return;
            }

            // The worker receives the ticked code list as its argument. ShowDialog blocks this
            // form until the progress dialog closes, and the completion message is shown however
            // many annotations were written.
            Thread thd = new Thread(new ParameterizedThreadStart(go_CreateDlbmFhzj));
            var progress = new Bridador.BaseOper.FormProgress("生成地类图斑符号注记", thd, lstDamainName);
            // The progress text is passed through a process environment variable named
            // ThreadStatus.
            Environment.SetEnvironmentVariable("ThreadStatus", "地类图斑符号注记生成中，请稍后...");
            progress.ShowDialog();
            XtraMessageBox.Show("生成完成");

            // A layer is added only when the class was cleared or created, and never when a layer
            // with that name is already in the map. It goes into the land-use group when that
            // exists, otherwise to the map root.
            if (m_IsAdd2Map)
            {
                MapLayer tmpMapLyr = BaseMapOper.bridadorMapGetLayer(m_CurMap, "地类图斑符号注记", true);
                if (tmpMapLyr != null)
                {
                    return;
                }
                // The new annotation layer points at the class URL and connects its data before it
                // is appended.
                tmpMapLyr = new VectorLayer(VectorLayerType.ANNOLayer);
                tmpMapLyr.Name = "地类图斑符号注记";
                tmpMapLyr.URL = m_sfclsDltbfhzj.URL;
                tmpMapLyr.ConnectData();
                GroupLayer gp = BaseMapOper.bridadorMapGetGroupLayer(m_CurMap, "土地利用");
                if (gp != null)
                {
                    gp.Append(tmpMapLyr);
                }
                else
                {
                    m_CurMap.Append(tmpMapLyr);
                }
            }
        }

        /// <summary>
        /// Prepares an empty or new annotation class; false aborts generation. If the class is in
        /// the map, it is kept as is when empty and cleared after a Yes when not. If DLTBFHZJ only
        /// exists in the source database, it is cleared after a Yes. Otherwise it is created there.
        /// </summary>
        private bool CreateFhzjCls()
        {
            if (m_CurMap == null || m_sfclsDltb == null)
            {
                return false;
            }
            m_sfclsDltbfhzj = BaseMapOper.bridadorMapGetsfcls(m_CurMap, "地类图斑符号注记", true);
            if (m_sfclsDltbfhzj != null)
            {
                if (m_sfclsDltbfhzj.Count < 1)
                {
                    //现有图层为空，做后续数据覆盖
                }
                else if (XtraMessageBox.Show("地类图斑符号注记已经存在,是否重新生成？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    m_sfclsDltbfhzj.Clear();
                    m_IsAdd2Map = true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Bound to the same database as the polygon class, so DLTBFHZJ is opened or
                // created beside its source.
                m_sfclsDltbfhzj = new SFeatureCls(m_sfclsDltb.GDataBase);
                // Opening by name finds a class that exists in the database but was not found in
                // the map; the user is asked before clearing it, whatever its count.
                if (m_sfclsDltbfhzj.Open("DLTBFHZJ", -1))
                {
                    if (XtraMessageBox.Show("地类图斑符号注记已经存在,是否重新生成？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        m_sfclsDltbfhzj.Clear();
                        m_IsAdd2Map = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Two text fields of length 60 hold the code and the annotation text, and two
                    // double fields hold the anchor coordinates. They are followed by the state id
                    // fields that the worker fills.
                    Fields fs = new Fields();
                    Field fld = new Field();
                    fld.FieldName = "要素代码";
                    fld.FieldType = MapGIS.GeoObjects.Att.FieldType.dbChar;
                    fld.MskLength = 60;
                    fld.FieldLength = 60;
                    fld.Editable = 1;
                    fs.AppendField(fld);
                    Field fldZjnr = new Field();
                    fldZjnr.FieldName = "注记内容";
                    fldZjnr.FieldType = MapGIS.GeoObjects.Att.FieldType.dbChar;
                    fldZjnr.MskLength = 60;
                    fldZjnr.FieldLength = 60;
                    fldZjnr.Editable = 1;
                    fs.AppendField(fldZjnr);
                    Field fldX = new Field();
                    fldX.FieldName = "左下角X坐标";
                    fldX.FieldType = MapGIS.GeoObjects.Att.FieldType.dbDouble;
                    fldX.MskLength = 15;
                    fldX.FieldLength = 8;
                    fldX.PointLength = 6;
                    fldX.Editable = 2;
                    fs.AppendField(fldX);
                    Field fldY = new Field();
                    fldY.FieldName = "左下角Y坐标";
                    fldY.FieldType = MapGIS.GeoObjects.Att.FieldType.dbDouble;
                    fldY.MskLength = 15;
                    fldY.FieldLength = 8;
                    fldY.PointLength = 6;
                    fldY.Editable = 2;
                    fs.AppendField(fldY);
                    fs.AppendField(BaseFldOper.FromStateID);
                    fs.AppendField(BaseFldOper.ToStateID);
                    // Created as an annotation class with the polygons' spatial reference; a
                    // result of zero or less is a failure. The field objects are disposed on both
                    // paths once Create has returned.
                    if (m_sfclsDltbfhzj.Create("DLTBFHZJ", GeomType.geoAnno, 0, m_sfclsDltb.SrID, fs) <= 0)
                    {
                        XtraMessageBox.Show("创建 DLTBFHZJ 失败");
                        fs.Dispose();
                        fld.Dispose();
                        fldZjnr.Dispose();
                        fldX.Dispose();
                        fldY.Dispose();
                        return false;
                    }
                    fs.Dispose();
                    fld.Dispose();
                    fldZjnr.Dispose();
                    fldX.Dispose();
                    fldY.Dispose();
                    m_IsAdd2Map = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on the worker thread. It reads every feature of the polygon class and keeps those
        /// whose land-class code is ticked and whose geometry is a polygon. For each, it appends
        /// one annotation at the polygon's label point, with the code as its text. Any failed
        /// precondition returns silently, and the form still reports completion.
        /// </summary>
        private void go_CreateDlbmFhzj(object arg)
        {
            List<string> lstDamainName = arg as List<string>;
            if (lstDamainName == null || m_sfclsDltb == null || m_sfclsDltbfhzj == null)
            {
                return;
            }
            // Without a 地类编码 field in the source class, nothing is written.
            int iIndex = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "地类编码", false);
            if (iIndex < 0)
            {
                return;
            }
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.cssLocate_Read
                              | SetCursorType.clsPTInGeom_Custom
                              | SetCursorType.clsPTInFields_Custom;

            RecordSet rs = m_sfclsDltb.Select(query);
            // An empty selection disposes only the query and leaves the target class as
            // CreateFhzjCls prepared it, possibly already cleared.
            if (rs == null || rs.Count <= 0)
            {
                query.Dispose();
                return;
            }
            long nID = 0;
            MapGIS.GeoObjects.Att.Record att = null;
            object obj = null;
            string strValue = "";
            // These objects are created once and reused for every record; exAtt takes the target
            // class fields so the field names set below resolve.
            PntInfo pntInfo = new PntInfo();
            IGeometry igem = null;
            GeoPolygon polygon = null;
            Dot dot = null;
            Dot3D dot3 = new Dot3D();
            Record exAtt = new Record();
            exAtt.Fields = m_sfclsDltbfhzj.Fields;
            // All appends go into one bulk batch, closed by EndBatch after the loop.
            m_sfclsDltbfhzj.BeginBatch(BatchType.BulkAdd);
            // The loop ends when a move fails or the cursor reaches either end.
            for (bool ok = rs.MoveFirst(); ok && !rs.IsBOF && !rs.IsEOF; ok = rs.MoveNext())
            {
                nID = rs.CurrentID;
                // Records with a non-positive ID are skipped.
                if (nID <= 0)
                {
                    continue;
                }
                att = rs.Att;
                obj = att.get_FldVal(iIndex);
                if (obj == null)
                {
                    continue;
                }
                strValue = obj.ToString();
                if (string.IsNullOrEmpty(strValue))
                {
                    continue;
                }
                // List.Contains is a linear search over the ticked codes, done once per record.
                if (lstDamainName.Contains(strValue) == false)
                {
                    continue;
                }
                igem = rs.Geometry;

                if (igem is GeoPolygon)
                {
                    polygon = igem as GeoPolygon;
                    // The polygon's label point becomes the annotation anchor; non-polygon
                    // geometries get no annotation.
                    dot = polygon.CaculateLabel();
                }
                else
                {
                    continue;
                }

                // Only X and Y are copied into the shared Dot3D; its Z is never set here.
                dot3.X = dot.X;
                dot3.Y = dot.Y;
                GeoPoints geo = new GeoPoints();
                geo.Append(dot3);
                // Each value set here is overwritten on every record, so nothing carries over from
                // the previous one. Example: a polygon coded 0101 with label point (500.5, 300.2)
                // gets annotation text 0101 at that point, with both coordinate fields set to it.
                exAtt.SetFldFromStr("要素代码", strValue);
                exAtt.SetFldFromStr("注记内容", strValue);
                exAtt.SetValue("左下角X坐标", dot.X);
                exAtt.SetValue("左下角Y坐标", dot.Y);
                // The state ids 0 and 100000000 are written as fixed values on every annotation.
                exAtt.set_FldVal("FROM_STATEID", 0);
                exAtt.set_FldVal("TO_STATEID", 100000000);
                m_sfclsDltbfhzj.Append(geo, exAtt, pntInfo);
                geo.Dispose();
            }
            // The batch is closed and the cursor objects released before ModifyClsInfo is called
            // with the layer short name and the survey name.
            m_sfclsDltbfhzj.EndBatch();
            query.Dispose();
            rs.Dispose();
            dot3.Dispose();
            exAtt.Dispose();
            DcPublicInvoker.ModifyClsInfo(m_sfclsDltbfhzj, "地类图斑符号注记", "第三次土地调查", false);
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Ticks every row; the grid follows through its binding to m_dtDlbm.
        /// </summary>
        private void btnAll_Click(object sender, EventArgs e)
        {
            if (m_dtDlbm == null)
            {
                return;
            }
            int count = m_dtDlbm.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                m_dtDlbm.Rows[i]["选择"] = true;
            }
        }

        /// <summary>
        /// Inverts each tick. The cast expects a bool in every cell, which InitializeGrid provides
        /// by ticking each row as it adds it.
        /// </summary>
        private void btnOther_Click(object sender, EventArgs e)
        {
            if (m_dtDlbm == null)
            {
                return;
            }
            int count = m_dtDlbm.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                if ((bool)m_dtDlbm.Rows[i]["选择"])
                {
                    m_dtDlbm.Rows[i]["选择"] = false;
                }
                else
                {
                    m_dtDlbm.Rows[i]["选择"] = true;
                }
            }
        }

        /// <summary>
        /// Unticks every row.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (m_dtDlbm == null)
            {
                return;
            }
            int count = m_dtDlbm.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                m_dtDlbm.Rows[i]["选择"] = false;
            }
        }

        /// <summary>
        /// Runs when the form closes: the code dictionary is emptied and dropped, and the template
        /// database is closed and disposed.
        /// </summary>
        private void Realse()
        {
            if (m_dic != null)
            {
                m_dic.Clear();
                m_dic = null;
            }
            if (m_dataBaseSub != null)
            {
                m_dataBaseSub.Close();
                m_dataBaseSub.Dispose();
            }
        }

        private void FrmCreateDltbFhzj_FormClosed(object sender, FormClosedEventArgs e)
        {
            Realse();
        }

        /// <summary>
        /// Edits the symbol of the focused code and writes it back to the legend template. It does
        /// nothing when there is no loaded theme, no valid focused row, or no theme entry for the
        /// code.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (m_dic_DLBM_Info == null || gridViewDlbm.FocusedRowHandle < 0 || gridViewDlbm.FocusedRowHandle >= m_dtDlbm.Rows.Count)
            {
                return;
            }
            // The focused row handle is used directly as an index into the table.
            DataRow row = m_dtDlbm.Rows[gridViewDlbm.FocusedRowHandle];
            if (row == null)
            {
                return;
            }
            string strDamainCode = row["地类编码"].ToString();
            GeomInfo tmpInfo = null;
            UniqueThemeInfo info = null;
            m_dic_DLBM_Info.TryGetValue(strDamainCode, out info);
            if (info == null)
            {
                return;
            }
            tmpInfo = info.GeoInfo;
            // The dialog receives the theme entry's info as point info; after OK, that same object
            // is stored back in the entry and redrawn.
            EditGraphParam frm = new EditGraphParam(m_legendLyr.SysLib.Guid, tmpInfo as PntInfo);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                int iLegIdx = 0;
                // Every code in m_dic_DLBM_Info was added to this map in the same loop, so the
                // lookup finds the index of the code's first theme entry.
                m_dic_DLBM_LegIdx.TryGetValue(strDamainCode, out iLegIdx);
                info.GeoInfo = tmpInfo;
                BridadorLegendItem item = new BridadorLegendItem(m_legendLyr, info, strDamainCode);
                // The template file is saved only when the item is set successfully, and only then
                // is the grid image redrawn from the edited info.
                bool bSetLeg = m_legendLyr.SetLegendItem(iLegIdx, item);
                if (bSetLeg)
                {
                    m_legendLyr.Save();
                    Image img = LegendConvertor.GetImageByDrawSymbol(tmpInfo, new Size(30, 30), 9, m_sysLibGUID);
                    row["图例"] = img;
                }
                else
                {
                    XtraMessageBox.Show("修改失败");
                }
            }
        }
    }
}
