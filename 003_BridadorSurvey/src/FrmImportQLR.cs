/*
 * Imports rows from a chosen Excel sheet into the 权利人扩展表 object class, and builds that class from
 * a template first when the current map lacks it. The user picks a file through
 * btnEditSelFile_ButtonClick. simpleButtonOK_Click then reads it, checks the 宗地代码 column and the
 * 宗地 layer, optionally strips spaces and clears old records, and appends one record per row. For
 * each row, the 宗地标识码 is looked up in the 宗地 layer by 宗地代码. The import reports its outcome through
 * FlowOper: Fail on every early return, Success at the end.
 */
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    public partial class FrmImportQLR : HelpBaseForm
    {
        public FrmImportQLR()
        {
            InitializeComponent();

            // Pinning both size limits to the designed size keeps the dialog from being resized.
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        private void simpleButtonOK_Click(object sender, EventArgs e)
        {
            // Reads the file named in btnEditSelFile into a table, and the "1=1" filter passes
            // every row. A null or empty result ends the import with a warning and a Fail status.
            DataTable dt = ExcelBaseOper.FileToDataTable(btnEditSelFile.Text, "", true, "1=1");
            if (dt == null || dt.Rows.Count == 0)
            {
                XtraMessageBox.Show("Excel文件中没有可导入的数据", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
                return;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // Every cell is rewritten as text. string.Format turns DBNull into an empty
                // string, and Replace removes all spaces, inside a value too, so " 12 34 " becomes
                // "1234".
                if (checkEdit_removeBlank.Checked)
                {
                    //去除导入的excel文档列的值两端的空格
                    int rowCount = dt.Rows.Count;
                    int colCount = dt.Columns.Count;
                    for (int i = 0; i < rowCount; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            string value = string.Format("{0}", dt.Rows[i][j]);
                            dt.Rows[i][j] = value.Replace(" ", "");
                        }
                    }
                }

                // 宗地代码 is the one column the import insists on, since the per-row parcel lookup
                // below keys on it.
                if (!dt.Columns.Contains("宗地代码"))
                {
                    XtraMessageBox.Show("Excel文件中缺少宗地代码字段", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                    return;
                }

                // The 宗地 layer must be open in the current map. It supplies both the database
                // where a missing extension table is created and the 标识码 looked up for each row.
                SFeatureCls sfclsZD = BaseGlobalOper.bridadorMapCurGetSfcls("宗地");
                if (sfclsZD == null)
                {
                    XtraMessageBox.Show("没有打开宗地图层", "提示",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                    return;
                }

                // When no 权利人扩展表 is open, the block below creates one in the 宗地 layer's database
                // from the ZD_QLR class of the system template HDF. It then adds a layer for the
                // new class to the map.
                ObjectCls objclsQLR = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
                if (objclsQLR == null)
                {
                    //权利人不存在，需要创建
                    string strDbPath = GDBURLHelp.GetDataBase(sfclsZD.URL);
                    if (string.IsNullOrEmpty(strDbPath))
                    {
                        FlowOper.SetCurFlowStatus(FlowOper.Fail);
                        return;
                    }

                    //查找模版路径
                    string strModuleHdfPath = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(null, false);
                    string strModuleGdbName = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
                    string strMessageError = "";
                    // A null database means the template HDF could not be attached, and the import
                    // ends with a warning.
                    DataBase db = BaseDbOper.AttatchHDF(strModuleHdfPath, ref strMessageError, strModuleGdbName);
                    if (db == null)
                    {
                        XtraMessageBox.Show("缺失模板HDF,无法创建权利人扩展表", "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        FlowOper.SetCurFlowStatus(FlowOper.Fail);
                        return;
                    }

                    //拷贝矢量类Db
                    ObjectCls vectCls = new ObjectCls();
                    //新建一矢量类
                    DataBase newHDF = null;
                    // Source and target URLs share the /ocls/ZD_QLR suffix, so the new class takes
                    // the template's class name inside the parcel database.
                    string strSrcVectClsName = string.Format("{0}/ocls/{1}", db.URL, "ZD_QLR");
                    string strDstVectClsName = string.Format("{0}/ocls/{1}", strDbPath, "ZD_QLR");

                    if (vectCls.Open(strSrcVectClsName))
                    {
                        // The new class copies the template's field list and has no geometry type;
                        // its rows are appended later with null geometry and null geometry info.
                        objclsQLR = BaseUrlOper.CreateVectCLS(strDstVectClsName, GeomType.Unknown,
                                                    vectCls.Fields, true, ref newHDF) as ObjectCls;
                        if (objclsQLR == null)
                        {
                            XtraMessageBox.Show("创建权利人扩展表失败", "提示",
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            FlowOper.SetCurFlowStatus(FlowOper.Fail);
                            return;
                        }

                        //挂接地图
                        MapGIS.GeoMap.ObjectLayer objMapLayer = new MapGIS.GeoMap.ObjectLayer();
                        objMapLayer.Name = "权利人扩展表";
                        objMapLayer.URL = objclsQLR.URL;
                        objMapLayer.ConnectData();

                        Map curMap = BaseGlobalOper.bridadorGetCurMap();
                        if (curMap != null)
                        {
                            GroupLayer groupLayer = BaseMapOper.bridadorMapGetGroupLayer(curMap, "土地权属");
                            if (groupLayer != null)
                                groupLayer.Append(objMapLayer);
                        }
                    }
                }

                if (objclsQLR != null)
                {
                    // Clearing happens before any append, so with the box checked the table ends
                    // up holding only this file's rows.
                    if (checkEditClear.Checked)
                        objclsQLR.Clear();

                    Fields fds = objclsQLR.Fields;
                    // These are indexes of the state fields. Each imported row gets from_stateid 0
                    // and to_stateid 100000000, the same pair that FrmZDRelevanceQLR sets on
                    // records it adds.
                    int iFrom = fds.IndexOf("from_stateid");
                    int iTo = fds.IndexOf("to_stateid");

                    // Maps each Excel column name to the matching field index in the extension
                    // table. Only the listed columns are copied: other sheet columns are ignored,
                    // and listed columns absent from the sheet are skipped. The earlier 宗地代码 check
                    // guarantees at least that entry.
                    Dictionary<string, int> dic = new Dictionary<string, int>();
                    //不动产权证号
                    if (dt.Columns.Contains("不动产权证号"))
                    {
                        int index = fds.IndexOf("不动产权证号");
                        dic.Add("不动产权证号", index);
                    }
                    //宗地标识码
                    int iZDBSM = -1;
                    if (dt.Columns.Contains("宗地标识码"))
                    {
                        iZDBSM = fds.IndexOf("宗地标识码");
                        dic.Add("宗地标识码", iZDBSM);
                    }

                    //代理人电话号码
                    if (dt.Columns.Contains("代理人电话号码"))
                    {
                        int index = fds.IndexOf("代理人电话号码");
                        dic.Add("代理人电话号码", index);
                    }
                    //代理人身份证件号
                    if (dt.Columns.Contains("代理人身份证件号"))
                    {
                        int index = fds.IndexOf("代理人身份证件号");
                        dic.Add("代理人身份证件号", index);
                    }
                    //代理人身份证件类型
                    if (dt.Columns.Contains("代理人身份证件类型"))
                    {
                        int index = fds.IndexOf("代理人身份证件类型");
                        dic.Add("代理人身份证件类型", index);
                    }
                    //代理人身份证明书
                    if (dt.Columns.Contains("代理人身份证明书"))
                    {
                        int index = fds.IndexOf("代理人身份证明书");
                        dic.Add("代理人身份证明书", index);
                    }
                    //代理人姓名
                    if (dt.Columns.Contains("代理人姓名"))
                    {
                        int index = fds.IndexOf("代理人姓名");
                        dic.Add("代理人姓名", index);
                    }
                    //权利人名称
                    if (dt.Columns.Contains("权利人名称"))
                    {
                        int index = fds.IndexOf("权利人名称");
                        dic.Add("权利人名称", index);
                    }
                    //权属单位代码
                    if (dt.Columns.Contains("权属单位代码"))
                    {
                        int index = fds.IndexOf("权属单位代码");
                        dic.Add("权属单位代码", index);
                    }

                    //宗地代码
                    int iZDDM = -1;
                    if (dt.Columns.Contains("宗地代码"))
                    {
                        iZDDM = fds.IndexOf("宗地代码");
                        dic.Add("宗地代码", iZDDM);
                    }

                    //是否存在需要插入表的字段
                    if (dic.Count < 0)
                    {
                        FlowOper.SetCurFlowStatus(FlowOper.Fail);
                        return;
                    }

                    //按行进行赋值
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A fresh record for each row uses the extension table's field list, so
                        // the indexes gathered above address it directly.
                        Record record = new Record();
                        record.Fields = objclsQLR.Fields;
                        foreach (KeyValuePair<string, int> kvp in dic)
                        {
                            // Copies the cell value as read, or as a space-free string when space
                            // removal is on.
                            record.set_FldVal(kvp.Value, dr[kvp.Key]);
                        }

                        if (iFrom > 0)
                        {
                            record.set_FldVal(iFrom, 0);
                        }
                        if (iTo > 0)
                        {
                            record.set_FldVal(iTo, 100000000);
                        }

                        //宗地标识码为空，需要结合宗地代码赋值
                        if (iZDDM > 0)
                        {
                            // The 宗地 layer is searched for a feature whose 宗地代码 equals the row's.
                            // Quotes are doubled, so a code 12'3 becomes '12''3' in the filter.
                            // The first match's 标识码 overwrites any 宗地标识码 copied from the sheet;
                            // with no match, the sheet's value stays.
                            QueryDef queryDef = new QueryDef();
                            queryDef.Filter = string.Format("{0} = '{1}'", "宗地代码", string.Format("{0}", dr["宗地代码"]).Replace("'", "''"));
                            queryDef.CursorType = SetCursorType.CursorTypeDynamic | SetCursorType.CursorTypeStatic | SetCursorType.CursorTypeUpdatable;

                            RecordSet records = sfclsZD.Select(queryDef);
                            if (records != null && records.MoveFirst())
                            {
                                string strID = records.Att.get_FldVal("标识码").ToString();
                                record.set_FldVal("宗地标识码", strID);

                                records.Detach();
                                records.Dispose();
                            }
                            queryDef.Dispose();
                        }

                        //保存到权利人扩展表
                        objclsQLR.Append(null as IGeometry, record, null as GeomInfo);
                    }
                }
            }

            // Success is recorded only here, after the row loop has appended every row.
            XtraMessageBox.Show("导入完成", "提示",
                                 MessageBoxButtons.OK, MessageBoxIcon.Information);
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult or touching the flow status.
            this.Close();
        }

        private void btnEditSelFile_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Allows one .xls or .xlsx file; cancelling the dialog keeps the previous path.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                btnEditSelFile.Text = openFileDialog.FileName;
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {

            // Looks for ZD_QLR.xls in the XmlConfig folder under the main config path and, when
            // the file exists, opens Explorer with it selected. If the folder or file is missing,
            // nothing happens.
            string strConfigPath = BaseOperate.GetMainConfigPath();
            strConfigPath = System.IO.Path.Combine(strConfigPath, "XmlConfig");
            if (System.IO.Directory.Exists(strConfigPath))
            {
                strConfigPath = System.IO.Path.Combine(strConfigPath, "ZD_QLR.xls");
                if (System.IO.File.Exists(strConfigPath))
                    System.Diagnostics.Process.Start("explorer.exe", "/select," + strConfigPath);
            }
        }
    }
}
