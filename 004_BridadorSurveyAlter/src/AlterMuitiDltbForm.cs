/*
 * Dialog that starts a batch change. The user picks a polygon simple feature class and, unless
 * per-range project names are checked, types one project name. On Begin, PrepareData checks the
 * input and finds the working database through the land-parcel class in the current map. It then
 * copies every range into a new timestamped class stored in GApp.g_bgfwSfcls, recording new-to-old
 * OIDs, creates a failure class, and attaches the range layer to the map group. On success the
 * form hides and raises OnBeginAlterClicked; on failure it rolls everything back, and after a
 * finished change CloseData must be called to release the classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 批量变更：选择变更范围数据(区简单要素类)与项目名称；开始变更时把变更范围拷入工作库的
    /// "批量变更范围"组(GApp.g_bgfwSfcls)，并建记录失败图元的要素类(m_bgcwSfcls)
    /// </summary>
    public class AlterMuitiDltbForm : XtraForm
    {
        public delegate void BeginAlterClickedHandler(AlterMuitiDltbForm form);

        /// <summary>
        /// 点击开始变更且数据准备好后发出(DialogResult 为 OK)
        /// </summary>
        public event BeginAlterClickedHandler OnBeginAlterClicked;

        /// <summary>
        /// 批量变更图层所在的组
        /// </summary>
        public string m_AlterGrpName = "批量变更范围";

        /// <summary>
        /// 统一的项目名称；为空时按每个变更范围的"项目名称"字段分项目
        /// </summary>
        public string _strPrjName = "";

        /// <summary>
        /// 所选的变更范围数据
        /// </summary>
        public SFeatureCls sfclsSeledBGFW = null;

        /// <summary>
        /// 记录变更失败图元的要素类(所选数据的字段加"原变更范围OID")
        /// </summary>
        public SFeatureCls m_bgcwSfcls = null;

        /// <summary>
        /// GApp.g_bgfwSfcls 中的OID -> sfclsSeledBGFW 中的OID
        /// </summary>
        public Dictionary<long, long> NewOldPairs = new Dictionary<long, long>();

        private const string m_strBgfwLyr = "变更范围";
        private const string m_strXmmcFld = "项目名称";
        private bool m_bCheckXmmc = true;
        private ButtonEdit buttonEditData;
        private TextEdit textEditPrjName;

        /// <summary>
        /// 变更类型
        /// </summary>
        public string StrActName { get; private set; }

        /// <param name="strActName">变更类型</param>
        /// <param name="bCheckXmmc">是否校验项目名称(按每个范围的项目名称变更)；否则输入统一的项目名称</param>
        /// <param name="strType">内部变更类型</param>
        public AlterMuitiDltbForm(string strActName, bool bCheckXmmc, string strType)
        {
            StrActName = strActName;
            m_bCheckXmmc = bCheckXmmc;
            // m_bCheckXmmc must already be set here, because InitializeComponent reads it to show
            // or hide the project-name label and box.
            InitializeComponent();
            // With strActName "A" and strType "B" the title is "批量变更:A(B)"; an empty or whitespace
            // strType drops the parentheses.
            Text = string.IsNullOrWhiteSpace(strType) ? "批量变更:" + strActName : string.Format("批量变更:{0}({1})", strActName, strType);
        }

        private void buttonEditData_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The data box is read-only, so this dialog is the only way to fill it. The dialog is
            // disposed whether or not a file was chosen.
            GDBOpenFileDialog dlg = new GDBOpenFileDialog();
            dlg.Title = "选择变更范围数据";
            dlg.Filter = "MapGIS区简单要素类(sfclsr)|sfclsr";
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                buttonEditData.Text = dlg.FileName;
            }
            dlg.Dispose();
        }

        private void buttonBegin_Click(object sender, EventArgs e)
        {
            // PrepareData returns null on success, otherwise a message; anything it created before
            // failing is undone below.
            string strErr = PrepareData();
            if (strErr != null)
            {
                XtraMessageBox.Show(strErr);
                //准备失败：新建的变更范围层不留作历史
                if (GApp.g_bgfwSfcls != null)
                {
                    // The database and class id are read before Close and before the global is
                    // cleared, so the half-built range class can still be removed by id.
                    DataBase db = GApp.g_bgfwSfcls.GDataBase;
                    int iClsId = GApp.g_bgfwSfcls.ClsID;
                    GApp.g_bgfwSfcls.Close();
                    GApp.g_bgfwSfcls = null;
                    if (db != null)
                    {
                        SFeatureCls.Remove(db, iClsId);
                    }
                }
                // g_bgfwSfcls is already null here, so CloseData only detaches the map layer and
                // closes the failure class, deleting it if it has no records.
                CloseData();
                if (sfclsSeledBGFW != null)
                {
                    sfclsSeledBGFW.Close();
                    sfclsSeledBGFW = null;
                }
                return;
            }
            // The prepared classes stay open after the form hides so the handler can use them.
            DialogResult = DialogResult.OK;
            Hide();
            if (OnBeginAlterClicked != null)
            {
                OnBeginAlterClicked(this);
            }
        }

        /// <summary>
        /// 检查所选数据并建立变更范围层与失败图元层，返回错误信息，成功返回null
        /// </summary>
        private string PrepareData()
        {
            // Cheap input checks come first, so a missing path or name fails before any data is
            // opened.
            string strUrl = buttonEditData.Text.Trim();
            if (strUrl == "")
                return "请选择变更范围数据";

            // In per-range mode the single name is cleared, so each range's project-name field is
            // used instead.
            _strPrjName = m_bCheckXmmc ? "" : textEditPrjName.Text.Trim();
            if (!m_bCheckXmmc && _strPrjName == "")
                return "请输入项目名称";

            // The new instance is stored in the field even if Open fails, so the failure path in
            // buttonBegin_Click closes it.
            sfclsSeledBGFW = new SFeatureCls();
            if (!sfclsSeledBGFW.Open(strUrl) || sfclsSeledBGFW.Count == 0)
                return "打开变更范围数据失败或数据为空";
            if (sfclsSeledBGFW.GeomType != GeomType.Reg)
                return "变更范围数据应为区要素类";
            if (m_bCheckXmmc)
            {
                MultiAlterDataCheck dataCheck = new MultiAlterDataCheck();
                if (!dataCheck.CheckExistBGXMFeild(sfclsSeledBGFW, m_strXmmcFld))
                    return "变更范围数据缺少[项目名称]字段";
                if (dataCheck.CheckXmmcExistNull(strUrl))
                    return "变更范围数据的[项目名称]存在空值";
            }

            //工作库：当前地图地类图斑所在的库
            Map curMap = BaseGlobalOper.bridadorGetCurMap();
            SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(curMap, AlterCommonOper.ModifyLyrName(FN_LNDUSE_MG.strDltb), true);
            DataBase db = sfclsDltb == null ? null : sfclsDltb.GDataBase;
            if (db == null)
                return "获取当前地图中地类图斑所在的数据库失败";

            // A result of 0 or less is treated as no dataset, and one is created with the selected
            // data's spatial reference.
            int iDsId = db.XClsIsExist(XClsType.Fds, GApp.strDsName);
            if (iDsId <= 0)
            {
                iDsId = db.CreateFds(GApp.strDsName, sfclsSeledBGFW.SrID);
            }
            // The timestamp is accurate to the second, so runs in different seconds get distinct
            // class names.
            string strTime = DateTime.Now.ToString("yyyyMMddHHmmss");

            //变更范围(新OID)
            SFeatureCls sfclsBgfw = new SFeatureCls(db);
            if (sfclsBgfw.Create(m_strBgfwLyr + "_" + strTime, GeomType.Reg, iDsId, sfclsSeledBGFW.SrID, sfclsSeledBGFW.Fields) <= 0)
                return "创建变更范围层失败";
            // The global is set before copying, so a failed copy is removed by the rollback in
            // buttonBegin_Click.
            GApp.g_bgfwSfcls = sfclsBgfw;
            NewOldPairs.Clear();
            RecordSet rcdSet = sfclsSeledBGFW.Select(new QueryDef());
            rcdSet.MoveFirst();
            while (!rcdSet.IsEOF)
            {
                // Geometry, attributes and info are copied; each new OID is mapped back to the
                // source record's CurrentID.
                long lNewOid = sfclsBgfw.Append(rcdSet.Geometry, rcdSet.Att, rcdSet.Info);
                if (lNewOid <= 0)
                    return "拷贝变更范围失败";
                NewOldPairs[lNewOid] = rcdSet.CurrentID;
                rcdSet.MoveNext();
            }
            rcdSet.Dispose();

            //失败图元
            Fields fldsErr = sfclsSeledBGFW.Fields.Clone();
            if (fldsErr.FindField("原变更范围OID") < 0)
            {
                fldsErr.AppendField(new Field() { FieldName = "原变更范围OID", FieldType = FieldType.Str, MskLength = 20, FieldLength = 20 });
            }
            m_bgcwSfcls = new SFeatureCls(db);
            if (m_bgcwSfcls.Create("批量变更失败_" + strTime, GeomType.Reg, iDsId, sfclsSeledBGFW.SrID, fldsErr) <= 0)
                return "创建变更失败图元层失败";

            //放入地图的批量变更组
            if (curMap != null)
            {
                MapLayer lyrBgfw = null;
                GroupLayer grpLyr = BaseMapOper.bridadorMapGetGroupLayer(curMap, m_AlterGrpName);
                // An existing range layer in the group is repointed (detach, set URL, reconnect)
                // rather than duplicated; otherwise a new layer is appended to the group.
                if (grpLyr != null)
                {
                    lyrBgfw = BaseMapOper.bridadorMapGetLayer(grpLyr, m_strBgfwLyr);
                }
                if (lyrBgfw == null)
                {
                    lyrBgfw = BaseMapOper.bridadorAppendSFclsLyr(curMap, m_AlterGrpName, sfclsBgfw.URL, m_strBgfwLyr);
                }
                else
                {
                    lyrBgfw.DetachData();
                    lyrBgfw.URL = sfclsBgfw.URL;
                    lyrBgfw.ConnectData();
                }
                if (lyrBgfw == null)
                    return "变更范围加入地图失败";
            }
            DebugTool.yDebugStr(string.Format("批量变更范围准备完成:{0}个", NewOldPairs.Count));
            return null;
        }

        /// <summary>
        /// 变更结束：移去地图中的变更范围层，关闭变更范围与失败图元层(没有失败图元时删去该层)
        /// </summary>
        public void CloseData()
        {
            // The layer is detached before it is removed from its group.
            GroupLayer grpLyr = BaseGlobalOper.bridadorMapCurGetGroupLayer(m_AlterGrpName);
            MapLayer lyrBgfw = grpLyr == null ? null : BaseMapOper.bridadorMapGetLayer(grpLyr, m_strBgfwLyr);
            if (lyrBgfw != null)
            {
                lyrBgfw.DetachData();
                grpLyr.Remove(lyrBgfw);
            }
            if (GApp.g_bgfwSfcls != null)
            {
                // The range class is closed but not removed, so it stays in the database.
                GApp.g_bgfwSfcls.Close();
                GApp.g_bgfwSfcls = null;
            }
            if (m_bgcwSfcls != null)
            {
                DataBase db = m_bgcwSfcls.GDataBase;
                // Count and ClsID are read before Close, and the failure class is deleted only
                // when it recorded no failures.
                bool bEmpty = m_bgcwSfcls.Count == 0;
                int iClsId = m_bgcwSfcls.ClsID;
                m_bgcwSfcls.Close();
                if (bEmpty && db != null)
                {
                    SFeatureCls.Remove(db, iClsId);
                }
                // GApp.g_resultSfcls is cleared only when it refers to this same object.
                if (GApp.g_resultSfcls == m_bgcwSfcls)
                {
                    GApp.g_resultSfcls = null;
                }
                m_bgcwSfcls = null;
            }
        }

        /// <summary>
        /// Controls are built in code. Cancel just closes the form, so DialogResult is not OK and
        /// OnBeginAlterClicked is not raised.
        /// </summary>
        private void InitializeComponent()
        {
            LabelControl labelData = new LabelControl() { Text = "变更范围数据:", Location = new Point(12, 18) };
            LabelControl labelPrj = new LabelControl() { Text = "项目名称:", Location = new Point(12, 52) };
            buttonEditData = new ButtonEdit() { Location = new Point(100, 15), Size = new Size(340, 21) };
            buttonEditData.Properties.ReadOnly = true;
            buttonEditData.ButtonClick += buttonEditData_ButtonClick;
            textEditPrjName = new TextEdit() { Location = new Point(100, 49), Size = new Size(340, 21) };
            labelPrj.Visible = textEditPrjName.Visible = !m_bCheckXmmc;
            SimpleButton buttonBegin = new SimpleButton() { Text = "开始变更", Location = new Point(260, 85), Size = new Size(80, 25) };
            buttonBegin.Click += buttonBegin_Click;
            SimpleButton buttonCancel = new SimpleButton() { Text = "取消", Location = new Point(360, 85), Size = new Size(80, 25) };
            buttonCancel.Click += (s, e) => Close();

            this.Controls.AddRange(new Control[] { labelData, labelPrj, buttonEditData, textEditPrjName, buttonBegin, buttonCancel });
            this.ClientSize = new Size(455, 125);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
