/*
 * A dialog that shows and edits attribute records through one EntityProUserCtrl per tab. Tab 0
 * ("宗地") is built by the constructors. Tabs 1 ("界址点") and 2 ("界址线") stay hidden until SetJzdPage
 * or SetJzxPage fills and reveals them. With the bEdit constructor, each focus change on tab 0
 * runs a spatial search for features in the "界址点" and "界址线" layers and refills tabs 1 and 2. The
 * Save button calls ModifyAtt on every control that exists, then either closes with OK or, after
 * SetModelNotAlter, reports the result in a message box. Closing stops map flashing and deletes a
 * temporary XML file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

using Bridador.BaseGisOper;
using Bridador.BaseRightManage;
using Bridador.AutoCadOutProcess;

using System.IO;

namespace Bridador.SurveyAlter
{
    public class AttForm_ZD : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnTF;
        private DevExpress.XtraEditors.SimpleButton btnQLR;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
        #region
        /// <summary>
        /// Layer parameters for each tab, kept so each control can be rebuilt with the same list.
        /// </summary>
        private List<LyrParm> m_parmList_zd = new List<LyrParm>();
        private List<LyrParm> m_parmList_jzd = new List<LyrParm>();
        private List<LyrParm> m_parmList_jzx = new List<LyrParm>();
        /// <summary>
        /// The controls stay null until their tab is built, so the save paths check tabs 1 and 2
        /// for null before using them.
        /// </summary>
        EntityProUserCtrl entityCtrl_zd = null;
        EntityProUserCtrl entityCtrl_jzd = null;
        EntityProUserCtrl entityCtrl_jzx = null;
        /// <summary>
        /// OID lists handed to each control; any of them may be null, and the second constructor
        /// always leaves the tab 0 list null.
        /// </summary>
        private List<Int64> _listOid_zd = null;
        private List<Int64> _listOid_jzd = null;
        private List<Int64> _listOid_jzx = null;
        /// <summary>
        /// Passed unchanged to every EntityProUserCtrl this form creates; only the first
        /// constructor can set it to false.
        /// </summary>
        private bool m_bJumptoRcd = true;
        /// <summary>
        /// Set only through SetQLRLyr; btnQLR_Click shows an error and stops while it is null.
        /// </summary>
        private MG_LayerInfo m_lyrInfoQLR = null;


        /// <summary>
        /// Passed to every control, and also decides the AllowModifyAtt environment variable set
        /// before the "权利人扩展表" dialog opens.
        /// </summary>
        private bool m_bEdit = true;

        /// <summary>
        /// Set by SetModelNotAlter; routes btnSave_Click to QuerySave, which shows a message
        /// instead of closing.
        /// </summary>
        private bool bQueryMod = false;

        /// <summary>
        /// Forwarded to each control through SetIsModifyPro, but only on the normal save path;
        /// QuerySave does not forward it.
        /// </summary>
        private bool m_bModifyPro = false;
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parmList"></param>
        /// <param name="bJumptoRcd"></param>
        /// <param name="listOid"></param>
        public AttForm_ZD(List<LyrParm> parmList, bool bJumptoRcd = true, List<Int64> listOid = null)
        {
            // Stored before InitializeComponent because InitZD reads these fields when it builds
            // the tab 0 control.
            this._listOid_zd = listOid;

            this.m_parmList_zd = parmList;
            this.m_bJumptoRcd = bJumptoRcd;

            // Must run before InitZD, since the tab pages that receive the control are created
            // here.
            InitializeComponent();

            InitZD();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parmList"></param>
        public AttForm_ZD( bool bEdit, List<LyrParm> parmList)
        {
            m_parmList_zd = parmList;
            m_bEdit = bEdit;

            InitializeComponent();


            // Unlike InitZD, this path subscribes to FocusedOIDChanged, so only dialogs built with
            // this constructor refill the boundary tabs automatically. The handler is attached
            // before InitData, so any focus change raised while loading also reaches it.
            entityCtrl_zd = new EntityProUserCtrl(m_parmList_zd, m_bJumptoRcd, m_bEdit, _listOid_zd);
            entityCtrl_zd.Dock = DockStyle.Fill;
            entityCtrl_zd.FocusedOIDChanged += EntityCtrl_zd_FocusedOIDChanged;
            this.xtraTabPage1.Controls.Add(entityCtrl_zd);
            entityCtrl_zd.InitData();

            setBtnVisible();
        }
        /// <summary>
        /// 设置界址点页
        /// </summary>
        /// <param name="parmList"></param>
        public void SetJzdPage(List<LyrParm> parmList, List<Int64> listOid = null)
        {
            // The designer hides this page, and calling this method is the only way the form
            // reveals it.
            xtraTabPage2.PageVisible = true;

            this.m_parmList_jzd = parmList;
            this._listOid_jzd = listOid;
            entityCtrl_jzd = new EntityProUserCtrl(m_parmList_jzd, m_bJumptoRcd, m_bEdit, _listOid_jzd);
            entityCtrl_jzd.Dock = DockStyle.Fill;
            // Clearing first keeps repeated calls, one per focus change, from stacking controls on
            // the page.
            this.xtraTabPage2.Controls.Clear();
            this.xtraTabPage2.Controls.Add(entityCtrl_jzd);
            entityCtrl_jzd.InitData();
        }

        /// <summary>
        /// 设置界址线页
        /// </summary>
        /// <param name="parmList"></param>
        public void SetJzxPage(List<LyrParm> parmList, List<Int64> listOid = null)
        {
            // Same steps as SetJzdPage, applied to the third tab.
            xtraTabPage3.PageVisible = true;

            this.m_parmList_jzx = parmList;
            this._listOid_jzx = listOid;
            entityCtrl_jzx = new EntityProUserCtrl(m_parmList_jzx, m_bJumptoRcd, m_bEdit, _listOid_jzx);
            entityCtrl_jzx.Dock = DockStyle.Fill;
            this.xtraTabPage3.Controls.Clear();
            this.xtraTabPage3.Controls.Add(entityCtrl_jzx);
            entityCtrl_jzx.InitData();
        }
        /// <summary>
        /// 设置页面的标题
        /// </summary>
        /// <param name="index"></param>
        /// <param name="caption"></param>
        public void SetPageCaption(int index, string caption)
        {
            // An out-of-range index is ignored. For example, with the three designer pages, index
            // 3 changes nothing.
            if (this.xtraTabControl1.TabPages.Count > index)
            {
                this.xtraTabControl1.TabPages[index].Text= caption;
            }
        }
        /// <summary>
        /// 初始化宗地
        /// </summary>
        private void InitZD()
        {
            // This constructor path does not subscribe to focus changes, so tabs 1 and 2 only
            // change when a caller sets them.
            entityCtrl_zd = new EntityProUserCtrl(m_parmList_zd, m_bJumptoRcd, m_bEdit, _listOid_zd);
            entityCtrl_zd.Dock = DockStyle.Fill;
            this.xtraTabPage1.Controls.Add(entityCtrl_zd);
            entityCtrl_zd.InitData();
            // The designer selects tab 0, so the "权利人扩展表" button shows as long as that page's
            // caption is still "宗地".
            setBtnVisible();
        }
        /// <summary>
        /// 设置权利人要素类
        /// </summary>
        /// <param name="lyrInfoQLR"></param>
        public void SetQLRLyr(MG_LayerInfo lyrInfoQLR)
        {
            m_lyrInfoQLR = lyrInfoQLR;
        }
        /// <summary>
        /// 确定修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Query mode saves in place and keeps the dialog open.
            if (bQueryMod)
            {
                QuerySave();
            }
            else
            {
                if (entityCtrl_zd == null)
                {
                    return;
                }
                //判断是否处于属性修改状态
                {
                    entityCtrl_zd.SetIsModifyPro(m_bModifyPro);
                    // Only tab 0's result decides whether the dialog closes; the results for tabs
                    // 1 and 2 are ignored here.
                    bool bOk = entityCtrl_zd.ModifyAtt();
                    if (entityCtrl_jzd != null)
                    {
                        entityCtrl_jzd.SetIsModifyPro(m_bModifyPro);
                        entityCtrl_jzd.ModifyAtt();

                    }
                    if (entityCtrl_jzx != null)
                    {
                        entityCtrl_jzx.SetIsModifyPro(m_bModifyPro);
                        entityCtrl_jzx.ModifyAtt();

                    }
                        // If tab 0 fails, the dialog stays open, but tabs 1 and 2 have already
                        // been saved by then.
                        if (!bOk)
                        return;
                    this.Close();
                    this.DialogResult = DialogResult.OK;
                }
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// 统赋
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTF_Click(object sender, EventArgs e)
        {
            // The index matches the designer page order: 0 is "宗地", 1 is "界址点", 2 is "界址线".
            if (this.xtraTabControl1.SelectedTabPageIndex == 0)
            {
                entityCtrl_zd.SetTfInfo();
            }
            else if (this.xtraTabControl1.SelectedTabPageIndex == 1)
            {
                entityCtrl_jzd.SetTfInfo();
            }
            else if (this.xtraTabControl1.SelectedTabPageIndex == 2)
            {
                entityCtrl_jzx.SetTfInfo();
            }
        }
        /// <summary>
        /// 关闭闪烁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntityPropertiesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The current map control can be null, for example when no map is open, so flashing is
            // stopped only when a map exists.
            MapControl tempMap = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (tempMap != null)
            {
                tempMap.EndFlash();
            }
            // The file is deleted on every close, whether the dialog was confirmed or cancelled.
            string strHouseOfBDCPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath() + "\\temp\\HasHousesOfBDC.xml";
            if (File.Exists(strHouseOfBDCPath))
            {
                File.Delete(strHouseOfBDCPath);
            }
        }

        /// <summary>
        /// 设置模式为不可编辑
        /// </summary>
        public void SetModelNotAlter()
        {
            // Hides the save and fill-all buttons and switches btnSave_Click to the QuerySave
            // path.
            bQueryMod = true;
            btnTF.Visible = false;
            btnSave.Visible = false;
        }
        /// <summary>
        /// 设置是否处于属性修改状态
        /// </summary>
        /// <param name="bModifyPro"></param>
        public void SetIsModifyPro(bool bModifyPro)
        {
            // Takes effect only if called before Save is pressed, because btnSave_Click reads the
            // flag at that moment.
            m_bModifyPro = bModifyPro;
        }

        #region 查询状态属性直接保存方法
        /// <summary>
        /// 查询是直接保存 
        /// </summary>
        private void QuerySave()
        {
            if (entityCtrl_zd == null)
            {
                return;
            }
            // Every control is saved, and the message reports success only if all of them
            // were saved.
            bool bOk = entityCtrl_zd.ModifyAtt();
            if (entityCtrl_jzd != null)
            {
                bOk &= entityCtrl_jzd.ModifyAtt();
            }
            if (entityCtrl_jzx != null)
            {
                bOk &= entityCtrl_jzx.ModifyAtt();
            }
            // A single combined flag decides the message, so one failing tab gives the failure
            // text even if the others saved.
            if (!bOk)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("修改属性值失败！");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("修改属性值成功！");
            }
        }
        #endregion

        /// <summary>
        /// 权利人扩展表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQLR_Click(object sender, EventArgs e)
        {
            // Both the missing layer and its missing object class lead to the same error message.
            if (m_lyrInfoQLR == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("获取对象类【{0}】失败!", "权利人扩展表"));
                return;
            }
            ObjectCls fcls = m_lyrInfoQLR.TmpOCls;
            if (fcls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("获取对象类【{0}】失败!", "权利人扩展表"));
                return;
            }
            // The values come from the record currently focused on tab 0.
            object objCode = entityCtrl_zd.GetCurAtt("宗地代码");
            string zddm = objCode.ToString();
            object objBSM = entityCtrl_zd.GetCurAtt("标识码");
            string strBSM = objBSM.ToString();

            //获取当前宗地的权利人
            string expStr = string.Format("{0} ='{1}'", "宗地标识码", strBSM);
            // For example, a "标识码" of 42 gives the filter "宗地标识码 ='42'", which selects this
            // record's rows from the "权利人扩展表" class.
            System.Collections.Generic.List<long> listOid = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(fcls, expStr);

            LyrParm parmZD = new LyrParm("权利人扩展表", fcls, listOid, null, "", "", "");
            List<LyrParm> parmList = new List<LyrParm>();
            parmList.Add(parmZD);

            // Sets a process-wide environment variable that follows m_bEdit; it stays set after
            // the child dialog closes.
            if (m_bEdit)
                Environment.SetEnvironmentVariable("AllowModifyAtt", "true");

            else
                Environment.SetEnvironmentVariable("AllowModifyAtt", "false");

            // Opens modally and passes both the "宗地代码" value and the "标识码" value to the child
            // form.
            AttForm_QLR fmAttShow_QLR = new AttForm_QLR(parmList);
            fmAttShow_QLR.StrZZDM = zddm;
            fmAttShow_QLR.StrBSM = strBSM;
            fmAttShow_QLR.ShowDialog();
        }

        #region 选择不同页面，设置按钮可见性及关联要素
        private void xtraTabControl1_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            setBtnVisible();
        }
        private void setBtnVisible()
        {
            // SelectedTabPageIndex is -1 when no page is selected; in that case the button is
            // hidden.
            if (xtraTabControl1.SelectedTabPageIndex >= 0)
            {
                // The check uses the caption, not the index, so renaming tab 0 with SetPageCaption
                // also hides the button.
                if (xtraTabControl1.TabPages[xtraTabControl1.SelectedTabPageIndex].Text == "宗地")
                {
                    btnQLR.Visible = true;
                    return;
                }
            }

            btnQLR.Visible = false;
        }

        /// <summary>
        /// 焦点改变
        /// </summary>
        private void EntityCtrl_zd_FocusedOIDChanged(DataRow dataRow)
        {
            // Each layer is looked up by name in the current map; a missing "界址点" or "界址线" layer
            // skips that tab.
            SFeatureCls fcls_ZD = BaseGlobalOper.bridadorMapCurGetSfcls("宗地");
            SFeatureCls fcls_JZD = BaseGlobalOper.bridadorMapCurGetSfcls("界址点");
            SFeatureCls fcls_JZX = BaseGlobalOper.bridadorMapCurGetSfcls("界址线");

            string expStr =string.Format("OID = {0}", dataRow["OID"]);
            // The focused row must have an "OID" column; if its geometry is missing, neither tab
            // is refreshed.
            IGeometry geom = fcls_ZD.GetGeometry(Convert.ToInt64(dataRow["OID"]));
            if (geom == null)
                return;

            if (fcls_JZD != null)
            {
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.Static;
                // Static cursor with a spatial "Continas" query against the parcel geometry.
                queryDef.SetSpatial(geom, SpaQueryMode.Continas);
                RecordSet rs = fcls_JZD.Select(queryDef);
                // An empty result leaves tab 1 showing the previous record's points.
                if ((rs != null) && (rs.MoveFirst()))
                {
                    List<long> listOid = new List<long>();
                    while (!rs.IsEOF)
                    {
                        listOid.Add(rs.CurrentID);
                        rs.MoveNext();
                    }
                    // Releases the recordset once all IDs are collected.
                    rs.Detach();

                    if(listOid.Count>0)
                    {
                        LyrParm jzdParm = new LyrParm("界址点", fcls_JZD, listOid, "", "", "", "");
                        List<LyrParm> jzd_parmList = new List<LyrParm>();
                        jzd_parmList.Add(jzdParm);
                        SetJzdPage(jzd_parmList);
                    }
                }
            }

            if (fcls_JZX != null)
            {
                // The native filter takes class handles, so the parcel geometry is first copied
                // into a one-feature region class in a temporary database, using the parcel
                // layer's fields.
                DataBase db = DataBase.OpenTempDB();

                SFeatureCls fcls_Temp = new SFeatureCls(db);
                if (fcls_Temp.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, fcls_ZD.Fields) > 0)
                {
                    if (fcls_Temp.Append(geom, null, null) > 0)
                    {
                        if (fcls_Temp.Count > 0)
                        {
                            // The result buffer holds the match count in element 0 and the OIDs
                            // after it, as the loop below reads it. Its size allows every feature
                            // in the "界址线" layer to match. For example, {2, 15, 22, …} yields OIDs
                            // 15 and 22.
                            long[] p_JzxList = new long[fcls_JZX.Count + 2];
                            AlterCPlusOper.bridadorFilterCommFun(fcls_JZX.Handle, fcls_Temp.Handle, "", "", 16, 0.00001, p_JzxList);

                            List<Int64> listOid = new List<Int64>();
                            for (int i = 0; i < p_JzxList[0]; i++)
                            {
                                listOid.Add(p_JzxList[i + 1]);
                            }

                            // Unlike tab 1, tab 2 is refreshed even when the list is empty,
                            // clearing the previous lines.
                            LyrParm jzxParm = new LyrParm("界址线", fcls_JZX, listOid, "", "", "", "");
                            List<LyrParm> jzx_parmList = new List<LyrParm>();
                            jzx_parmList.Add(jzxParm);
                            SetJzxPage(jzx_parmList);
                        }
                    }
                    // The temporary class is closed only if it was created; the temporary database
                    // is freed below in either case.
                    fcls_Temp.Close();
                }
                MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
            }
        }
        #endregion

        private void AttForm_ZD_Load(object sender, EventArgs e)
        {//当前页是界址点和界址线时，权利人按钮不显示
            if (xtraTabControl1.TabPages.Count > 0)
            {
                // The designer names page 0 "宗地", so this check only matters after SetPageCaption
                // has renamed it.
                if (xtraTabControl1.TabPages[0].Text == "界址点"
                ||
                xtraTabControl1.TabPages[0].Text == "界址线"
                )//存在界址点页 或者 存在界址线页 不显示权利人按钮
                {
                    btnQLR.Visible = false;
                }

            }          
        }

        /// <summary>
        /// Disposes the designer component container, if any, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Pages 2 and 3 start hidden, page 1 starts selected, and the Click,
        /// SelectedPageChanged, Load and FormClosed handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnTF = new DevExpress.XtraEditors.SimpleButton();
            this.btnQLR = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl1.Controls.Add(this.xtraTabControl1);
            this.panelControl1.Location = new System.Drawing.Point(2, 1);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(504, 575);
            this.panelControl1.TabIndex = 0;
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(2, 2);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(500, 571);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2,
            this.xtraTabPage3});
            this.xtraTabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(494, 544);
            this.xtraTabPage1.Text = "宗地";
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.PageVisible = false;
            this.xtraTabPage2.Size = new System.Drawing.Size(494, 544);
            this.xtraTabPage2.Text = "界址点";
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.PageVisible = false;
            this.xtraTabPage3.Size = new System.Drawing.Size(494, 544);
            this.xtraTabPage3.Text = "界址线";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSave.Location = new System.Drawing.Point(368, 582);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(59, 22);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "确定";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Location = new System.Drawing.Point(433, 582);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 22);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnTF
            // 
            this.btnTF.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnTF.Location = new System.Drawing.Point(12, 582);
            this.btnTF.Name = "btnTF";
            this.btnTF.Size = new System.Drawing.Size(59, 22);
            this.btnTF.TabIndex = 3;
            this.btnTF.Text = "统赋";
            this.btnTF.Click += new System.EventHandler(this.btnTF_Click);
            // 
            // btnQLR
            // 
            this.btnQLR.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnQLR.Location = new System.Drawing.Point(77, 582);
            this.btnQLR.Name = "btnQLR";
            this.btnQLR.Size = new System.Drawing.Size(104, 22);
            this.btnQLR.TabIndex = 4;
            this.btnQLR.Text = "权利人扩展表";
            this.btnQLR.Click += new System.EventHandler(this.btnQLR_Click);
            // 
            // AttForm_ZD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(504, 612);
            this.Controls.Add(this.btnQLR);
            this.Controls.Add(this.btnTF);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttForm_ZD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "属性对话框";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EntityPropertiesForm_FormClosed);
            this.Load += new System.EventHandler(this.AttForm_ZD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
   } 
}
