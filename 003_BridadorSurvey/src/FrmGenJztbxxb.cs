/*
 * Lets the user pick a polygon layer, either from the current map or from a file or database path,
 * choose its numbering field, a minimum area percentage and an output folder, and then runs
 * GenJztbxxbOper.Init on a worker thread behind a progress dialog. A layer opened from a path is
 * held in SfclsJztbTmp and closed whenever another layer is chosen, or when the form closes
 * without OK. The worker reports failure through the process environment variable "InitResult",
 * which btnGen_Click reads after the progress dialog returns.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.PluginEngine;
using MapGIS.Desktop.UI.Controls;

using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 生成举证图斑信息表
    /// </summary>
    public partial class FrmGenJztbxxb : HelpBaseForm
    {
        /// <summary>
        /// 生成举证图斑操作类
        /// </summary>
        public GenJztbxxbOper oper = null;


        // 待值为举证图斑
        SFeatureCls SfclsJztbTmp = null;

        // 选定的数据改变：将进行的判定
        private bool bIsSelectCbo = true;

        // 以下字段包含则进行自动匹配
        private string[] m_strsMatchFlds = new string[] { "TBYBH", "图斑预编号" };

        #region 构造 
        /// <summary>
        /// 构造
        /// </summary>
        public FrmGenJztbxxb()
        {
            // Must run first, because InitLayerSelectCbo touches layerSelectCbo, which the
            // designer code creates.
            InitializeComponent();

            InitLayerSelectCbo();
        }

        /// <summary>
        /// 初始化图层选择控件
        /// </summary>
        private void InitLayerSelectCbo()
        {
            layerSelectCbo.PreAddLayerEvent += new PreAddLayerHandler(layerSelectCbo_PreAddLayerEvent);

            // Replaces the designer's filter; entries are description|pattern pairs covering
            // polygon classes, .wp files and .shp files.
            layerSelectCbo.Filter = "面简单要素类|sfclsr|MapGIS 6x数据(*.wp)|*.wp|Shape数据|*.shp";
        }

        /// <summary>
        /// Handles paths added through the combo's open-file button. It returns true only when the
        /// path's data type is not one of the five listed; every other path returns false,
        /// including a successful open.
        /// </summary>
        private bool layerSelectCbo_PreAddLayerEvent(object sender, object data)
        {
            if (sender == null || data == null)
                return false;
            string tmpUrl = data.ToString();
            //  空
            if (string.IsNullOrWhiteSpace(tmpUrl))
                return false;
            BridadorDataType tmpDataType = BaseUrlOper.GetDataTypeByUrl(tmpUrl);
            // 无效
            switch (tmpDataType)
            {
                case BridadorDataType.FileGdb:
                case BridadorDataType.GeoDatabase:
                case BridadorDataType.ShpFile:
                case BridadorDataType.SmlFile:
                case BridadorDataType.WpFile:
                    break;
                default: return true;
            }

            // 关闭之前打开的数据
            if (SfclsJztbTmp != null)
                SfclsJztbTmp.Close();
            // Cleared before reopening, so a failed open leaves no reference to an already closed
            // class.
            SfclsJztbTmp = null;

            // 打开图层
            ThreadImportT tmpThread = new ThreadImportT();
            // Opens the path as region geometry (GeomType.Reg) under a caching progress message;
            // the result comes back in m_vcls.
            tmpThread.Execute(new object[] { tmpUrl, GeomType.Reg }, "缓存数据", "正在建立缓存");
            SfclsJztbTmp = tmpThread.m_vcls as SFeatureCls;
            // Anything that is not a region simple feature class is rejected, and whatever was
            // opened is closed.
            if (SfclsJztbTmp == null || SfclsJztbTmp.GeomType != GeomType.Reg)
            {
                if (tmpThread.m_vcls != null)
                    tmpThread.m_vcls.Close();
                SfclsJztbTmp = null;
                return false;
            }
            // cbojztbybhfld
            UpdateJztbybhFld();
            //结果framcbo
            bIsSelectCbo = false;
            // bIsSelectCbo is false during this assignment so that SelectedIndexChanged does not
            // close the class that was just opened.
            layerSelectCbo.Text = tmpUrl;
            bIsSelectCbo = true;

            return false;
        }

        /// <summary>
        /// Rebuilds the field list from the path-opened class if there is one, otherwise from the
        /// map layer named by the selected item.
        /// </summary>
        private void UpdateJztbybhFld()
        {
            #region 结果framcbo
            cboJztbybhFld.Properties.Items.Clear();
            cboJztbybhFld.Text = "";
            SFeatureCls tmpCls = null;
            if (SfclsJztbTmp != null)
                tmpCls = SfclsJztbTmp;
            else
                tmpCls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectCbo.SelectedItem.ToString());
            if (tmpCls == null || tmpCls.Fields == null)
                return;
            //cbojztbydbhfld
            MapGIS.GeoObjects.Att.Fields tmpFields = tmpCls.Fields;
            int iCount = tmpFields.Count;
            for (int i = 0; i < iCount; i++)
            {
                MapGIS.GeoObjects.Att.Field tmpField = tmpFields[i];
                if (tmpField == null || string.IsNullOrWhiteSpace(tmpField.FieldName))
                    continue;
                cboJztbybhFld.Properties.Items.Add(tmpField.FieldName);
            }
            #endregion

            #region 改变cboJztbybhFld
            // Auto-selects by exact name in m_strsMatchFlds order, so "TBYBH" wins when both names
            // exist; if neither exists, the field stays empty.
            foreach (string strItem in m_strsMatchFlds)
            {
                if (cboJztbybhFld.Properties.Items.Contains(strItem))
                {
                    cboJztbybhFld.SelectedItem = strItem;
                    break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs when the user picks a map layer. Any path-opened class is closed, so the map layer
        /// is used from then on.
        /// </summary>
        private void layerSelectCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bIsSelectCbo)
                return;

            // 关闭之前打开的数据
            if (SfclsJztbTmp != null)
                SfclsJztbTmp.Close();
            SfclsJztbTmp = null;

            // A negative index means nothing is selected, so the field list is left cleared.
            if (layerSelectCbo.SelectedIndex < 0)
                return;

            // cbojztbybhfld
            UpdateJztbybhFld();
        }
        #endregion

        #region 响应函数
        private void FrmGenJztbxxb_Load(object sender, EventArgs e)
        {
            // Binding the current document lets the combo list the map's layers.
            Document tmpOldDoc = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (tmpOldDoc != null)
            {
                // 图层选择
                layerSelectCbo.Document = tmpOldDoc;                
            }           

            // Defaults the output folder to the current document's path when one is known.
            string tmpDocUrl = BaseGlobalOper.bridadorGetCurDocumetPath(null);
            if (!string.IsNullOrWhiteSpace(tmpDocUrl))
                btneSavePath.Text = tmpDocUrl;

            layerSelectCbo.Text = "";           

        }
        private void FrmGenJztbxxb_FormClosing(object sender, FormClosingEventArgs e)
        {
            // On OK the path-opened class stays open, because oper was built with it.
            if (DialogResult != DialogResult.OK)
            {
                if (SfclsJztbTmp != null)
                    SfclsJztbTmp.Close();
            }
        }
        private void btneSavePath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string strPath = OpenDDialog();
            if (string.IsNullOrWhiteSpace(strPath))
                return;
            btneSavePath.Text = strPath;
        }
        /// <summary>
        /// Returns an empty string on cancel, so the caller keeps the previous path.
        /// </summary>
        private string OpenDDialog()
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.SelectedPath = btneSavePath.Text;
            if (FBD.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return string.Empty;
            return FBD.SelectedPath;
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void btnGen_Click(object sender, EventArgs e)
        {
            // 判定
            if (string.IsNullOrWhiteSpace(layerSelectCbo.Text) ||
                string.IsNullOrWhiteSpace(cboJztbybhFld.Text) ||
                string.IsNullOrWhiteSpace(btneSavePath.Text))
            {
                XtraMessageBox.Show("[举证图斑] [举证图斑预编号] [保存路径]不能为空！",
                    "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // 面积最小比值
            double dBdMinAreaRatio = 0.0;
            // A failed parse leaves 0. The value is clamped to [0, 100] and then turned into a
            // fraction, for example "25.50" becomes 0.255 and "150" becomes 1.0.
            double.TryParse(txtMinAreaRatio.Text, out dBdMinAreaRatio);
            dBdMinAreaRatio = dBdMinAreaRatio < 0.0 ? 0.0 : dBdMinAreaRatio;
            dBdMinAreaRatio = dBdMinAreaRatio > 100.0 ? 100.0 : dBdMinAreaRatio;
            dBdMinAreaRatio = dBdMinAreaRatio / 100.0;

            // 底图中的地类图斑
            SFeatureCls tmpDltbCls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            // The land-class layer is always looked up in the current map by the fixed name shown
            // in the read-only txtDltb; it is never opened from a path.
            if (tmpDltbCls == null)
            {
                XtraMessageBox.Show(string.Format("缺少[{0}]图层！", "地类图斑"),
                    "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // 是否打开数据
            bool bIsUrl = true;

            // 举证图斑
            MapGIS.GeoDataBase.SFeatureCls tmpJztbCls = null;
            // bIsUrl tells oper whether the class came from a path (true) or from the map (false).
            if (SfclsJztbTmp == null)
            {
                bIsUrl = false;

                tmpJztbCls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectCbo.Text);
            }
            else
                tmpJztbCls = SfclsJztbTmp;

            // 进行操作
            if (tmpJztbCls == null)
            {
                XtraMessageBox.Show("未能获取举证图斑！",
                    "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Both classes need at least one record before any output is attempted.
            if (tmpJztbCls.Count <= 0)
            {
                MyMessageBox("举证图斑没有记录！");
                return;
            }
            if (tmpDltbCls.Count <= 0)
            {
                MyMessageBox("地类图斑没有记录！");
                return;
            }

            // oper derives SaveFilePath from these inputs; an empty result aborts before any file
            // work.
            oper = new GenJztbxxbOper(tmpJztbCls, tmpDltbCls, cboJztbybhFld.Text, btneSavePath.Text, layerSelectCbo.Text, dBdMinAreaRatio, bIsUrl);
            if (string.IsNullOrWhiteSpace(oper.SaveFilePath))
            {
                XtraMessageBox.Show("获取保存路径失败！");
                return;
            }

            // 检查是否已经存在保存文件，提示已经存在，是否重新生成
            if (System.IO.File.Exists(oper.SaveFilePath))
            {
                // An existing output is only replaced after the user confirms; it is deleted
                // first, and a failed delete shows the exception message and stops.
                if (XtraMessageBox.Show(string.Format("已存在{0}，是否重新生成？",
                    System.IO.Path.GetFileNameWithoutExtension(oper.SaveFilePath)),
                    "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // 试删除
                try
                {
                    System.IO.File.Delete(oper.SaveFilePath);
                }
                catch (System.Exception ex)
                {
                    MyMessageBox(ex.Message);
                    return;
                }
            }

            Thread m_thread = new Thread(ThreadInit);
            // ThreadInit is the thread's entry point, and FormProgress receives both the thread
            // and oper; ShowDialog blocks until the progress form closes.
            FormProgress m_progress = new FormProgress("正在初始化，请稍候...", m_thread, oper);
            m_progress.ShowDialog();
            //判断结果
            string strInitResult = Environment.GetEnvironmentVariable("InitResult");
            // An empty or missing "InitResult" means Init succeeded; any text in it is Init's
            // error message.
            if (!string.IsNullOrWhiteSpace(strInitResult))
            {
                MyMessageBox(strInitResult);
                return;
            }
            // Setting DialogResult closes the modal form, and FormClosing then leaves the
            // path-opened class open.
            this.DialogResult = DialogResult.OK;
           
        }
        private DialogResult MyMessageBox(string strMsg)
        {
            return XtraMessageBox.Show(strMsg,
                   "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Worker-thread body. The environment variable is reset first so that a failure message
        /// from an earlier run is not reported again.
        /// </summary>
        private void ThreadInit(object para)
        {
            GenJztbxxbOper oper = para as GenJztbxxbOper;
            if (oper == null)
                return;
            string strMsg = "";
            Environment.SetEnvironmentVariable("InitResult", "");
            //对数据处理和属性的计算
            if (!oper.Init(out strMsg, true))
            {
                Environment.SetEnvironmentVariable("InitResult", strMsg);
                return;
            }
        }

        /// <summary>
        /// Corrects out-of-range input as it is typed: a negative value becomes 0, and a value
        /// above 100 is divided by 100, so 250 becomes 2.5. btnGen_Click clamps again regardless.
        /// </summary>
        private void txtMinAreaRatio_EditValueChanged(object sender, EventArgs e)
        {
            double dbdValue = 0.0;
            double.TryParse(txtMinAreaRatio.Text, out dbdValue);
            if (dbdValue < 0.0 || dbdValue > 100.0)
            {
                dbdValue = dbdValue < 0.0 ? 0.0 : dbdValue;
                dbdValue = dbdValue > 100.0 ? dbdValue / 100.0 : dbdValue;
                txtMinAreaRatio.Text = dbdValue.ToString();
            }
        }
        #endregion




    }
}
