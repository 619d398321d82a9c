/*
 * Clips the current map by a chosen feature class, sums areas into a SQLite database and exports
 * four summary reports to Excel. BtnOK_Click checks the input and the open map, then gives
 * RectAnalysis to a FormProgress dialog on its own thread. RectAnalysis opens the clip class and
 * builds a timestamped History folder beside the map document. It then calls
 * CSAnalysisOper.AnalysisStat_MultRect and, for each summary table, selects the rows for the
 * county read from the 行政区 layer, fills a FastReport template and writes an .xlsx file.
 * RectAnalysis sets m_strTblDirectoryPath, and BtnOK_Click reads it afterwards to offer opening
 * that folder.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Bridador.Analysis;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseStat;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using MapGIS.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FrmAnalysisOutTbl : XtraForm
    {
        private SFeatureCls m_sfclsClip = null;     //裁剪图层
        /// <summary>
        /// Empty until RectAnalysis sets it, so Directory.Exists on it is false when the analysis
        /// stopped before that point.
        /// </summary>
        private string m_strTblDirectoryPath = "";

        public FrmAnalysisOutTbl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the chosen path in the read-only editor; RectAnalysis opens the class later.
        /// </summary>
        private void buttonEdit_Sfcls_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog openFileDlg = new GDBOpenFileDialog();
            openFileDlg.Filter = "简单要素类(sfcls)|sfcls";
            openFileDlg.Multiselect = false;
            if (openFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            this.buttonEdit_Sfcls.Text = openFileDlg.FileName;
        }

        private void BtnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Text made only of whitespace counts as no selection.
            if (string.IsNullOrWhiteSpace(this.buttonEdit_Sfcls.Text))
            {
                XtraMessageBox.Show("请选择裁剪范围图层！");
                return;
            }
            Map map = BaseGlobalOper.bridadorGetCurMap();
            // A map with no layers is rejected in the same way as a missing map.
            if (map == null || !(map.LayerCount > 0))
            {
                XtraMessageBox.Show("获取地图文档失败，请确认您已打开地图文档！");
                return;
            }

            // The ThreadStatus environment variable is set before the modal progress dialog is
            // shown.
            Thread thRun = new Thread(RectAnalysis);
            FormProgress frmPro = new FormProgress("裁剪分析", thRun, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在裁剪分析...");
            frmPro.ShowDialog();
            // This form closes once the progress dialog returns, and the folder prompt follows
            // only if the output folder exists.
            this.Close();
            if (Directory.Exists(this.m_strTblDirectoryPath))
            {
                //提示是否打开数据输出目录
                DialogResult msgDR = XtraMessageBox.Show("所选裁剪分析表格打印成功,是否查看出表目录？", "提示", MessageBoxButtons.YesNo);
                if (msgDR == DialogResult.Yes)
                {
                    //打开成果输出文件夹窗体
                    System.Diagnostics.Process.Start("explorer.exe", m_strTblDirectoryPath);
                }
            }
        }

        private void FrmAnalysisOutTbl_Load(object sender, EventArgs e)
        {
            // RectAnalysis compares the selected text with these exact strings, and index 1
            // selects 公顷 as the default.
            comboBox_AreaUnit.Properties.Items.Add("平方米");
            comboBox_AreaUnit.Properties.Items.Add("公顷");
            comboBox_AreaUnit.Properties.Items.Add("亩");
            //默认选取第一个
            comboBox_AreaUnit.SelectedIndex = 1;
            //设置输入项为整型
            this.spinEdit_PointLength.Properties.IsFloatValue = false;

        }

        /// <summary>
        /// Reads the clip path, the unit and the decimal count straight from this form's controls.
        /// </summary>
        internal void RectAnalysis(object objPara)
        {
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            //裁剪范围图层
            this.m_sfclsClip = new SFeatureCls();
            // Failing to open the class ends the run before the output folder is created, so
            // BtnOK_Click shows no folder prompt.
            if (!m_sfclsClip.Open(this.buttonEdit_Sfcls.Text))
            {
                XtraMessageBox.Show("裁剪图层打开失败！");
                return;
            }
            if (this.m_sfclsClip == null || m_sfclsClip.Count == 0)
            {
                XtraMessageBox.Show("裁剪图层为空！");
            }
            //保留小数位数
            int iPointNo = 0;
            //判断单位 
            int iMu = 0;
            int iHecter = 0;
            iPointNo = 2;
            // Only one of iMu and iHecter takes the spin value, chosen by the unit text, and for
            // 平方米 both stay 0 while iPointNo stays at its fixed 2. Example: 亩 with spin 3 gives
            // iMu 3 and iHecter 0.
            if (comboBox_AreaUnit.Text == "公顷")
            {
                //获取面积保留小数位数
                iHecter = Convert.ToInt16(spinEdit_PointLength.Text);
            }
            else if (comboBox_AreaUnit.Text == "亩")
            {
                iMu = Convert.ToInt16(spinEdit_PointLength.Text);
            }
            
            //分析出表放在history下
            string strMxdDir = BaseGlobalOper.bridadorGetCurDocumetFilePath();
            // Cuts the document path at its last backslash to get its folder. For D:\proj\a.mapx
            // the result is D:\proj\History\裁剪分析\裁剪分析 followed by the time string.
            string strHisDir = strMxdDir.Substring(0, strMxdDir.LastIndexOf("\\")) + "\\History\\裁剪分析\\裁剪分析" + BaseAnalysis.GetTimeString();
            this.m_strTblDirectoryPath = strHisDir + @"\裁剪表格";
            if (!Directory.Exists(m_strTblDirectoryPath))
            {
                Directory.CreateDirectory(m_strTblDirectoryPath);
            }
            DebugTool.yDebugStrTime(strHisDir);

            List<string> lstLyrDLTB = new List<string>();
            // A single layer name, LU, is passed to the analysis.
            lstLyrDLTB.Add("LU");

            // Each suffix names a family of summary tables; the query further down appends _Z and
            // the unit mark to it.
            List<string> lstExt = new List<string>();
            lstExt.Add("BQNCTDLY_YJFL");
            lstExt.Add("BQNCTDLY_EJFL");
            lstExt.Add("BQNCTDLY_QSYJ");
            lstExt.Add("JBNTQKTJ");

            // Each title is also used as the .frx template name and the .xlsx file name.
            Dictionary<string, string> dicTblXlsNameAndRptName = new Dictionary<string, string>();
            dicTblXlsNameAndRptName.Add(lstExt[0], "坝区土地利用现状一级分类面积汇总表");
            dicTblXlsNameAndRptName.Add(lstExt[1], "坝区土地利用现状分类面积汇总表");
            dicTblXlsNameAndRptName.Add(lstExt[2], "坝区土地利用现状一级分类面积按权属性质汇总表");
            dicTblXlsNameAndRptName.Add(lstExt[3], "基本农田情况统计表");


            // Writes its results under strHisDir, and the code below reads them from
            // 分析数据\RangeStat.db in that folder.
            CSAnalysisOper.AnalysisStat_MultRect(m_sfclsClip, mapCtrl.ActiveMap, lstLyrDLTB, lstExt, strHisDir, iPointNo, iMu, iHecter);

            string filename = strHisDir + "\\分析数据\\RangeStat.db";
            string mystring = string.Format("Data Source={0}", filename);
            // A null connection is only logged, and the loop below still runs.
            DbConnection conn = CommApi.Open(mystring);
            if (conn == null)
            {
                DebugTool.yDebugStrTime(string.Format("连接串错误：{0}", mystring));
            }
            string strSQL;
            DataTable dt;

            MapGIS.GeoDataBase.SFeatureCls sfclsAttri = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            // The first non-null 行政区代码 value in the 行政区 layer gives the county, and a null result
            // ends the run with no reports.
            object objValue = GetFirstValueNotNull(sfclsAttri, "行政区代码");  
            string strCountryCode="";
            if (objValue == null)
            {
                DebugTool.yDebugStrTime("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return;
            }
            string strJudRegionCode = objValue.ToString();
            // A code shorter than six characters leaves strCountryCode empty, so the LIKE patterns
            // match only codes of length 0, 3 or 6.
            if (strJudRegionCode.Length < 6)
            {
                DebugTool.yDebugStrTime(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！",strJudRegionCode ));
            }
            else
            {
                // The first six characters form the county code, and single quotes are doubled so
                // the code can sit inside a SQL string literal.
                strCountryCode = objValue.ToString().Substring(0, 6).Replace("'", "''");
            }
            string strUnitMark = "";
            string strUnitName = "";
            string strFld2Judge = "";
            foreach (var item in dicTblXlsNameAndRptName)
            {
               
                // Every table gets the same unit mark; a zero count returns from the whole method,
                // not only from this table.
                if (comboBox_AreaUnit.Text == "平方米")
                {
                    if (iPointNo == 0)
                    {
                        DebugTool.yDebugStrTime("没有汇总平方米单位的表");
                        return;
                    }
                    // The mark is a unit letter plus the decimals. For example, 公顷 with 2 decimals
                    // gives G2, so the first table read is BQNCTDLY_YJFL_ZG2.
                    strUnitMark = "P" + iPointNo;
                    strUnitName = "平方米";
                }
                else  if (comboBox_AreaUnit.Text == "亩")
                {
                    if (iMu == 0)
                    {
                        DebugTool.yDebugStrTime("没有汇总亩单位的表");
                        return;
                    }
                    strUnitMark = "M" + iMu;
                    strUnitName = "亩";
                }
                else
                {
                    if (iHecter == 0)
                    {
                        DebugTool.yDebugStrTime("没有汇总公顷单位的表");
                        return;
                    }
                    strUnitMark = "G" + iHecter;
                    strUnitName = "公顷";
                }
                strFld2Judge = item.Key + "_Z" + strUnitMark;
                // In LIKE, each _ matches exactly one character. For county 123456 the query
                // matches XZQDM 123456, any nine-character code 123456xxx and any twelve-character
                // code 123456xxxxxx, sorted by code.
                strSQL = String.Format(@"select * from {0}  WHERE  XZQDM Like '{1}' or XZQDM Like '{2}___' or XZQDM Like '{3}______'  order by   XZQDM", strFld2Judge,  strCountryCode, strCountryCode, strCountryCode);
                dt = CommApi.GetDataTable(conn, strSQL);
                // A missing table or a failed query skips this report and moves on to the next
                // one.
                if  (dt ==null )
                {
                    DebugTool.yDebugStrTime(string.Format( "{0}为空，请检查",strFld2Judge)); continue;
                }
                // Every report registers its data under the same table name, table.
                dt.TableName = "table";

                //设置本地化资源文件，以显示中文
                string strMainDir = BaseOperate.GetMainConfigPath();
                // The Chinese locale is reloaded for every report from the Localization folder
                // under the main config path.
                FastReport.Utils.Res.LocaleFolder = strMainDir + @"\Localization";
                FastReport.Utils.Res.LoadLocale(FastReport.Utils.Res.LocaleFolder + @"\Chinese (Simplified).frl");
                
                //加载报表设计
                FastReport.Report report1 = new FastReport.Report();
                // The template path is <config>\_secondfun_\Template\<title>.frx; a missing file
                // shows a message box and skips the report.
                string filePath = string.Format(@"{0}\_secondfun_\Template\{1}.frx", strMainDir, item.Value);
                if (System.IO.File.Exists(filePath))
                {
                    report1.Load(filePath);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("未找到报表 '{0}' 所对应的模版", item.Value));
                    continue;
                }
                //注册数据集，支持多个数据集
                System.Data.DataSet dataSet1 = new System.Data.DataSet();
                dataSet1.Tables.Add(dt);
                // Passes the connection string and the exact SQL used to fill dt, together with
                // the title, blank signer fields and the unit name.
                report1.SetParameterValue("DataSource", mystring);
                report1.SetParameterValue("InSQL", strSQL);

                report1.SetParameterValue("TableName", item.Value);
                report1.SetParameterValue("WriteMan", " ");
                report1.SetParameterValue("CheckMan", " ");
                report1.SetParameterValue("WriteTime", " ");
                report1.SetParameterValue("CheckTime", " ");
                report1.SetParameterValue("AreaUnit", strUnitName);
                //参数名称，1，查表，0，不查表
                report1.SetParameterValue("IfSubfield", "0");
                report1.RegisterData(dataSet1);

               

                try
                {
                    // A preparation error shows a message and moves on to the next table.
                    report1.Prepare();
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("准备输出报表 {0} 出错: {1}", item.Value, e.Message));
                    continue;
                }

                //输出为Excel
                FastReport.Export.ExportBase export;
                string file;
                export = new FastReport.Export.OoXML.Excel2007Export();
                // Writes <table folder>\<title>.xlsx. An export error is shown with a hint to
                // check whether the file is open, and the next table follows.
                file = string.Format("{0}\\{1}.xlsx", m_strTblDirectoryPath, item.Value);
                try
                {
                    export.ShowProgress = false;
                    export.Export(report1, file);
                    report1.Dispose();
                    export.Dispose();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message + string.Format("请查看报表：'{0}'是否已经打开", item.Value));
                    continue;
                }
                if (dt != null)
                {
                    dt.Dispose();
                }

            }


        }

        /// <summary>
        /// Walks the records of a feature class or attribute class in cursor order and returns the
        /// first non-null value of the named field. It returns null for a null class, any other
        /// class type, a missing field, no record set, or when every value is null.
        /// </summary>
        private static object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            if (iBasCls == null)
            {
                return null;
            }
            int iFldIndex = -1;
            Record objAtt = null;
            object objValue = null;
            //取得第一个不为空的值 
            QueryDef queryDef = new QueryDef();
            // A read-only cursor is used because values are only read.
            queryDef.CursorType = SetCursorType.ReadOnly;
            RecordSet objRecSet = null;
            if (iBasCls.ClsType == XClsType.Sfcls)
            {
                SFeatureCls sfCls = iBasCls as SFeatureCls;
                iFldIndex = BaseFldOper.bridadorGetFieldNo(sfCls, strFldName, false);
                if (sfCls != null) objRecSet = sfCls.Select(queryDef);
            }
            else if (iBasCls.ClsType == XClsType.Attribute)
            {
                ObjectCls objectCls = iBasCls as ObjectCls;
                iFldIndex = BaseFldOper.bridadorGetFieldNo(objectCls, strFldName, false);
                if (objectCls != null) objRecSet = objectCls.Select(queryDef);
            }
            else
            {
                return null;
            }

            if (objRecSet == null || iFldIndex < 0) return null;
            // Stops when MoveFirst or MoveNext returns false or the cursor is at BOF or EOF, and
            // skips records that have no attribute row.
            for (bool b = objRecSet.MoveFirst(); b && !objRecSet.IsBOF && !objRecSet.IsEOF; b = objRecSet.MoveNext())
            {
                objAtt = objRecSet.Att;
                if (objAtt == null)
                {
                    continue;
                }

                objValue = objAtt.get_FldVal(iFldIndex);
                if (objValue != null)
                {
                    break;
                }
                continue;
            }
            return objValue;
        }
    }
}
