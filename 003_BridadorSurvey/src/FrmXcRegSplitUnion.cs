/*
 * Shows a dialog for a MapGIS region class, one of its fields, an output path and numeric
 * parameters, then runs a four-step split-and-merge on a worker thread behind a modal progress
 * form. The source class is opened as soon as the user picks it, and its field names fill the
 * combo. On confirm, CheckParm validates the inputs, the result class is created and the
 * parameters are copied into fields on the UI thread. XcRegSplitUnion then reads those fields and
 * builds its intermediate classes in a temporary database, which it removes afterwards. Both
 * classes this form opens are closed and disposed when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.SpatialRef;

using MapGIS.GeoDataBase;

using MapGIS.GISControl;

using MapGIS.UI.Controls;

namespace Bridador.Survey
{
    public partial class FrmXcRegSplitUnion : Form
    {
        /// <summary>
        /// Opened in btnSrcReg_ButtonClick and left null if opening fails; btnUnion_Click does
        /// nothing while it is null.
        /// </summary>
        private SFeatureCls    m_sfclsSrc    = null;
        /// <summary>
        /// Created on each confirm and filled by the last pipeline step.
        /// </summary>
        private SFeatureCls m_sfclsResult    = null;
        /// <summary>
        /// Volatile because the worker thread writes it and the UI thread reads it after ShowDialog
        /// returns. It is reset before each run and set true only after all four steps succeed.
        /// </summary>
        private volatile bool m_bDone = false;

        /// <summary>
        /// Defaults shown on load, all inside CheckParm's accepted ranges: 2.5 lies in (0,3], 0.5
        /// in (0,1] and 30 in (0,45]. They are overwritten on every confirm.
        /// </summary>
        private bool   m_bLenBs   = false;
        private double m_dLenBs   = 2.5;
        private bool   m_bR       = false;
        private double m_dR       = 0.5;
        private double m_dRj      = 30;

        /// <summary>
        /// Gives the checkbox its starting state on load, tracks it afterwards and is passed to
        /// CreateUnionReg.
        /// </summary>
        public bool bUnion = true;

        public FrmXcRegSplitUnion()
        {
            InitializeComponent();
        }

        private void FrmXcRegSplitUnion_Load(object sender, EventArgs e)
        {
            txtBs.Text = m_dLenBs.ToString();
            txtR.Text  = m_dR.ToString();
            txtRj.Text = m_dRj.ToString();

            // If this differs from the designer's default of true, CheckedChanged fires and
            // checkEditUnion_CheckedChanged disables the merge parameter group to match.
            checkEditUnion.Checked = bUnion;
        }

        private void FrmXcRegSplitUnion_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Each class is closed before it is disposed.
            if ( m_sfclsSrc != null )
            {
                m_sfclsSrc.Close();

                m_sfclsSrc.Dispose();
            }

            if ( m_sfclsResult != null )
            {
                m_sfclsResult.Close();

                m_sfclsResult.Dispose();
            }
        }

        private void btnUnion_Click(object sender, EventArgs e)
        {
            if (!CheckParm())
                return;

            // The source path text is set before the open is attempted, so a failed open passes
            // CheckParm and ends here with no message.
            if ( m_sfclsSrc == null ) return;

            m_sfclsResult = new SFeatureCls();

            // Create returns the new class ID; zero or less means failure and the click ends
            // silently.
            int iS = m_sfclsResult.Create(btnResult.Text, MapGIS.GeoObjects.GeomType.GeomRgn);
            if ( iS <= 0 )
            {
                return;
            }

            // The spatial reference is carried over by name: the source's reference is looked up,
            // then its SRSName is resolved to an ID in the result's database.
            SRefData pSrs = m_sfclsSrc.GDataBase.SpatialRefMng.Get(m_sfclsSrc.SrID);

            m_sfclsResult.SrID = m_sfclsResult.GDataBase.SpatialRefMng.GetID(pSrs.SRSName);
            m_sfclsResult.Fields = m_sfclsSrc.Fields;

            // Copied here, before the worker exists, because the worker reads these fields and not
            // the controls. A failed TryParse leaves 0, which CheckParm has already rejected for
            // any enabled option.
            m_bLenBs   = checkEditLen.Checked;
            m_bR       = checkEditPnt.Checked;

            double.TryParse(txtBs.Text, out m_dLenBs);
            double.TryParse(txtR.Text, out m_dR);
            double.TryParse(txtRj.Text, out m_dRj);

            m_bDone = false;
            // The thread is not started in this method; it goes to FormProgress, and ShowDialog
            // blocks until that form closes.
            System.Threading.Thread pTh = new System.Threading.Thread(XcRegSplitUnion);

            Bridador.BaseOper.FormProgress pFm = new Bridador.BaseOper.FormProgress("狭缝区分割合并", pTh, null, false);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在进行狭缝区分割合并...");

            pFm.ShowDialog();

            // Success is reported only when the worker set m_bDone; a failed step shows nothing.
            if ( m_bDone )
                DevExpress.XtraEditors.XtraMessageBox.Show("合并完成！");
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSrcReg_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Only one simple feature class can be chosen.
            GDBOpenFileDialog ofd = new GDBOpenFileDialog();

            ofd.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            ofd.Title = "请选择要合并的地类图斑";
            ofd.Multiselect = false;

            if ( ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                btnSrcReg.Text = ofd.FileName;

                m_sfclsSrc = new SFeatureCls();

                // Cleared before opening, so a failed open leaves no fields to choose from.
                comboBoxEditFld.Properties.Items.Clear();

                if ( m_sfclsSrc.Open(btnSrcReg.Text) )
                {
                    MapGIS.GeoObjects.Att.Fields pFlds = m_sfclsSrc.Fields;

                    int iC = pFlds.Count;

                    for ( int i = 0; i < iC; i++ )
                    {
                        comboBoxEditFld.Properties.Items.Add(pFlds.GetItem(i).FieldName);
                    }
                }
                else
                {
                    // After a failed open the class is disposed and the reference cleared, which
                    // btnUnion_Click relies on.
                    m_sfclsSrc.Dispose();
                    m_sfclsSrc = null;
                }
            }
        }

        private void btnResult_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBSaveFileDialog sfd = new GDBSaveFileDialog();

            sfd.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            sfd.Title = "保存合并结果";

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                btnResult.Text = sfd.FileName;
            }
        }

        private void checkEditLen_CheckedChanged(object sender, EventArgs e)
        {
            if ( checkEditLen.CheckState == System.Windows.Forms.CheckState.Checked )
            {
                txtBs.Enabled = true;
            }
            else
            {
                txtBs.Enabled = false;
            }
        }

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditPnt.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                txtR.Enabled = true;
            }
            else
            {
                txtR.Enabled = false;
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure with a message. Text that fails to
        /// parse counts as 0 and is rejected. The length and radius checks apply only when their
        /// boxes are ticked, but the angle is always checked. For example, 3.5 fails the length
        /// check (above 3), and 45 passes the angle check while 45.1 fails it.
        /// </summary>
        private bool CheckParm()
        {
            if ( string.IsNullOrWhiteSpace(btnSrcReg.Text) )
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择输入图斑！");
                return false;
            }

            if (string.IsNullOrWhiteSpace(comboBoxEditFld.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择图斑字段！");
                return false;
            }

            if ( string.IsNullOrWhiteSpace(btnResult.Text) )
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择保存位置！");
                return false;
            }

            if ( checkEditLen.Checked )
            {
                double dLen = 0;

                double.TryParse(txtBs.Text, out dLen);

                if ( dLen <= 0 || dLen > 3 )
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请填写合理的长度倍数！");
                    return false;
                }
            }

            if ( checkEditPnt.Checked )
            {
                double dR = 0;

                double.TryParse(txtR.Text, out dR);

                if ( dR <= 0 || dR > 1 )
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请填写合理的融合半径！");
                    return false;
                }
            }

            double dRj = 0;

            double.TryParse(txtRj.Text, out dRj);

            if (dRj <= 0 || dRj > 45)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请填写合理的锐角！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the worker thread yet reads comboBoxEditFld.Text and checkEditAtt.Checked
        /// straight from the controls. Each step's output class feeds the next one.
        /// </summary>
        private void XcRegSplitUnion(object objt)
        {
            Bridador.BaseOper.DebugTool.yDebugStrTime("狭缝区分割合并开始...");

            string strFld = comboBoxEditFld.Text;

            // This return comes before any temporary class exists, so no cleanup is needed and
            // m_bDone stays false.
            if (m_sfclsSrc == null || m_sfclsResult == null || string.IsNullOrWhiteSpace(strFld)) return;

            DataBase pDb = DataBase.OpenTempDB();

            SFeatureCls pSfclsXc  = new SFeatureCls(pDb);
            SFeatureCls pSfclsTb  = new SFeatureCls(pDb);
            SFeatureCls pLinCls   = new SFeatureCls(pDb);
            SFeatureCls pRegCls   = new SFeatureCls(pDb);
            SFeatureCls pSfcls1   = new SFeatureCls(pDb);

            // All five classes share the result's spatial reference ID; the IDs returned here are
            // what the finally block passes to Remove.
            int iXc = pSfclsXc.Create(m_sfclsResult.ClsName + "_Tb", MapGIS.GeoObjects.GeomType.GeomRgn, 0, m_sfclsResult.SrID, m_sfclsResult.Fields);
            int iTb = pSfclsTb.Create(m_sfclsResult.ClsName + "_Xf", MapGIS.GeoObjects.GeomType.GeomRgn, 0, m_sfclsResult.SrID, m_sfclsResult.Fields);
            int iLn = pLinCls.Create(m_sfclsResult.ClsName + "_Lin", MapGIS.GeoObjects.GeomType.GeomLin, 0, m_sfclsResult.SrID, null);
            int iRg = pRegCls.Create(m_sfclsResult.ClsName + "_Reg", MapGIS.GeoObjects.GeomType.GeomRgn, 0, m_sfclsResult.SrID, null);
            // A GUID in the name keeps this class distinct within the temporary database.
            int iRg1 = pSfcls1.Create("xxxxx_"+System.Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.GeomRgn, 0, m_sfclsResult.SrID, m_sfclsResult.Fields);

            SplitPara pSp = new SplitPara();

            pSp.m_bLenBs   = m_bLenBs;
            pSp.m_dLenBs   = m_dLenBs;

            pSp.m_bR       = m_bR;
            pSp.m_dR       = m_dR;

            UnionPara pUp = new UnionPara();

            pUp.m_LimitAngle = m_dRj;
            // When attribute rules are off, the merge receives an empty field name.
            if (checkEditAtt.Checked)
            {
                pUp.m_strFldName = strFld;
            }
            else
            {
                pUp.m_strFldName = "";
            }

            try
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("第一步：筛选狭缝区");
                Bridador.BaseOper.FormProgress.SetTipInfo("狭缝区分割合并（1/4）：筛选狭缝区");
                // A step returning false ends the run; the finally block still cleans up and
                // m_bDone stays false. Progress advances to 25, 50, 75 and 99 after the successful
                // steps.
                if( !XcRegSplitUnitOper.GetXcReg(m_sfclsSrc, strFld, ref pSfclsXc, ref pSfclsTb) )
                {
                    return;
                }
                Bridador.BaseOper.FormProgress.SetCurPerc(25);
                Bridador.BaseOper.DebugTool.yDebugStrTime("第二步：生成分割线");
                Bridador.BaseOper.FormProgress.SetTipInfo("狭缝区分割合并（2/4）：生成分割线");
                if( !XcRegSplitUnitOper.CreateSplitLin(pSfclsXc, pSfclsTb, pSp, ref pLinCls))
                {
                    return;
                }
                Bridador.BaseOper.FormProgress.SetCurPerc(50);
                Bridador.BaseOper.DebugTool.yDebugStrTime("第三步：线拓扑成区");
                Bridador.BaseOper.FormProgress.SetTipInfo("狭缝区分割合并（3/4）：线拓扑成区");

                if( !XcRegSplitUnitOper.LinToReg(pLinCls, ref pRegCls) )
                {
                    return;
                }
                // Its output goes into pSfcls1, and the flow continues to the merge regardless.
                XcRegSplitUnitOper.DeleteReg(pSfclsXc, pRegCls, ref pSfcls1);
                Bridador.BaseOper.FormProgress.SetCurPerc(75);
                Bridador.BaseOper.DebugTool.yDebugStrTime("第四步：合并狭缝区");
                Bridador.BaseOper.FormProgress.SetTipInfo("狭缝区分割合并（4/4）：合并狭缝区");
                // bUnion reflects the merge checkbox at the moment of the run.
                if (!XcRegSplitUnitOper.CreateUnionReg(pSfclsXc, pRegCls, pUp, ref m_sfclsResult,bUnion))
                {
                    return;
                }

                Bridador.BaseOper.FormProgress.SetCurPerc(99);
                m_bDone = true;

                Bridador.BaseOper.DebugTool.yDebugStrTime("狭缝区分割合并结束...");
            }
            finally
            {
                // The classes are closed first, then removed by their creation IDs, then the
                // temporary database is freed; this runs on every exit path of the try.
                pSfclsXc.Close();
                pSfclsTb.Close();
                pLinCls.Close();
                pRegCls.Close();
                pSfcls1.Close();

                SFeatureCls.Remove(pDb, iXc);
                SFeatureCls.Remove(pDb, iTb);
                SFeatureCls.Remove(pDb, iLn);
                SFeatureCls.Remove(pDb, iRg);
                SFeatureCls.Remove(pDb, iRg1);

                DataBase.FreeTempDB(pDb);
            }
        }

        /// <summary>
        /// The merge parameters are editable only while automatic merging is on.
        /// </summary>
        private void checkEditUnion_CheckedChanged(object sender, EventArgs e)
        {
            bUnion = checkEditUnion.Checked;
            groupBoxUnionPara.Enabled = checkEditUnion.Checked;
        }
    }
}
