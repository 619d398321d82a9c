/*
 * Copies a simple feature class or annotation class into a chosen geodatabase or feature dataset
 * under a new name, gives the copy a chosen reference system, and then projects the data into it
 * on a worker thread behind a progress dialog. The source URL reaches m_strRecUrl in one of two
 * ways: a file opened through the source combo, or a layer picked from the current map. The click
 * handler checks the inputs, replaces an existing class of the same name if the user agrees,
 * creates the target and registers its reference system. The worker reports back through the
 * process environment variable "InitProjTran", where an empty value means success.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.SpatialRef;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 投影转换
    /// </summary>
    public partial class FrmProjTrans : HelpBaseForm
    {
        // 目的参考系
        private SRefData m_DesSref;
        // 记录源矢量层地址
        public string m_strRecUrl;
        // 记录目的矢量层地址
        public string m_strDesUrl;

        public FrmProjTrans()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the combos; the source filter set
            // here replaces the designer's and adds annotation classes to simple feature classes.
            this.InitLayerSelectCbo();
        }

        // 初始化矢量层选择
        private void InitLayerSelectCbo()
        {
            // Lets the form intercept a data source opened through the combo's open-file button
            // before the combo adds it as a layer.
            srcLayerSelectCbo.PreAddLayerEvent += srcLayerSelectCbo_PreAddLayerEvent;
            // 过滤
            this.srcLayerSelectCbo.Filter = "简单要素类|sfcls|注记类|acls";
            this.desLayerSelectCbo.Filter = "地理数据库;要素数据集|gdb;ds;";
        }

        // 打开矢量层
        private bool srcLayerSelectCbo_PreAddLayerEvent(object sender, object data)
        {
            // The return value tells the combo whether to add the opened source as a layer; sfcls
            // and acls return false, so they are only recorded and never added.
            if(sender == null || data == null)
                return false;
            string strUrl = data.ToString();
            if (string.IsNullOrWhiteSpace(strUrl))
                return false;

            // Cleared first so that a rejected URL cannot leave the previous source and name in
            // place.
            m_strRecUrl = "";
            this.txtDesName.Text = "";
            // 控制是否加入当前图层
            bool flagAdd = true;
            // 记录目的地址和文件名
            BridadorDataType ldt = BaseUrlOper.GetDataTypeByUrl(strUrl);
            if (ldt == BridadorDataType.LDT_Sfcls || ldt == BridadorDataType.LDT_Acls)
            {
                m_strRecUrl = strUrl;
                // The proposed target name is the last path segment without extension, e.g.
                // "a/b/roads" gives "roads".
                this.txtDesName.Text = Path.GetFileNameWithoutExtension(strUrl);
                this.srcLayerSelectCbo.Text = strUrl;
                flagAdd = false;
            }
            return flagAdd;
        }

        // 搜索下拉改变事件
        private void srcLayerSelectCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is negative when nothing is selected, e.g. after Text is set directly.
            if (this.srcLayerSelectCbo.SelectedIndex < 0)
                return;

            m_strRecUrl = "";
            this.txtDesName.Text = "";
            string strContent = this.srcLayerSelectCbo.SelectedItem.ToString();
            // The item text is a layer name in the current map; it is tried as a simple feature
            // class first, then as an annotation class.
            SFeatureCls sfclsTemp = BaseGlobalOper.bridadorMapCurGetSfcls(strContent);
            if (sfclsTemp != null)
            {
                m_strRecUrl = sfclsTemp.URL;
                this.txtDesName.Text = strContent;
                return;
            }
            AnnotationCls anoclsTemp = BaseGlobalOper.bridadorMapCurGetAnnocls(strContent);
            if (anoclsTemp != null)
            {
                m_strRecUrl = anoclsTemp.URL;
                this.txtDesName.Text = strContent;
                return;
            }
            // Neither kind matched, so the text is emptied and the click handler's empty-field
            // check rejects the source.
            this.srcLayerSelectCbo.Text = "";
        }

        private void FrmProjTrans_Load(object sender, EventArgs e)
        {
            // Binding the document lets the source combo list the current map's layers; with no
            // document the combo keeps a null Document.
            MapGIS.GeoMap.Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (doc != null)
            {
                this.srcLayerSelectCbo.Document = doc;
            }
        }

        // 选择结果参考系
        private void btnDesSres_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            SpatialReferenceManager srms = new SpatialReferenceManager(map);
            // On cancel the previous m_DesSref and text stay; the shown SRSName is what the click
            // handler checks for emptiness.
            if (srms.ShowDialog() == DialogResult.OK)
            {
                m_DesSref = srms.SpatialReference;
                this.btnDesSres.Text = m_DesSref.SRSName;
            }
        }

        // 投影转换
        private void btnProjTrans_Click(object sender, EventArgs e)
        {
            // The text checks come first, but m_strRecUrl and m_DesSref are checked separately
            // below because the text can be filled while those values are not.
            if (string.IsNullOrWhiteSpace(this.srcLayerSelectCbo.Text) ||
                string.IsNullOrWhiteSpace(this.desLayerSelectCbo.Text) ||
                string.IsNullOrWhiteSpace(this.txtDesName.Text) ||
                string.IsNullOrWhiteSpace(this.btnDesSres.Text))
            {
                XtraMessageBox.Show("[源数据][目的数据目录][目的数据名称][目的参考系]不能为空！");
                return;
            }
            m_strDesUrl = "";
            // \s+ matches whitespace anywhere in the name, so "my roads" is rejected as well as "
            // roads".
            Regex regex = new Regex(@"\s+");
            if (regex.IsMatch(txtDesName.Text))
            {
                XtraMessageBox.Show("[目的数据名称]存在空白字符！");
                return;
            }

            // 源数据
            if (string.IsNullOrWhiteSpace(m_strRecUrl))
            {
                XtraMessageBox.Show("获取源数据URL地址失败！");
                return;
            }
            // 目的参考系
            if (m_DesSref == null)
            {
                XtraMessageBox.Show("获取目的参考系失败！");
                return;
            }

            // 目的数据
            BridadorDataType ldt = BaseUrlOper.GetDataTypeByUrl(m_strRecUrl);
            string strDesVectClsUrl = "";
            if (ldt == BridadorDataType.LDT_Sfcls)
            {
                strDesVectClsUrl = this.desLayerSelectCbo.Text + "/sfcls/" + this.txtDesName.Text;
            }
            else if (ldt == BridadorDataType.LDT_Acls)
            {
                strDesVectClsUrl = this.desLayerSelectCbo.Text + "/acls/" + this.txtDesName.Text;
            }
            else
            {
                XtraMessageBox.Show("暂不支持的数据类型！");
                return;
            }
            
            // 检查目标数据简单要素类是否已经存在
            string strDesGDBUrl = BaseUrlOper.GetGDBUrl(strDesVectClsUrl);
            // The database is opened only to look for a class of the same name before anything is
            // created.
            DataBase gdbBase = DataBase.OpenByURL(strDesGDBUrl);
            if (gdbBase == null)
            {
                XtraMessageBox.Show("打开目的数据库失败！");
                return;
            }
            Int32 clsID = 0;
            if (ldt == BridadorDataType.LDT_Sfcls)
            {
                // A positive result is taken as the ID of an existing class with this name; 0
                // means none exists.
                clsID = gdbBase.XClsIsExist(XClsType.ENTITYSFCLSTYPE, this.txtDesName.Text);
            }
            else if (ldt == BridadorDataType.LDT_Acls)
            {
                clsID = gdbBase.XClsIsExist(XClsType.ENTITYANNOTYPE, this.txtDesName.Text);
            }

            // 存在，替换？
            if (clsID > 0)
            {
                if (XtraMessageBox.Show("已存在[" + strDesVectClsUrl + "]，是否替换？", "提示",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (ldt == BridadorDataType.LDT_Sfcls)
                    {
                        if (!SFeatureCls.Remove(gdbBase, clsID))
                        {
                            gdbBase.Close();
                            XtraMessageBox.Show("删除简单要素类失败！");
                            return;
                        }
                    }
                    else if (ldt == BridadorDataType.LDT_Acls)
                    {
                        if (!AnnotationCls.Remove(gdbBase, clsID))
                        {
                            gdbBase.Close();
                            XtraMessageBox.Show("删除注记类失败！");
                            return;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            // The database is closed here, so the creation step below gets gdbBase by ref; the
            // reference system and cleanup code then use whatever it holds.
            gdbBase.Close();
            gdbBase.Dispose();

            // 创建目的投影数据
            IVectorCls vectClsSrc = null;
            // Only sfcls and acls get past the type check above, so vectClsSrc is set on each path
            // that reaches Open.
            if (ldt == BridadorDataType.LDT_Sfcls)
            {
                vectClsSrc = new SFeatureCls();
            }
            else if (ldt == BridadorDataType.LDT_Acls)
            {
                vectClsSrc = new AnnotationCls();
            }
            if (!vectClsSrc.Open(m_strRecUrl))
            {
                XtraMessageBox.Show("打开源简单矢量类失败！");
                return;
            }

            IVectorCls vectCls = null;
            try
            {
                vectCls = BaseUrlOper.CreateVectCLS(strDesVectClsUrl, vectClsSrc, true, ref gdbBase);
                if (vectCls == null)
                {
                    XtraMessageBox.Show("创建目的矢量类失败！");
                    if (gdbBase != null)
                    {
                        gdbBase.Close();
                        gdbBase.Dispose();
                    }
                    vectClsSrc.Close();
                    return;
                }
                // 创建后，url发生变化，必须比对
                if (Path.GetFileNameWithoutExtension(vectCls.URL).ToUpper() != this.txtDesName.Text.ToUpper())
                {
                    DebugTool.yDebugStrTime("目的矢量类URL: " + strDesVectClsUrl);
                    DebugTool.yDebugStrTime("当前创建的矢量类URL: " + vectCls.URL);
                    XtraMessageBox.Show("创建目的矢量类失败！");
                    vectClsSrc.Close();
                    vectCls.Close();
                    gdbBase.Close();
                    gdbBase.Dispose();
                    return;
                }
                // AppendEx gives the reference system's ID inside the target database, and a value
                // of 0 or less is treated as failure; the new class takes that ID as its SrID.
                int desSrid = gdbBase.SpatialRefMng.AppendEx(m_DesSref);
                if (desSrid <= 0)
                {
                    XtraMessageBox.Show("设置目的参考系失败！");
                    vectClsSrc.Close();
                    vectCls.Close();
                    gdbBase.Close();
                    gdbBase.Dispose();
                    return;
                }
                vectCls.SrID = desSrid;

                // 记录目的矢量层地址
                m_strDesUrl = vectCls.URL;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.ToString());
                XtraMessageBox.Show(ex.Message);
                vectClsSrc.Close();
                if (vectCls != null)
                {
                    vectCls.Close();
                }
                if (gdbBase != null)
                {
                    gdbBase.Close();
                    gdbBase.Dispose();
                }
                return;
            }

            // ThreadProjTran expects exactly this two-element array, source first and target
            // second.
            Thread td = new Thread(ThreadProjTran);
            FormProgress fp = new FormProgress("正在投影变换，请稍候...", td, new object[] { vectClsSrc, vectCls });
            Environment.SetEnvironmentVariable("正在投影变换...", "normal");
            // Clearing the variable keeps a message from an earlier run from being read as this
            // run's failure.
            Environment.SetEnvironmentVariable("InitProjTran", null);
            fp.ShowDialog();
            // ShowDialog is modal, so the classes and the database are closed only after the
            // progress form returns.
            vectClsSrc.Close();
            vectCls.Close();
            if (gdbBase != null)
            {
                gdbBase.Close();
                gdbBase.Dispose();
            }

            // A non-empty value is the failure text or exception message that the worker recorded.
            string strReInfo = Environment.GetEnvironmentVariable("InitProjTran");
            if (!string.IsNullOrWhiteSpace(strReInfo))
            {
                XtraMessageBox.Show(strReInfo, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                XtraMessageBox.Show("转换成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // 返回结果
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Runs on the worker thread and reports only through the environment variable, because it
        /// returns nothing to the caller.
        /// </summary>
        private void ThreadProjTran(Object para)
        {
            object[] pp = para as object[];
            if (pp == null || pp.Length != 2)
                return;
            IVectorCls ivcSrc = pp[0] as IVectorCls;
            IVectorCls ivcDes = pp[1] as IVectorCls;
            if (ivcSrc == null || ivcDes == null)
                return;

            try
            {
                // 投影转换
                if (ivcSrc is SFeatureCls)
                {
                    // The native call's result is judged by its sign: 0 or less is recorded as a
                    // failure, and a positive value leaves the variable empty.
                    if (ExCuteTool.BridadorPrjSfcls2000(ivcSrc.Handle, ivcDes.Handle) <= 0)
                    {
                        Environment.SetEnvironmentVariable("InitProjTran", "转换失败！");
                    }
                }
                else if (ivcSrc is AnnotationCls)
                {
                    if (ExCuteTool.BridadorPrjAfcls2000(ivcSrc.Handle, ivcDes.Handle) <= 0)
                    {
                        Environment.SetEnvironmentVariable("InitProjTran", "转换失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps an exception on the worker thread from ending the process,
                // and passes its message to the UI thread.
                Environment.SetEnvironmentVariable("InitProjTran", ex.Message);
                DebugTool.yDebugStrTime(ex.ToString());
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult to OK, so the caller does not see a completed
            // transform.
            this.Close();
        }
    }
}
