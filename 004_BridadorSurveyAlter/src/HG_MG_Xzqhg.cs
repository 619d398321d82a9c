/*
 * Runs a partial district reassignment of land-use features. Two dialogs pick the change type and
 * the original district codes. HGCommand then gathers, on a worker thread behind a progress form,
 * the location and ownership codes and the OIDs of matching features, and copies those features
 * into the temporary layer. A third dialog maps each old code to a new one, and HG_CodeNameChange
 * applies that mapping to the temporary class. The steps must run in this order, because each one
 * fills the lists or class that the next one reads.
 */
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseJxEdit;
using Bridador.BaseOper;
using Bridador.Code;
using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 部分地区划改
    /// </summary>
    public class HG_MG_Xzqhg : MG_AlterOper
    {
        //上下文图层信息
        protected MG_LayerInfo m_lyrXzqInfo;
        protected MG_LayerInfo m_lyrDltbInfo;
        /// <summary>
        /// Distinct location code/name pairs read from the features. They are shown in the
        /// attribute dialog as the old values to map.
        /// </summary>
        private List<sutCodeName> listZlcode2Name;
        private List<sutCodeName> listQscode2Name;
        /// <summary>
        /// Old-to-new mappings returned by the attribute dialog and passed to HG_CodeNameChange.
        /// </summary>
        private Dictionary<sutCodeName, sutCodeName> old2NewZlInfo;
        private Dictionary<sutCodeName, sutCodeName> old2NewQsInfo;

        public HG_MG_Xzqhg()
        {
            this.m_bShowProgress = false;
        }

        /// <summary>
        /// Returns false with a cancel message if any dialog is dismissed or returns no selection.
        /// Otherwise it returns true once the code change has been applied.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            // The lists are recreated on each call, so results from an earlier run do not carry
            // over.
            m_lyrXzqInfo = mg_contextObj.GetLayerInfo(FN_COMM_MG.strXzq);
            m_lyrDltbInfo = mg_contextObj.GetLayerInfo(FN_LNDUSE_MG.strDltb);
            this.listZlcode2Name = new List<sutCodeName>();
            this.listQscode2Name = new List<sutCodeName>();
            this.old2NewZlInfo = new Dictionary<sutCodeName, sutCodeName>();
            this.old2NewQsInfo = new Dictionary<sutCodeName, sutCodeName>();
            //选择变更类型
            FormHG_TypeChoose type = new FormHG_TypeChoose();
            // The chosen change type is read from static fields of FormHG_TypeChoose. A null type
            // counts as a cancel even when the dialog returns OK.
            if (type.ShowDialog() != DialogResult.OK || FormHG_TypeChoose.m_ChooseGHTyp == null)
            {
                this.strErrorContent = "变更操作取消";
                return false;
            }
            FormSelChangeXzqEdit frmOld2New = new FormSelChangeXzqEdit(FormHG_TypeChoose.m_ChooseGHTyp.ToString(), null);
            frmOld2New.Text = FormHG_TypeChoose.m_ChooseTypeName;
            if (frmOld2New.ShowDialog() != DialogResult.OK || frmOld2New.listStuOriCode2Name == null || !(frmOld2New.listStuOriCode2Name.Count > 0))
            {
                this.strErrorContent = "变更操作取消";
                return false;
            }
            // Only the land-use layer is passed. HGCommand receives the dialog's list by
            // reference, so GetAllGroupCode later appends sub-district codes to that same list.
            HGCommand hgTemp = new HGCommand(m_lyrDltbInfo, null, null, frmOld2New.listStuOriCode2Name, null);
            //获取所有OID对应的座落、权属代码
            hgTemp.GetAllZLQSCode(listZlcode2Name, listQscode2Name);
            //更新临时要素类
            hgTemp.UpdataAllCurOids();
            // The destination code from the second dialog and the chosen type go to the attribute
            // dialog along with the collected code lists.
            FormHG_XZQAtt frmAtt = new FormHG_XZQAtt(listZlcode2Name, listQscode2Name, frmOld2New.stuDesCode2Name, FormHG_TypeChoose.m_ChooseGHTyp);

            // This dialog confirms with DialogResult.Yes, not OK. Any other result cancels the
            // change.
            if (frmAtt.ShowDialog() != System.Windows.Forms.DialogResult.Yes)
            {
                this.strErrorContent = "变更操作取消";
                return false;
            }
            old2NewZlInfo = frmAtt.m_old2NewZlInfo;
            old2NewQsInfo = frmAtt.m_old2NewQsInfo;
            // Works on TmpSFCls, which UpdataAllCurOids has just replaced with the copy of the
            // selected features.
            HG_CodeNameChange codeNameChange = new HG_CodeNameChange(m_lyrDltbInfo.TmpSFCls, null, null, null, null, null);
            codeNameChange.Function(old2NewZlInfo, old2NewQsInfo);
            return true;
        }
    }

    /// <summary>
    /// Collects the OIDs and codes of features that lie in the selected districts, and copies those
    /// features into temporary classes. The OID lists are public and kept apart by geometry type.
    /// </summary>
    public class HGCommand
    {
        //待变更的对象OID
        public List<long> listOidsReg = new List<long>();
        public List<long> listOidsLine = new List<long>();
        public List<long> listOidsPnt = new List<long>();
        private List<long> m_listOids = null;
        private List<MG_LayerInfo> listLyrInfo = null;
        private List<sutCodeName> m_listStuOriCode2Name = null;
        /// <summary>
        /// Only non-null layers are kept, in the order land-use, linear, point. listOids is stored
        /// as given.
        /// </summary>
        public HGCommand(MG_LayerInfo m_lyrDltbInfo, MG_LayerInfo m_lyrXzdwInfo, MG_LayerInfo m_lyrLxdwInfo, List<sutCodeName> listStuOriCode2Name, List<long> listOids = null)
        {
            listLyrInfo = new List<MG_LayerInfo>();
            if (m_lyrDltbInfo != null)
            {
                listLyrInfo.Add(m_lyrDltbInfo);
            }
            if (m_lyrXzdwInfo != null)
            {
                listLyrInfo.Add(m_lyrXzdwInfo);
            }
            if (m_lyrLxdwInfo != null)
            {
                listLyrInfo.Add(m_lyrLxdwInfo);
            }
            this.m_listOids = listOids;
            this.m_listStuOriCode2Name = listStuOriCode2Name;
        }

        /// <summary>
        /// 更新所有OID
        /// </summary>
        public void UpdataAllCurOids()
        {
            // Each layer takes the OID list for its geometry type by reference, so CurIDS and the
            // list held here are the same list object.
            foreach (var lyrInfo in listLyrInfo)
            {
                MapGIS.GeoDataBase.SFeatureCls currCls = lyrInfo.CurSFCls;
                switch (currCls.GeomType)
                {
                    case MapGIS.GeoObjects.GeomType.geoRegion:
                        lyrInfo.CurIDS = this.listOidsReg;
                        break;
                    case MapGIS.GeoObjects.GeomType.geoLine:
                        lyrInfo.CurIDS = this.listOidsLine;
                        break;
                    case MapGIS.GeoObjects.GeomType.geoPoint:
                        lyrInfo.CurIDS = this.listOidsPnt;
                        break;
                }
                //copy,不管是哪种调查类型，以此为基础进行变更操作
                Dictionary<long, long> old2NewOids = new Dictionary<long, long>();
                IVectorCls newCurCls = null;//新预备
                // A layer needs a current and a temporary class of the same kind, feature or
                // annotation, to be copied.
                if (lyrInfo.CurSFCls != null && lyrInfo.TmpSFCls != null)
                {
                    newCurCls = AlterCommonOper.OpenTmpCls(lyrInfo.CurSFCls, null, null);
                }
                else if (lyrInfo.CurAnnCls != null && lyrInfo.TmpAnnCls != null)
                {
                    newCurCls = AlterCommonOper.OpenTmpAnnCls(lyrInfo.CurAnnCls, null, null);
                }
                else
                {
                    // This return ends the whole method, so layers after this one are neither
                    // copied nor given a new TmpSFCls.
                    return;
                }
                // Copies the features listed in CurIDS from currCls into newCurCls and records
                // each old OID with its new one in old2NewOids.
                AlterCommonOper.CopyCurSFClsAndOid(currCls, lyrInfo.CurIDS, ref newCurCls, ref old2NewOids);
                if (newCurCls != null)
                {
                    lyrInfo.TmpSFCls = newCurCls as SFeatureCls;
                }
            }
        }
        /// <summary>
        /// 获取所有OID对应的座落、权属代码名称
        /// </summary>
        public void GetAllZLQSCode(List<sutCodeName> ZlCode2Name, List<sutCodeName> QsCode2Name)
        {
            // The two result lists travel to the worker thread in one array and are filled in
            // place, so the caller's lists hold the results after the modal progress form closes.
            List<sutCodeName>[] thArr = new List<sutCodeName>[] { ZlCode2Name, QsCode2Name };
            object objHGCode = thArr;
            ParameterizedThreadStart paraStart = new ParameterizedThreadStart(GetAllZLQSCodeEx);
            Thread th = new Thread(paraStart);
            FormProgress progress = new FormProgress("获取简单要素类中座落、权属代码信息：", th, objHGCode);
            progress.ShowDialog();
        }
        /// <summary>
        /// Thread entry point. The argument must be a two-element List&lt;sutCodeName&gt; array:
        /// location list first, ownership list second.
        /// </summary>
        public void GetAllZLQSCodeEx(object objParam)
        {
            List<sutCodeName>[] thArr = objParam as List<sutCodeName>[];
            List<sutCodeName> ZlCode2Name = thArr[0];
            List<sutCodeName> QsCode2Name = thArr[1];
            List<long> listOids = null;
            foreach (var lyrInfo in listLyrInfo)
            {
                if (lyrInfo == null)
                {
                    continue;
                }
                MapGIS.GeoDataBase.SFeatureCls currCls = lyrInfo.CurSFCls;
                MapGIS.GeoDataBase.SFeatureCls newCurCls = lyrInfo.TmpSFCls;
                List<String> aryZlFldName = new List<string>();
                List<String> aryQsFldName = new List<string>();
                // Region and point layers read one location field and one ownership field. Line
                // layers read two location fields and four ownership fields, each suffixed "1" or
                // "2".
                switch (currCls.GeomType)
                {
                    case MapGIS.GeoObjects.GeomType.geoRegion:
                        aryZlFldName.AddRange(new String[] { FN_COMM_MG.strZldwdm });
                        aryQsFldName.AddRange(new String[] { FN_COMM_MG.strQsdwdm });
                        listOids = this.listOidsReg;
                        break;
                    case MapGIS.GeoObjects.GeomType.geoLine:
                        aryZlFldName.AddRange(new String[] { FN_XZDW_MG.strKctbzldm + "1", FN_XZDW_MG.strKctbzldm + "2" });
                        aryQsFldName.AddRange(new String[] { FN_COMM_MG.strQsdwdm + "1", FN_COMM_MG.strQsdwdm + "2", FN_XZDW_MG.strKctbqsdm + "1", FN_XZDW_MG.strKctbqsdm + "2" });
                        listOids = this.listOidsLine;
                        break;
                    case MapGIS.GeoObjects.GeomType.geoPoint:
                        aryZlFldName.AddRange(new String[] { FN_COMM_MG.strZldwdm });
                        aryQsFldName.AddRange(new String[] { FN_COMM_MG.strQsdwdm });
                        listOids = this.listOidsPnt;
                        break;
                }

                List<String> aryAllFldName = new List<string>();
                aryAllFldName.AddRange(aryZlFldName);
                aryAllFldName.AddRange(aryQsFldName);
                String[] allFldNameArr = aryAllFldName.ToArray();
                DataTable dt = new DataTable();

                // With no original codes, every feature of the temporary class supplies codes and
                // no OIDs are collected.
                if (m_listStuOriCode2Name == null || !(m_listStuOriCode2Name.Count > 0))
                {
                    dt = BaseClsOper.bridadorClsToDataTable(newCurCls, allFldNameArr, null, true);
                    DataRow[] drs = dt.Select();
                    GetZlQsCodeName(drs, ZlCode2Name, QsCode2Name, aryZlFldName, aryQsFldName);
                }
                else
                {
                    // With original codes, rows come from the current class. Each code then
                    // filters both the table rows, for names, and the class itself, for OIDs.
                    dt = BaseClsOper.bridadorClsToDataTable(currCls, allFldNameArr, null, true);
                    foreach (var item in m_listStuOriCode2Name)
                    {
                        QueryDef qureyDef = new QueryDef();
                        string strWhere = null;
                        foreach (var fldName in aryZlFldName)
                        {
                            // Builds an OR of prefix matches with single quotes doubled. For
                            // location fields A and B and code 12 this gives "A like '12%' or B
                            // like '12%' or ", and the trailing "or " is cut off below.
                            strWhere += fldName + " like '" + (item.strCode ?? "").Replace("'", "''") + "%' or ";
                        }
                        DataRow[] drs = dt.Select(strWhere.Substring(0, strWhere.LastIndexOf("or")));
                        GetZlQsCodeName(drs, ZlCode2Name, QsCode2Name, aryZlFldName, aryQsFldName);
                        qureyDef.Filter = strWhere.Substring(0, strWhere.LastIndexOf("or"));
                        MapGIS.GeoDataBase.RecordSet rs1 = currCls.Select(qureyDef);
                        rs1.MoveFirst();
                        // Reads until Att is null and appends each OID to the list for this
                        // geometry type. A feature that matches several original codes is appended
                        // once for each match.
                        while (rs1.Att != null)
                        {
                            long curOid = rs1.CurrentID;
                            listOids.Add(curOid);
                            rs1.MoveNext();
                        }
                    }
                }
            }
            // Runs after all layers are read, so the sub-district codes it appends do not affect
            // the OIDs gathered above.
            GetAllGroupCode();
        }
        /// <summary>
        /// Adds each non-empty code found in the given fields, with its name from RegionTool, to
        /// the matching list. Pairs the list already holds, by Contains, are skipped.
        /// </summary>
        private void GetZlQsCodeName(DataRow[] dtRows, List<sutCodeName> ZlCode2Name, List<sutCodeName> QsCode2Name, List<string> aryZlFldName, List<string> aryQsFldName)
        {
            foreach (DataRow dtRow in dtRows)
            {
                foreach (var fldName in aryZlFldName)
                {
                    String strCode = "";
                    String strName = "";
                    sutCodeName stu = new sutCodeName();
                    object codeVal = dtRow[fldName];
                    // A missing cell comes back as DBNull rather than null. Its ToString is empty,
                    // so the IsNullOrEmpty test below drops it.
                    if (codeVal == null)
                    {
                        continue;
                    }
                    RegionTool regTool = new RegionTool();
                    strCode = codeVal.ToString();
                    strName = regTool.GetNameByCode(strCode, null);
                    stu.strCode = strCode;
                    stu.strName = strName;
                    if (!ZlCode2Name.Contains(stu) && !string.IsNullOrEmpty(stu.strCode))
                    {
                        ZlCode2Name.Add(stu);
                    }
                }
                foreach (var fldName in aryQsFldName)
                {
                    String strCode = "";
                    String strName = "";
                    sutCodeName stu = new sutCodeName();
                    object codeVal = dtRow[fldName];
                    if (codeVal == null)
                    {
                        continue;
                    }
                    RegionTool regTool = new RegionTool();
                    strCode = codeVal.ToString();
                    strName = regTool.GetNameByCode(strCode, null);
                    stu.strCode = strCode;
                    stu.strName = strName;
                    if (!QsCode2Name.Contains(stu) && !string.IsNullOrEmpty(stu.strCode))
                    {
                        QsCode2Name.Add(stu);
                    }
                }
            }
        }
        /// <summary>
        /// Adds to the original-code list every district in the region index whose code starts with
        /// an original code, leaving out the original code itself. For example, original code 12
        /// with index rows 12 and 1201 adds only 1201.
        /// </summary>
        private void GetAllGroupCode()
        {
            List<sutCodeName> listCode2ResXzq = new List<sutCodeName>();
            CRegionIndex XzqIndex = new CRegionIndex();
            if (m_listStuOriCode2Name != null)
            {
                foreach (var oriItem in m_listStuOriCode2Name)
                {
                    string strWhere = string.Format("{0} like '{1}%'", FN_COMM_MG.strXzqdm, (oriItem.strCode ?? "").Replace("'", "''"));
                    DataRow[] rows = XzqIndex.GetDataRow(strWhere, false);
                    if (rows != null && rows.Length > 0)
                    {
                        foreach (var item in rows)
                        {
                            string strCode = item[FN_COMM_MG.strXzqdm].ToString();
                            string strName = item[FN_COMM_MG.strXzqmc].ToString();
                            if (!string.IsNullOrEmpty(strCode) && !string.IsNullOrEmpty(strName))
                            {
                                sutCodeName stu = new sutCodeName();
                                stu.strCode = strCode;
                                stu.strName = strName;
                                if (oriItem.strCode != stu.strCode)
                                {
                                    listCode2ResXzq.Add(new sutCodeName { strCode = strCode, strName = strName });
                                }
                            }
                        }
                    }
                }

                // The additions are gathered first and appended after the loop, because
                // m_listStuOriCode2Name is being enumerated and cannot change during the foreach.
                // No duplicate check is made.
                this.m_listStuOriCode2Name.AddRange(listCode2ResXzq);
            }
        }
    }

}
