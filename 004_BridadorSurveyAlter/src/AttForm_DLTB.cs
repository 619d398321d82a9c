/*
 * Hosts an attribute-editing dialog for vector layer records. The constructors prune the combo-box
 * code lists in each layer's field-info dictionary, and the Load handler narrows them further by
 * m_enumAddDLTBType, reads the AllowModifyAtt environment variable and builds a UCAttCtrl_DLTB
 * over m_parmList. The FldInfo objects are changed in place, so the LyrParm list is shared by the
 * caller, this form and the hosted control. Before the control writes rows back it raises
 * BeforeUpDateSfcls, which this form answers by checking each row with DLTBAttCheck and listing
 * any errors. The setters must run after construction and before Load, and extra buttons compute a
 * slope level by area-weighted overlay and a "线状地物宽度" value for the focused record.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.DcMainUI;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// The buttons are created by InitializeComponent at the end of each constructor, while
    /// entityCtrl only exists once the Load event has run; button handlers therefore act only on a
    /// loaded form.
    /// </summary>
    public class AttForm_DLTB : XtraForm
    {
        /// <summary>
        /// Built in EntityPropertiesfrm_Load from m_parmList and placed in panelControl1; it stays
        /// null until then.
        /// </summary>
        private UCAttCtrl_DLTB entityCtrl;
        /// <summary>
        /// Created only when a layer named "地类图斑" (first constructor) or "变更范围" (second
        /// constructor) is found, and left null otherwise. When several layers match, the last one
        /// wins. A null controller means DLTBAttCheck keeps only its own code checks, and
        /// btnXzdwkdCal_Click refuses to compute.
        /// </summary>
        private AttAlterController m_attAlterController;
        private PanelControl panelControl1;
        private SimpleButton btnSave;
        private SimpleButton btnCancel;
        private SimpleButton btnTF;
        private SimpleButton btnEvaPD;
        private SimpleButton btnEditRegion;
        private TextEdit textEditPDJ;
        private SimpleButton btnXzdwkdCal;
        /// <summary>
        /// Layer parameters handed to the hosted control; their FldInfo combo lists are filtered in
        /// place by the constructors, Load and Set0601Spatial.
        /// </summary>
        private List<LyrParm> m_parmList = new List<LyrParm>();
        /// <summary>
        /// Forwarded unchanged to the UCAttCtrl_DLTB constructor.
        /// </summary>
        private bool m_bJumptoRcd = true;
        /// <summary>
        /// Record ids forwarded unchanged to the UCAttCtrl_DLTB constructor.
        /// </summary>
        private List<long> _listOid = null;
        /// <summary>
        /// Slope layer used by btnEvaPD_Click. It is either supplied through SetSfClsPDT or looked
        /// up by layer name on the first click and then kept for later clicks.
        /// </summary>
        private SFeatureCls m_sfclsPDT = null;
        /// <summary>
        /// Stored by SetSClsNYDDJ.
        /// </summary>
        private SFeatureCls m_sfclsGDZLDJ = null;
        /// <summary>
        /// Chooses which code filter Load applies to the "地类编码" and "地类名称" lists, and which code
        /// check DLTBAttCheck runs at save time; Unknown is the default.
        /// </summary>
        private EnumAddDLTBType m_enumAddDLTBType = EnumAddDLTBType.Unknown;
        /// <summary>
        /// Field-name list passed as the last argument to UCAttCtrl_DLTB. It stays null unless
        /// Set0601Spatial fills it, and in query mode Load replaces it with a new empty list.
        /// </summary>
        private List<string> listFldMod = null;
        /// <summary>
        /// Set only by Set0601Spatial. It adds the label text in Load, keeps btnEvaPD hidden on
        /// tree focus changes and turns on the row scan in CheckFldValue.
        /// </summary>
        private bool IsUpdate0601 = false;
        /// <summary>
        /// First "地类图斑" layer, assigned only by Set0601Spatial; CheckFldValue reads its DataTable
        /// and skips the scan while it is null.
        /// </summary>
        private LyrParm m_lyrParmDltb = null;
        /// <summary>
        /// Passed to entityCtrl.SetIsModifyPro just before ModifyAtt in btnSave_Click.
        /// </summary>
        private bool m_bModifyPro = false;
        /// <summary>
        /// Set by SetModelNotAlter. Load reads it to build the control in query mode, and
        /// btnSave_Click reads it to route to QuerySave.
        /// </summary>
        private bool bQueryMod = false;
        private IContainer components = null;

        /// <summary>
        /// For every layer named "地类图斑" this creates the controller, installs a fresh "扣除地类编码"
        /// field description and prunes the combo items of four fields. InitializeComponent runs
        /// only after this loop, so no control exists while the lists are rewritten.
        /// </summary>
        public AttForm_DLTB(List<LyrParm> parmList, bool bJumptoRcd = true, List<long> listOid = null)
        {
            _listOid = listOid;
            m_parmList = parmList;
            m_bJumptoRcd = bJumptoRcd;
            foreach (LyrParm lyParm in parmList)
            {
                if (lyParm.m_LayerName == "地类图斑")
                {
                    m_attAlterController = new AttAlterController(lyParm.m_LayerName);

                    // ModifyCmbFldInfo is called once cmbInfo is set, so the new combo content is
                    // applied before the FldInfo is stored.
                    FldInfo fldInfo = GetFldInfoKCDLBM();
                    fldInfo.ModifyCmbFldInfo();

                    // Remove comes first because Dictionary.Add throws on an existing key.
                    // Together the two calls replace the entry, or insert it when the layer had no
                    // such field (Remove then just returns false).
                    lyParm.m_FldsInfo.m_dicFldName2Info.Remove("扣除地类编码");
                    lyParm.m_FldsInfo.m_dicFldName2Info.Add("扣除地类编码", fldInfo);

                    //地类编码

                    FldInfo newFldInfo = null;
                    // TryGetValue sets newFldInfo to null when the field is absent, which skips
                    // the whole block for layers without it.
                    lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                    if (newFldInfo != null)
                    {
                        CC_Fld newFldCbo = newFldInfo.cmbInfo;
                        List<CmbContent> newList = newFldCbo.m_list;
                        List<CmbContent> newListD = new List<CmbContent>();
                        // Keeps only items whose strCode passes JudgeIsCodeLegal, in their
                        // original order. If none pass, the combo ends up with an empty list
                        // rather than the old one.
                        foreach (CmbContent item in newList)
                        {
                            if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                continue;
                            newListD.Add(item);
                        }
                        // The pruned list is written back through cmbInfo before ModifyCmbFldInfo
                        // runs, so the refresh sees the filtered items.
                        newFldCbo.m_list = newListD;
                        newFldInfo.cmbInfo = newFldCbo;
                        newFldInfo.ModifyCmbFldInfo();
                        lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类编码");
                        lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类编码", newFldInfo);

                    }

                    //地类名称

                    FldInfo newFldInfo2 = null;
                    lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类名称", out newFldInfo2);
                    if (newFldInfo2 != null)
                    {
                        CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                        List<CmbContent> newList = newFldCbo.m_list;
                        List<CmbContent> newListD = new List<CmbContent>();
                        foreach (CmbContent item in newList)
                        {
                            if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                continue;
                            newListD.Add(item);
                        }
                        newFldCbo.m_list = newListD;
                        newFldInfo2.cmbInfo = newFldCbo;
                        newFldInfo2.ModifyCmbFldInfo();
                        lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类名称");
                        lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类名称", newFldInfo2);

                    }

                    //耕地类型

                    FldInfo newFldInfo3 = null;
                    // "耕地类型" is the one field filtered with JudgeIsGdlxLegal instead of
                    // JudgeIsCodeLegal.
                    lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("耕地类型", out newFldInfo3);
                    if (newFldInfo3 != null)
                    {
                        CC_Fld newFldCbo = newFldInfo3.cmbInfo;
                        List<CmbContent> newList = newFldCbo.m_list;
                        List<CmbContent> newListD = new List<CmbContent>();
                        foreach (CmbContent item in newList)
                        {
                            if (BaseDLBMOper.JudgeIsGdlxLegal(item.strCode) == false)
                                continue;
                            newListD.Add(item);
                        }
                        newFldCbo.m_list = newListD;
                        newFldInfo3.cmbInfo = newFldCbo;
                        newFldInfo3.ModifyCmbFldInfo();
                        lyParm.m_FldsInfo.m_dicFldName2Info.Remove("耕地类型");
                        lyParm.m_FldsInfo.m_dicFldName2Info.Add("耕地类型", newFldInfo3);

                    }


                    //城镇村属性码

                    FldInfo newFldInfo4 = null;
                    // "城镇村属性码" is pruned with the same JudgeIsCodeLegal test as the land codes;
                    // Set0601Spatial later narrows this list again.
                    lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("城镇村属性码", out newFldInfo4);
                    if (newFldInfo4 != null)
                    {
                        CC_Fld newFldCbo = newFldInfo4.cmbInfo;
                        List<CmbContent> newList = newFldCbo.m_list;
                        List<CmbContent> newListD = new List<CmbContent>();
                        foreach (CmbContent item in newList)
                        {
                            if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                continue;
                            newListD.Add(item);
                        }
                        newFldCbo.m_list = newListD;
                        newFldInfo4.cmbInfo = newFldCbo;
                        newFldInfo4.ModifyCmbFldInfo();
                        lyParm.m_FldsInfo.m_dicFldName2Info.Remove("城镇村属性码");
                        lyParm.m_FldsInfo.m_dicFldName2Info.Add("城镇村属性码", newFldInfo4);

                    }
                }
            }
            // Must come last, because the designer fields used by Set0601Spatial and
            // SetModelNotAlter are only assigned here.
            InitializeComponent();
        }

        #region 为更新0601添加的

        /// <summary>
        /// 仅仅可以修改 城镇村属性码,并隐藏其他计算按钮
        /// </summary>
        public void Set0601Spatial()
        {
            // Switches the form into a mode where the field list passed to the control and the
            // save check revolve around "城镇村属性码". It must be called before the form loads, because
            // Load reads IsUpdate0601 and listFldMod when it builds entityCtrl.
            IsUpdate0601 = true;
            if (listFldMod == null)
                listFldMod = new List<string>();
            // Clearing makes a repeated call rebuild the list instead of appending the same names
            // twice.
            listFldMod.Clear();
            if (m_parmList != null)
            {
                // Only the first layer named "地类图斑" is used. Without one, listFldMod stays empty
                // and m_lyrParmDltb stays null, so CheckFldValue reports nothing, but the buttons
                // below are still hidden.
                List<LyrParm> lyrlist = m_parmList.Where(x => x.m_LayerName == "地类图斑").ToList();
                if (lyrlist != null && lyrlist.Count() > 0)
                {
                    m_lyrParmDltb = lyrlist[0]; //先给地类图斑图层赋值一下

                    // Collects every field name of the layer's vector class except "城镇村属性码". For
                    // example, fields OID, 地类编码 and 城镇村属性码 yield the list OID, 地类编码.
                    Fields myFlds = m_lyrParmDltb.m_VectCls.Fields;
                    int nCout = myFlds.Count;
                    for (int i = 0; i < nCout; i++)
                    {
                        Field tempfil = myFlds.GetItem(i);
                        string strtempFildName = tempfil.FieldName;
                        if (strtempFildName == "城镇村属性码")
                        {
                            continue;
                        }
                        listFldMod.Add(strtempFildName);
                    }

                    //城镇村属性码不能填 A 类
                    FldInfo newFldInfo2 = null;
                    m_lyrParmDltb.m_FldsInfo.m_dicFldName2Info.TryGetValue("城镇村属性码", out newFldInfo2);
                    if (newFldInfo2 != null)
                    {
                        CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                        List<CmbContent> newList = newFldCbo.m_list;
                        List<CmbContent> newListD = new List<CmbContent>();
                        foreach (CmbContent item in newList)
                        {
                            // Drops codes that fail JudgeIsCodeLegal or contain the letter A in
                            // either case, since ToUpper is applied first. For example "201a" and
                            // "201A" are removed while "201" stays. The list filtered here was
                            // already pruned by the constructor.
                            if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                continue;
                            if (item.strCode.ToUpper().Contains("A"))
                            {
                                continue;
                            }
                            newListD.Add(item);
                        }
                        newFldCbo.m_list = newListD;
                        newFldInfo2.cmbInfo = newFldCbo;
                        newFldInfo2.ModifyCmbFldInfo();
                        m_lyrParmDltb.m_FldsInfo.m_dicFldName2Info.Remove("城镇村属性码");
                        m_lyrParmDltb.m_FldsInfo.m_dicFldName2Info.Add("城镇村属性码", newFldInfo2);
                    }
                }
            }
            // These stay hidden afterwards too: entityTree_FocusedNodeChanged only re-shows
            // btnEvaPD while IsUpdate0601 is false.
            btnEditRegion.Visible = false;
            btnEvaPD.Visible = false;
            btnXzdwkdCal.Visible = false;

        }

        #endregion

        #region 为不联动接口添加的方法
        /// <summary>
        /// Wraps a single vector class in a LyrParmForDataCheck and passes the XML path on to the
        /// controller. Filtering happens only when strLayerName is "变更范围"; any other name leaves
        /// the lists untouched and the controller null. Load's type filter and the
        /// BeforeUpDateSfcls check both look only for "地类图斑", so they skip a "变更范围" layer.
        /// </summary>
        public AttForm_DLTB(string strLayerName, IVectorCls vectcls, List<long> entityNum, string strFldName, bool bJumptoRcd = true, List<long> listOid = null, string strAttControlXmlFilePath = "", string strAttDlgXmlFilePath = "")
        {
            LyrParm lyrpam = new LyrParmForDataCheck(strLayerName, vectcls, entityNum, strFldName, strAttControlXmlFilePath, strAttDlgXmlFilePath);

            List<LyrParm> list = new List<LyrParm>();
            list.Add(lyrpam);

            _listOid = listOid;
            m_parmList = list;
            m_bJumptoRcd = bJumptoRcd;
            foreach (LyrParm lyParm in list)
            {
                if (lyParm.m_LayerName == "变更范围")
                {
                    m_attAlterController = new AttAlterController(lyParm.m_LayerName, strAttControlXmlFilePath);
                    FldInfo fldInfo = GetFldInfoKCDLBM();
                    fldInfo.ModifyCmbFldInfo();

                    // Unlike the first constructor, this path tolerates a missing field
                    // dictionary. The controller is still created, but no list is pruned.
                    if (lyParm.m_FldsInfo != null && lyParm.m_FldsInfo.m_dicFldName2Info != null)
                    {
                        lyParm.m_FldsInfo.m_dicFldName2Info.Remove("扣除地类编码");
                        lyParm.m_FldsInfo.m_dicFldName2Info.Add("扣除地类编码", fldInfo);

                        //地类编码

                        FldInfo newFldInfo = null;
                        // The same pruning as the first constructor: JudgeIsCodeLegal for "地类编码",
                        // "地类名称" and "城镇村属性码", and JudgeIsGdlxLegal for "耕地类型".
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                        if (newFldInfo != null)
                        {
                            CC_Fld newFldCbo = newFldInfo.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo.cmbInfo = newFldCbo;
                            newFldInfo.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类编码");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类编码", newFldInfo);

                        }

                        //地类名称

                        FldInfo newFldInfo2 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类名称", out newFldInfo2);
                        if (newFldInfo2 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo2.cmbInfo = newFldCbo;
                            newFldInfo2.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类名称");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类名称", newFldInfo2);

                        }

                        //耕地类型

                        FldInfo newFldInfo3 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("耕地类型", out newFldInfo3);
                        if (newFldInfo3 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo3.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsGdlxLegal(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo3.cmbInfo = newFldCbo;
                            newFldInfo3.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("耕地类型");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("耕地类型", newFldInfo3);

                        }


                        //城镇村属性码

                        FldInfo newFldInfo4 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("城镇村属性码", out newFldInfo4);
                        if (newFldInfo4 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo4.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsCodeLegal(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo4.cmbInfo = newFldCbo;
                            newFldInfo4.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("城镇村属性码");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("城镇村属性码", newFldInfo4);

                        }
                    }
                }
            }
            InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Must be called before the form loads, because Load filters the code lists by this value
        /// once. DLTBAttCheck also reads it each time the control asks to save.
        /// </summary>
        public void SetAddDLTBType(EnumAddDLTBType addDltbType)
        {
            this.m_enumAddDLTBType = addDltbType;
        }

        /// <summary>
        /// Returns a new FldInfo on every call, so each layer gets its own object. It describes a
        /// nullable Char field edited through a combo that stores the code (EnumCodeOrName.CODE),
        /// has no related field, and takes its items from a CC_KCDLBM built with an empty argument.
        /// </summary>
        private FldInfo GetFldInfoKCDLBM()
        {
            FldInfo fldInfo = new FldInfo();
            fldInfo.strFldName = "扣除地类编码";
            fldInfo.m_MGType = FieldType.Char;
            fldInfo.m_dtType = typeof(string);
            fldInfo.m_NullType = EnumProNullType.NULL_ALLOW;
            fldInfo.m_EditType = EnumEditType.CMB_TYPE;
            fldInfo.strCodeType = null;
            fldInfo.m_CmbType = EnumCodeOrName.CODE;
            fldInfo.strRelateFld = "";
            fldInfo.cmbInfo = new CC_KCDLBM("");
            fldInfo.strSetValueTye = "";

            return fldInfo;
        }

        #region

        /// <summary>
        /// Narrows the "地类编码" and "地类名称" lists of each "地类图斑" layer according to m_enumAddDLTBType
        /// before the control is built, so the control starts from the filtered lists. It then
        /// applies the edit permission, builds and wires entityCtrl, and calls InitData last.
        /// </summary>
        private void EntityPropertiesfrm_Load(object sender, EventArgs e)
        {
            foreach (LyrParm lyParm in m_parmList)
            {
                if (lyParm.m_LayerName == "地类图斑")
                {
                    // GD keeps only codes that pass JudgeIsGD, in both the code list and the name
                    // list.
                    if (this.m_enumAddDLTBType == EnumAddDLTBType.GD)
                    {
                        FldInfo newFldInfo = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                        if (newFldInfo != null)
                        {
                            CC_Fld newFldCbo = newFldInfo.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsGD(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo.cmbInfo = newFldCbo;
                            newFldInfo.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类编码");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类编码", newFldInfo);

                        }

                        FldInfo newFldInfo2 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类名称", out newFldInfo2);
                        if (newFldInfo2 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsGD(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo2.cmbInfo = newFldCbo;
                            newFldInfo2.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类名称");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类名称", newFldInfo2);

                        }
                    }
                    else if (this.m_enumAddDLTBType == EnumAddDLTBType.JSYD)
                    {
                        FldInfo newFldInfo = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                        if (newFldInfo != null)
                        {
                            CC_Fld newFldCbo = newFldInfo.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsJSYD(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo.cmbInfo = newFldCbo;
                            newFldInfo.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类编码");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类编码", newFldInfo);

                        }

                        FldInfo newFldInfo2 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类名称", out newFldInfo2);
                        if (newFldInfo2 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsJSYD(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo2.cmbInfo = newFldCbo;
                            newFldInfo2.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类名称");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类名称", newFldInfo2);

                        }
                    }
                    else if (this.m_enumAddDLTBType == EnumAddDLTBType.QT)
                    {
                        // 计算出待选编码值
                        FldInfo newFldInfo = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                        if (newFldInfo != null)
                        {
                            CC_Fld newFldCbo = newFldInfo.cmbInfo;
                            BaseDLBMOper.InitOtherCodes(newFldInfo.cmbInfo.m_list.Select(x => x.strCode).ToList());

                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsOther(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo.cmbInfo = newFldCbo;
                            newFldInfo.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类编码");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类编码", newFldInfo);

                        }

                        FldInfo newFldInfo2 = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类名称", out newFldInfo2);
                        if (newFldInfo2 != null)
                        {
                            CC_Fld newFldCbo = newFldInfo2.cmbInfo;
                            BaseDLBMOper.InitOtherCodes(newFldInfo.cmbInfo.m_list.Select(x => x.strCode).ToList());

                            List<CmbContent> newList = newFldCbo.m_list;
                            List<CmbContent> newListD = new List<CmbContent>();
                            foreach (CmbContent item in newList)
                            {
                                if (BaseDLBMOper.JudgeIsOther(item.strCode) == false)
                                    continue;
                                newListD.Add(item);
                            }
                            newFldCbo.m_list = newListD;
                            newFldInfo2.cmbInfo = newFldCbo;
                            newFldInfo2.ModifyCmbFldInfo();
                            lyParm.m_FldsInfo.m_dicFldName2Info.Remove("地类名称");
                            lyParm.m_FldsInfo.m_dicFldName2Info.Add("地类名称", newFldInfo2);

                        }
                    }
                    else if (this.m_enumAddDLTBType == EnumAddDLTBType.Unknown)
                    {
                        FldInfo newFldInfo = null;
                        lyParm.m_FldsInfo.m_dicFldName2Info.TryGetValue("地类编码", out newFldInfo);
                        if (newFldInfo != null)
                        {
                            CC_Fld newFldCbo = newFldInfo.cmbInfo;
                            if (newFldCbo != null)
                            {
                                //计算出待选编码值
                                BaseDLBMOper.InitOtherCodes(newFldCbo.m_list.Select(x => x.strCode).ToList());

                            }
                        }
                    }

                    
                }
            }

            // Only the exact, case-sensitive value "false" locks editing; an unset variable (null)
            // or any other value leaves bEdit true.
            string strAllowModifyAtt = Environment.GetEnvironmentVariable("AllowModifyAtt");
            bool bEdit = true;
            if (strAllowModifyAtt == "false")
            {
                DebugTool.yDebugStr("不允许修改属性值...");

                bEdit = false;
                this.btnTF.Enabled = false;
                this.btnSave.Enabled = false;
                this.btnCancel.Enabled = false;
                // Resetting the variable for the current process means the lock applies to this
                // one opening of the form only.
                Environment.SetEnvironmentVariable("AllowModifyAtt", "true");
            }
            entityCtrl = new UCAttCtrl_DLTB(m_parmList, m_bJumptoRcd, bEdit, _listOid);
            // In query mode the control gets true and a new empty field list. Otherwise it gets
            // false and listFldMod, which is null unless Set0601Spatial ran.
            if (bQueryMod == true)
            {
                listFldMod = new List<string>();
                entityCtrl = new UCAttCtrl_DLTB(m_parmList, m_bJumptoRcd, bEdit, _listOid, true, listFldMod);
            }
            else
            {
                entityCtrl = new UCAttCtrl_DLTB(m_parmList, m_bJumptoRcd, bEdit, _listOid, false, listFldMod);
            }
            if (IsUpdate0601)
            {
                // Shows the notice that only "城镇村属性码" may be changed in this mode.
                entityCtrl.HideLabelControl($"当前为更新0601地类,仅可修改[{"城镇村属性码"}]", "");
            }
            entityCtrl.Dock = DockStyle.Fill;
            // The bool returned by entityCtrl_BeforeUpDateSfcls is handed back to the control
            // before it updates the layer.
            entityCtrl.BeforeUpDateSfcls += new EntityProUserCtrl.BeforeUpDateSfclsHandle(entityCtrl_BeforeUpDateSfcls);

            // All handlers are attached before InitData runs.
            entityCtrl.entityTree.FocusedNodeChanged += entityTree_FocusedNodeChanged;
            entityCtrl.entityProGridView.CellValueChanged += entityProGridView_CellValueChanged;
            this.panelControl1.Controls.Add(entityCtrl);

            entityCtrl.InitData();
        }

        /// <summary>
        /// Only layers named "地类图斑" that have a DataTable are checked. Each row becomes a
        /// column-name-to-value dictionary, goes through DLTBAttCheck, and any result is stored
        /// under the row's OID. The first layer with errors decides the result through the error
        /// dialog, and later layers are not examined; with no errors the method returns true.
        /// </summary>
        private bool entityCtrl_BeforeUpDateSfcls(List<LyrParm> lstLyrPara)
        {
            foreach (LyrParm lyrPara in lstLyrPara)
            {
                Dictionary<long, Dictionary<ATTCHECKTYPE, List<string>>> dicError = new Dictionary<long, Dictionary<ATTCHECKTYPE, List<string>>>();
                if (lyrPara.m_LayerName != "地类图斑")
                    continue;
                if (lyrPara.m_dt == null)
                    continue;

                for (int i = 0; i < lyrPara.m_dt.Rows.Count; i++)
                {
                    //每行属性数据组建字典
                    Dictionary<string, object> dicAtt = new Dictionary<string, object>();
                    long oid = 0;
                    for (int j = 0; j < lyrPara.m_dt.Columns.Count; j++)
                    {
                        // The OID column is matched case-insensitively; without it oid stays 0,
                        // and that row's errors are not recorded.
                        if (lyrPara.m_dt.Columns[j].ColumnName.ToUpper() == "OID")
                        {
                            oid = Convert.ToInt64(lyrPara.m_dt.Rows[i][j]);
                        }
                        dicAtt.Add(lyrPara.m_dt.Columns[j].ColumnName, lyrPara.m_dt.Rows[i][j]);
                    }

                    //检查当前行属性数据
                    Dictionary<ATTCHECKTYPE, List<string>> errContent = DLTBAttCheck(dicAtt);
                    // Rows with a positive OID and a non-empty result are kept; warning-only
                    // results are kept too, but they do not block the save by themselves.
                    if (oid > 0 && errContent != null && errContent.Count > 0)
                    {
                        dicError.Add(oid, errContent);
                    }
                }

                if (dicError.Count > 0)
                {
                    // canGo becomes false as soon as any record has a non-empty Error list, and it
                    // is passed to SetGotoVisible on the dialog.
                    bool canGo = true;
                    string strAll = "";
                    foreach (long oid in dicError.Keys)
                    {
                        Dictionary<ATTCHECKTYPE, List<string>> errContent = dicError[oid];
                        if (errContent == null || errContent.Count == 0)
                            continue;
                        // For example, OID 12 with two messages produces a heading line, one line
                        // per message and then a blank line before the next record.
                        strAll += string.Format("图元{0}属性存在以下错误:\r\n", oid);
                        foreach (var vv in errContent.Keys)
                        {
                            List<string> tempList = errContent[vv];
                            if (tempList == null || tempList.Count == 0)
                                continue;
                            if (vv == ATTCHECKTYPE.Error)
                                canGo = false;
                            foreach (var vvv in tempList)
                            {
                                strAll += vvv;
                                strAll += "\r\n";
                            }
                        }
                        strAll += "\r\n";
                    }
                    FormShowErr fm = new FormShowErr();
                    fm.SetErrText(strAll);
                    fm.SetGotoVisible(canGo);
                    // The dialog's OK result allows the update; any other result cancels it.
                    if (fm.ShowDialog() != DialogResult.OK)
                        return false;
                    else
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// btnTF and btnEvaPD share the same location and size, so only one of them shows at a
        /// time. Root-level nodes show btnTF, and deeper nodes show btnEvaPD except in 0601 mode,
        /// where neither shows.
        /// </summary>
        private void entityTree_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            if (e.Node.Level == 0)
            {
                this.btnEvaPD.Visible = false;
                this.btnTF.Visible = true;
            }
            else
            {
                if (IsUpdate0601 == false)
                    this.btnEvaPD.Visible = true;

                this.btnTF.Visible = false;
            }
        }

        private void entityProGridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {

        }
        #endregion

        #region 属性验证

        /// <summary>
        /// 地类图斑属性验证
        /// </summary>
        private Dictionary<ATTCHECKTYPE, List<string>> DLTBAttCheck(Dictionary<string, object> dicAtt)
        {
            // Builds a local error list from the "地类编码" value and m_enumAddDLTBType, then merges
            // it into the controller's CheckAttSingle result under the Error key. The merged
            // dictionary is returned.
            List<string> errContent = new List<string>();

            string strDlbm = null;
            string strDlmc = null;

            object vvx = null;
            // TryGetValue resets vvx to null when a key is missing, so reusing vvx cannot carry
            // the code value over into strDlmc.
            dicAtt.TryGetValue("地类编码", out vvx);
            strDlbm = vvx == null ? null : vvx.ToString();
            dicAtt.TryGetValue("地类名称", out vvx);
            strDlmc = vvx == null ? null : vvx.ToString();

            // An empty or whitespace-only code yields the single "必须填写" message, and no type check
            // runs.
            if (strDlbm == null || strDlbm.Trim() == "")
            {
                errContent.Add(string.Format(string.Format("【{0}】必须填写", "地类编码")));
            }
            else
            {
                // Since the enum holds a single value, at most one of the four type checks below
                // applies to a given code.
                if (m_enumAddDLTBType == EnumAddDLTBType.GD)
                {
                    if (BaseDLBMOper.JudgeIsGD(strDlbm) == false)
                    {
                        errContent.Add(string.Format(string.Format("地类编码【{0}】不为耕地", strDlbm)));
                    }
                }


                if (m_enumAddDLTBType == EnumAddDLTBType.JSYD)
                {
                    if (BaseDLBMOper.JudgeIsJSYD(strDlbm) == false)
                    {
                        errContent.Add(string.Format(string.Format("地类编码【{0}】不为建设用地", strDlbm)));
                    }
                }
                if (m_enumAddDLTBType == EnumAddDLTBType.QT)
                {
                    if (BaseDLBMOper.JudgeIsOther(strDlbm) == false)
                    {
                        errContent.Add(string.Format(string.Format("地类编码【{0}】不为建设用地,耕地之外的其他地类", strDlbm)));
                    }
                }

                //--自动判定地类编码
                if (m_enumAddDLTBType == EnumAddDLTBType.Unknown)
                {
                    // In Unknown mode a code is accepted when any one of JudgeIsGD, JudgeIsJSYD or
                    // JudgeIsOther accepts it, and rejected only when all three fail.
                    if (BaseDLBMOper.JudgeIsGD(strDlbm) == false && BaseDLBMOper.JudgeIsJSYD(strDlbm) == false && BaseDLBMOper.JudgeIsOther(strDlbm) == false)
                    {
                        errContent.Add(string.Format("地类编码【{0}】错误,非法的地类编码!", strDlbm));
                    }
                }
            }

            Dictionary<ATTCHECKTYPE, List<string>> adsDic = null;
            // A null controller, or a null result from it, leaves an empty dictionary so the merge
            // below still works.
            if (m_attAlterController != null)
                adsDic = m_attAlterController.CheckAttSingle(dicAtt);
            if (adsDic == null)
                adsDic = new Dictionary<ATTCHECKTYPE, List<string>>();

            //属性检查对按地类图上判断到错误整理合并
            if (errContent != null && errContent.Count > 0)
            {
                // Local messages come first and the controller's Error messages are appended after
                // them. For example, local ["x"] and controller ["y", "z"] become ["x", "y", "z"];
                // a null controller list is simply replaced by the local one.
                if (!adsDic.ContainsKey(ATTCHECKTYPE.Error))
                {
                    adsDic.Add(ATTCHECKTYPE.Error, errContent);
                }
                else
                {
                    var tempLst = adsDic[ATTCHECKTYPE.Error];
                    if (tempLst == null)
                        tempLst = errContent;
                    else
                    {
                        errContent.AddRange(tempLst);
                    }
                    adsDic[ATTCHECKTYPE.Error] = errContent;
                }
            }

            return adsDic;
        }
        #endregion
        /// <summary>
        /// The flag only takes effect on the next click of btnSave, where it is forwarded just
        /// before ModifyAtt.
        /// </summary>
        public void SetIsModifyPro(bool bModifyPro)
        {
            m_bModifyPro = bModifyPro;
        }

        /// <summary>
        /// In query mode only QuerySave runs and the form stays open. Otherwise the control's
        /// ModifyAtt must return true, and then CheckFldValue decides: a message keeps the form
        /// open, and an empty result closes it with OK.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (bQueryMod == true)
            {
                QuerySave();
            }
            else
            {
                if (entityCtrl == null)
                    return;
                DebugTool.yDebugStr("this.entityCtrl.ModifyAtt()");

                entityCtrl.SetIsModifyPro(m_bModifyPro);
                bool bIsModify = entityCtrl.ModifyAtt();
                DebugTool.yDebugStr("this.entityCtrl.ModifyAtt()");
                if (!bIsModify)
                    return;
                // CheckFldValue returns an empty string outside 0601 mode, so in that case a
                // successful ModifyAtt always leads to closing.
                string strCheck = CheckFldValue();
                if (!string.IsNullOrWhiteSpace(strCheck))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(strCheck, "属性有误");
                }
                else
                {
                    Close();
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// In 0601 mode it flags rows whose "城镇村属性码" is empty, whitespace-only or contains an A in
        /// either case, and lists their OIDs. Every tenth flagged OID starts a new line instead of
        /// following a comma. For example, flagged OIDs 1 to 11 build ",1,...,9\r\n10,11", which
        /// the comma trim turns into "1,...,9\r\n10,11".
        /// </summary>
        private string CheckFldValue()
        {
            string strPrompt = "";
            if (IsUpdate0601 == true)
            {
                string str = string.Format("【{0}】填写有误或未修改", "城镇村属性码");
                string allOid = "";
                if (m_lyrParmDltb != null && m_lyrParmDltb.m_dt != null)
                {
                    int nIndex = 0;
                    foreach (DataRow dr in m_lyrParmDltb.m_dt.Rows)
                    {
                        // A DBNull cell converts to an empty string through ToString, so it counts
                        // as empty and is flagged.
                        string strOid = dr["OID"]?.ToString() ?? "";
                        string c_value = dr["城镇村属性码"]?.ToString() ?? "";
                        bool bErr = false;
                        if (string.IsNullOrWhiteSpace(c_value) || c_value.ToUpper().Contains("A"))
                        {
                            bErr = true;
                        }
                        if (bErr)
                        {
                            nIndex++;
                            if (nIndex % 10 == 0)
                            {
                                allOid = string.Format("{0}\r\n{1}", allOid, strOid);
                            }
                            else
                            {
                                allOid = string.Format("{0},{1}", allOid, strOid);
                            }
                        }
                    }
                }
                // Trim removes the leading comma left by the first append; it does not touch the
                // commas between OIDs.
                allOid = allOid.Trim(new[] { ',' });

                if (!string.IsNullOrWhiteSpace(allOid))
                {
                    strPrompt = string.Format("以下图斑{0}:\r\n{1}", str, allOid);
                }
            }
            return strPrompt;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Available when a root-level tree node has focus; the work is done by the control's
        /// SetTfInfo.
        /// </summary>
        private void btnTF_Click(object sender, EventArgs e)
        {
            entityCtrl.SetTfInfo();
        }

        /// <summary>
        /// Stops any flashing on the current map control when the dialog closes; if there is no map
        /// control, nothing happens.
        /// </summary>
        private void EntityPropertiesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            MapControl ctrl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (ctrl != null)
                ctrl.EndFlash();
        }

        #region 属性只读模式相关

        /// <summary>
        /// Must be called before the form loads so that Load builds the control with the query-mode
        /// arguments; it also hides btnTF and btnSave.
        /// </summary>
        public void SetModelNotAlter()
        {
            bQueryMod = true;
            btnTF.Visible = false;
            btnSave.Visible = false;
        }

        /// <summary>
        /// Asks the control to apply its edits and does not close the form or set a DialogResult,
        /// whatever ModifyAtt returns.
        /// </summary>
        private void QuerySave()
        {
            if (entityCtrl == null)
                return;
            bool bIsModify = entityCtrl.ModifyAtt();
            if (!bIsModify)
                return;
        }
        #endregion

        /// <summary>
        /// Hidden in 0601 mode by Set0601Spatial.
        /// </summary>
        private void btnEditRegion_Click(object sender, EventArgs e)
        {
            DcPublicUIInvoker.EditRegionTree(false, true);
        }

        private void btnEvaNYDDJ_Click(object sender, EventArgs e)
        {
            IVectorCls vcls = null;
            long curOid = 0;
            //根据当前选中记录的窗口，获取vector图层和当前selected的oid
            bool bRe = entityCtrl.GetCurEditOID(ref vcls, ref curOid);
            if (bRe)
            {
                if (vcls == null || !(vcls is SFeatureCls) || curOid <= 0)
                    return;
                SFeatureCls sfcls = vcls as SFeatureCls;
            }
        }

        /// <summary>
        /// Returns the area-weighted mean of strFldRef over the parts of one source feature that
        /// intersect the reference layer, rounded to an int, or -1 when it cannot be computed. For
        /// example, pieces of area 30 with value 2 and area 10 with value 4 give (60 + 40) / 40 =
        /// 2.5, which Math.Round rounds to even, giving 2; a mean of 3.5 gives 4.
        /// </summary>
        private int CalEvaValue(SFeatureCls sfclsSrc, long lOIDSrc, SFeatureCls sfclSref, string strFldRef)
        {
            // An empty reference layer, or a reference field for which GetItem returns null, gives
            // -1 before any temporary class is opened.
            if (sfclsSrc == null || sfclSref == null || sfclSref.Count == 0)
                return -1;
            if (sfclSref.Fields.GetItem(strFldRef) == null)
                return -1;
            SFeatureCls sRes = null;
            DataBase db = null;
            //获得空的临时矢量图层
            var tempVcls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref db);
            if (tempVcls == null)
                return -1;
            sRes = tempVcls as SFeatureCls;

            //当前编辑图元存入临时矢量层
            List<long> lSrc = new List<long>();
            lSrc.Add(lOIDSrc);
            // Only lOIDSrc is copied, so the overlay involves only the one feature being edited.
            BaseClsOper.bridadorClsCopy(sRes, sfclsSrc, lSrc, true, true);

            //获得空的临时矢量图层 作为叠加结果
            SFeatureCls sResTemp = null;

            tempVcls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref db);
            if (tempVcls == null)
                return -1;
            sResTemp = tempVcls as SFeatureCls;

            // Intersect with attributes from both inputs, so the result records carry strFldRef
            // from the reference layer next to the area field read below.
            SPOverlayOption optUnion = new SPOverlayOption()
            {
                OverlayType = OverlayType.Intersect,
                AttOptType = OverlayAttOptType.FromBoth,
                InfoOptType = OverlayInfoOptType.KeepAll
            };
            SpatialAnalysis sa = new SpatialAnalysis();
            //设置Tolerance,不然叠加分析得到的面积有问题
            sa.Tolerance = 0.0001;
            sa.ShowBar = false;
            sa.SP_OverLay(sfclSref, sRes, sResTemp, optUnion);

            // No overlap with any reference feature gives -1.
            if (sResTemp.Count == 0)
                return -1;

            //遍历叠加分析结果
            QueryDef pSFltBasedef = new QueryDef();
            pSFltBasedef.Filter = null;
            pSFltBasedef.CursorType = SetCursorType.GeoRecord | SetCursorType.ClientCacheAPP;
            Record pRecordNew = null;
            RecordSet pRecordset = sResTemp.Select(pSFltBasedef);
            double SumArea = 0;
            double SumValue = 0;
            double dTempValue = 0;
            pRecordset.MoveFirst();
            while (!pRecordset.IsEOF)
            {
                pRecordNew = pRecordset.Att;
                // Each overlay piece adds its area and its area multiplied by its value; the ratio
                // of the two sums is the weighted mean.
                double dArea = Convert.ToDouble(pRecordNew.get_FldVal("mpArea"));
                object vTemp = pRecordNew.get_FldVal(strFldRef);
                dTempValue = 0;
                try
                {
                    dTempValue = Convert.ToDouble(vTemp);
                }
                catch
                {
                    pRecordset.MoveNext();
                    continue;
                }
                SumArea += dArea;
                SumValue += dArea * dTempValue;

                pRecordset.MoveNext();
            }
            // When every piece was skipped or had zero area, -1 is returned instead of dividing by
            // zero.
            if (SumArea == 0)
                return -1;
            double pValue = SumValue / SumArea;
            if (sResTemp != null)
                BaseClsOper.bridadorFreeTempCls(sResTemp, db);
            if (sRes != null)
                BaseClsOper.bridadorFreeTempCls(sRes, db);
            return (int)Math.Round(pValue);
        }

        /// <summary>
        /// Supplies the slope layer ahead of time; without it, btnEvaPD_Click looks the layer up by
        /// name on the map.
        /// </summary>
        public void SetSfClsPDT(SFeatureCls sfclsPDT)
        {
            this.m_sfclsPDT = sfclsPDT;
        }

        public void SetSClsNYDDJ(SFeatureCls sfclsNYDDJ)
        {
            this.m_sfclsGDZLDJ = sfclsNYDDJ;
        }





        /// <summary>
        /// Works only when the focused record's "地类编码" passes JudgeIsGD and a slope layer is
        /// available. The result is the area-weighted "坡度级别" of that record's feature, which is
        /// written to "耕地坡度级别" on the control and echoed into textEditPDJ.
        /// </summary>
        private void btnEvaPD_Click(object sender, EventArgs e)
        {
            string strDLBM = entityCtrl.GetCurAtt("地类编码").ToString();
            if (BaseDLBMOper.JudgeIsGD(strDLBM) == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("地类【{0}】不为耕地,不能填写【{1}】", strDLBM, "耕地类型"));
                return;
            }

            // The layer found here is stored in m_sfclsPDT, so later clicks skip the lookup.
            if (this.m_sfclsPDT == null)
                m_sfclsPDT = BaseGlobalOper.bridadorMapCurGetSfcls("坡度图");
            if (m_sfclsPDT == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("未打开'{0}'图层", "坡度图"));
                return;
            }

            IVectorCls vcls = null;
            //数据id
            long curOid = 0;
            //根据当前选中记录的窗口，获取vector图层和当前selected的oid
            bool bRe = entityCtrl.GetCurEditOID(ref vcls, ref curOid);
            if (bRe)
            {
                if (vcls == null || !(vcls is SFeatureCls) || curOid <= 0)
                    return;
                SFeatureCls sfcls = vcls as SFeatureCls;
                int nValue = CalEvaValue(sfcls, curOid, m_sfclsPDT, "坡度级别");
                // Any failure path in CalEvaValue returns -1, and every such case shows this same
                // message.
                if (nValue < 0)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("所在位置无对应'{0}'图元,计算失败!", "坡度图"));
                    return;
                }
                else
                {
                    // textEditPDJ is read-only and created hidden, but it still receives the
                    // value.
                    textEditPDJ.Text = nValue.ToString();
                    // SetCurAtt stores the number, and AttOnChanged then reports the change to the
                    // control as a string.
                    entityCtrl.SetCurAtt("耕地坡度级别", nValue);
                    entityCtrl.AttOnChanged("耕地坡度级别", nValue.ToString());
                }
            }
        }

        private void btnXzdwkdCal_Click(object sender, EventArgs e)
        {
            // Each refusal below shows the same message. A width is computed only when the
            // controller's configuration has a code item listing this code whose first "线状地物宽度"
            // entry is marked editable.
            string strDLBM = entityCtrl.GetCurAtt("地类编码").ToString();
            if (string.IsNullOrWhiteSpace(strDLBM))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("该地类线状地物宽度不可编辑");
                return;
            }
            if (m_attAlterController == null || m_attAlterController.AttLayer == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("该地类线状地物宽度不可编辑");
                return;
            }
          
            //判断该地类编码的字段 是否可以被编辑
            AttCodeItem acItem = null;
            try
            {
                // First() throws when no item matches; the catch turns that into null so the check
                // below rejects it.
                acItem = m_attAlterController.AttLayer.attCodeItems.Where(x=>x.strValuelst.Contains(strDLBM)).First();
            }
            catch
            {
                acItem = null;
            }
            // A missing item, a null configuration list or an empty one all end in the same
            // refusal.
            if(!(acItem!=null && acItem.fldNameCfgs!=null) || acItem.fldNameCfgs.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("该地类线状地物宽度不可编辑");
                return;
            }
            List<AttFldNameCfg> acFldList = null;
            try
            {
                acFldList = acItem.fldNameCfgs.Where(x=>x.name== "线状地物宽度").ToList();
            }
            catch 
            {
                acFldList = null;
            }
            if(acFldList == null || acFldList.Count==0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("该地类线状地物宽度不可编辑");
                return;
            }
            // Only the first configuration entry with that name is consulted, even if more than
            // one exists.
            if(acFldList[0].editable == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("该地类线状地物宽度不可编辑");
                return;
            }
           

            IVectorCls vcls = null;
            long curOid = 0;
            // The width comes from the geometry of the feature behind the focused record, which
            // must be in an SFeatureCls with a positive OID.
            bool bRe = entityCtrl.GetCurEditOID(ref vcls, ref curOid);
            if (bRe)
            {
                if (vcls == null || !(vcls is SFeatureCls) || curOid <= 0)
                    return;
                SFeatureCls sfcls = vcls as SFeatureCls;
                double dWidth = AttControlTool.GetWidth(sfcls, curOid);
                // Only a positive width is written to "线状地物宽度"; zero or a negative result shows
                // "计算失败".
                if (dWidth > 0)
                {
                    entityCtrl.SetCurAtt("线状地物宽度", dWidth);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("计算失败");
                    return;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the dialog: panelControl1 hosts entityCtrl, btnTF and btnEvaPD share one
        /// position, and textEditPDJ starts hidden and read-only. The Load and FormClosed handlers
        /// are attached here as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl1 = new PanelControl();
            this.btnSave = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.btnTF = new SimpleButton();
            this.btnEvaPD = new SimpleButton();
            this.btnEditRegion = new SimpleButton();
            this.textEditPDJ = new TextEdit();
            this.btnXzdwkdCal = new SimpleButton();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            ((ISupportInitialize)(this.textEditPDJ.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Location = new Point(2, 1);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(509, 572);
            this.panelControl1.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top;
            this.btnSave.Location = new Point(368, 578);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(59, 22);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "确定";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top;
            this.btnCancel.Location = new Point(433, 578);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(59, 22);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnTF
            // 
            this.btnTF.Anchor = AnchorStyles.Top;
            this.btnTF.Location = new Point(12, 578);
            this.btnTF.Name = "btnTF";
            this.btnTF.Size = new Size(90, 23);
            this.btnTF.TabIndex = 3;
            this.btnTF.Text = "统赋";
            this.btnTF.Click += new EventHandler(this.btnTF_Click);
            // 
            // btnEvaPD
            // 
            this.btnEvaPD.Anchor = AnchorStyles.Top;
            this.btnEvaPD.Location = new Point(12, 578);
            this.btnEvaPD.Name = "btnEvaPD";
            this.btnEvaPD.Size = new Size(90, 23);
            this.btnEvaPD.TabIndex = 4;
            this.btnEvaPD.Text = "坡度级计算";
            this.btnEvaPD.Click += new EventHandler(this.btnEvaPD_Click);
            // 
            // btnEditRegion
            // 
            this.btnEditRegion.Anchor = AnchorStyles.Top;
            this.btnEditRegion.Location = new Point(107, 577);
            this.btnEditRegion.Name = "btnEditRegion";
            this.btnEditRegion.Size = new Size(90, 23);
            this.btnEditRegion.TabIndex = 5;
            this.btnEditRegion.Text = "编辑行政区划";
            this.btnEditRegion.Click += new EventHandler(this.btnEditRegion_Click);
            // 
            // textEditPDJ
            // 
            this.textEditPDJ.Anchor = AnchorStyles.Top;
            this.textEditPDJ.Location = new Point(107, 579);
            this.textEditPDJ.Name = "textEditPDJ";
            this.textEditPDJ.Properties.ReadOnly = true;
            this.textEditPDJ.Size = new Size(89, 20);
            this.textEditPDJ.TabIndex = 6;
            this.textEditPDJ.Visible = false;
            // 
            // btnXzdwkdCal
            // 
            this.btnXzdwkdCal.Anchor = AnchorStyles.Top;
            this.btnXzdwkdCal.Location = new Point(202, 577);
            this.btnXzdwkdCal.Name = "btnXzdwkdCal";
            this.btnXzdwkdCal.Size = new Size(122, 23);
            this.btnXzdwkdCal.TabIndex = 7;
            this.btnXzdwkdCal.Text = "线状地物宽度计算";
            this.btnXzdwkdCal.Click += new EventHandler(this.btnXzdwkdCal_Click);
            // 
            // AttForm_DLTB
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(504, 612);
            this.Controls.Add(this.btnEvaPD);
            this.Controls.Add(this.btnXzdwkdCal);
            this.Controls.Add(this.btnEditRegion);
            this.Controls.Add(this.btnTF);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.textEditPDJ);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttForm_DLTB";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "属性对话框";
            this.FormClosed += new FormClosedEventHandler(this.EntityPropertiesForm_FormClosed);
            this.Load += new EventHandler(this.EntityPropertiesfrm_Load);
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            ((ISupportInitialize)(this.textEditPDJ.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
