/*
 * Static helpers for map alteration work: they work out region code lengths from a configuration
 * XML, let the user adjust a pair of dots in a dialog, and fill or repair attribute fields (area,
 * perimeter, Bsm, Ysdm, FROM_STATEID/TO_STATEID, PRJ_LOCK, default values) on feature classes.
 * Several helpers copy features from a current class into temporary classes, either one OID at a
 * time or through the native bridadorFilterAndCopy call, and collect the OIDs they touched. Vertex
 * helpers pull XY coordinates out of polygons, lines and points and merge them into Dots lists
 * with a 0.001 tolerance. The same loop runs in most of them: Select a RecordSet, MoveFirst, read
 * Att and CurrentID, change the record, write it back with UpdateAtt, then MoveNext. Other helpers
 * read XML nodes into tables or dictionaries, or resolve calculation info and layers through the
 * open project and the current map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using DevExpress.XtraGrid.Columns;

using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;

using Bridador.BaseGisOper;
using Bridador.BaseGisOper.GisConstDefine;
using Bridador.BaseDC;
using Bridador.BaseAlter;
using Bridador.Code;
using Bridador.BaseOper;
using Bridador.BaseOper.DataStore;
using Bridador.BaseOper.Config;
using DevExpress.Data.Filtering;
using Bridador.DataCheck;

using Bridador.BasePluginEngine;
using MapGIS.GISControl;
using MapGIS.UI;
using BaseGlobalOper=Bridador.BaseGisOper.BaseGlobalOper;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        /// Maps a change-type string to two code lengths from GetRegionCodeLen: index 0 is for the
        /// source level and index 1 for the target level. For example, "Village2Town" yields
        /// [village length, town length], and the three "...CodeChange" cases give the same length
        /// twice. Any string that is not listed returns null, so callers must check for null before
        /// indexing.
        /// </summary>
        public static int[] GetHGNewOldCodeLen(string hgType)
        {
            int[] arry = new int[2];
            switch (hgType)
            {
                case "Group2Group":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    break;
                case "Group2Village":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    break;
                case "GroupCodeChange":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    break;
                case "Village2Group":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strGroup);
                    break;
                case "Village2Village":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    break;
                case "Village2Town":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    break;
                case "VillageCodeChange":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    break;
                case "Town2Town":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    break;
                case "Town2Village":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strVillage);
                    break;
                case "TownCodeChange":
                    arry[0] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    arry[1] = GetRegionCodeLen(HG_REGION_LEVEL.strTown);
                    break;
                default:
                    // An unknown type gives a null array rather than an empty one.
                    arry = null;
                    break;
            }
            return arry;
        }

        /// <summary>
        /// Code lengths add up level by level, from the province down. Town is
        /// CountrySide+Country+City+Province, village adds VillageLength, and group adds
        /// GroupLength on top. Example: Province 2, City 2, Country 2, CountrySide 3, Village 3,
        /// Group 3 gives town 9, village 12, group 15. Any other level returns 0. The configuration
        /// is loaded again on every call, so GetHGNewOldCodeLen loads it twice for each result.
        /// </summary>
        public static int GetRegionCodeLen(HG_REGION_LEVEL regionLev)
        {
            RegionCodeLengthXml regLenXml = new RegionCodeLengthXml();
            regLenXml.Load();
            // Apply runs after Load and before the indexer is read, so the lengths reflect the
            // loaded file.
            regLenXml.Apply();
            int nLen = 0;
            switch (regionLev)
            {
                case HG_REGION_LEVEL.strGroup:
                    nLen = Convert.ToInt32(regLenXml["GroupLength"]) + Convert.ToInt32(regLenXml["VillageLength"]) + Convert.ToInt32(regLenXml["CountrySideLength"]) + Convert.ToInt32(regLenXml["CountryLength"]) + Convert.ToInt32(regLenXml["CityLength"]) + Convert.ToInt32(regLenXml["ProvinceLength"]); ;
                    break;
                case HG_REGION_LEVEL.strVillage:
                    nLen = Convert.ToInt32(regLenXml["VillageLength"]) + Convert.ToInt32(regLenXml["CountrySideLength"]) + Convert.ToInt32(regLenXml["CountryLength"]) + Convert.ToInt32(regLenXml["CityLength"]) + Convert.ToInt32(regLenXml["ProvinceLength"]); ;
                    break;
                case HG_REGION_LEVEL.strTown:
                    nLen = Convert.ToInt32(regLenXml["CountrySideLength"]) + Convert.ToInt32(regLenXml["CountryLength"]) + Convert.ToInt32(regLenXml["CityLength"]) + Convert.ToInt32(regLenXml["ProvinceLength"]); ;
                    break;
                default:
                    nLen = 0;
                    break;
            }
            return nLen;
        }

        /// <summary>
        /// Opens FormAdjCord with both dots. Cancel leaves both ref arguments unchanged and returns
        /// false. Any other dialog result counts as accepted: both refs are replaced with new Dot
        /// objects built from the form's static coordinate fields, not from the form instance.
        /// </summary>
        public static bool UpdateDot(ref Dot dotOri, ref Dot dotNew)
        {
            FormAdjCord formAdj = new FormAdjCord(dotOri, dotNew);
            if (formAdj.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                // These values are read from class-level static fields after the dialog closes, so
                // whatever the form last stored there is what the caller gets.
                dotOri = new Dot(FormAdjCord.m_dotOldX, FormAdjCord.m_dotOldY);
                dotNew = new Dot(FormAdjCord.m_dotNewX, FormAdjCord.m_dotNewY);
                return true;
            }
        }

        /// <summary>
        /// Fills strFldName only on records where it reads as null, copying the
        /// FN_COMM_MG.strMpArea value rounded to nPrecision digits as a string. Example: precision
        /// 2 and area 1234.5678 store "1234.57". Records that already have a value are skipped.
        /// Returns at once for an empty field name or a null or empty class.
        /// </summary>
        public static void SetDefaultAreaFld(SFeatureCls sfclsRge, string strFldName, int nPrecision)
        {
            if (string.IsNullOrEmpty(strFldName) || sfclsRge == null || sfclsRge.Count == 0)
            {
                return;
            }
            RecordSet rcdSet = sfclsRge.Select(new QueryDef());
            rcdSet.MoveFirst();
            // The loop ends when Att becomes null after MoveNext passes the last record. Every
            // record loop in this class stops this way.
            while (rcdSet.Att != null)
            {
                long lngID = rcdSet.CurrentID;
                Record rcdAtt = rcdSet.Att;
                object objVal = rcdAtt.get_FldVal(strFldName);
                if (objVal == null)
                {
                    object objAreaVal = rcdAtt.get_FldVal(FN_COMM_MG.strMpArea);
                    if (objAreaVal != null)
                    {
                        // Math.Round uses its default midpoint mode, so 2.345 at precision 2 can
                        // give 2.34, not 2.35.
                        double dbArea = Math.Round(Convert.ToDouble(objAreaVal), nPrecision);
                        rcdAtt.set_FldVal(strFldName, dbArea.ToString());
                    }
                    // This write-back also runs when the area value is null, in which case the
                    // record is written back unchanged.
                    sfclsRge.UpdateAtt(lngID, rcdAtt);
                }
                rcdSet.MoveNext();
            }
        }

        /// <summary>
        /// Loads attdlg.xml from the Alter folder under the main configuration path on every call.
        /// It finds the Lyr node whose lyrName equals the name returned by ModifyLyrName, and for
        /// each child with a non-empty DefaultValue it writes that value into rcdAtt. Fields that
        /// already hold a non-empty value are never overwritten. If the layer node is missing or
        /// has no children, the record is left as it was.
        /// </summary>
        public static void SetDefaultValue(ref Record rcdAtt, string strLyrName)
        {
            XmlDocument xmlAttDlg = new XmlDocument();
            xmlAttDlg.Load(BaseOperate.GetMainConfigPath() + "\\Alter\\attdlg.xml");
            XmlElement rootEle = xmlAttDlg.DocumentElement;
            strLyrName = ModifyLyrName(strLyrName);
            //提取对应图层的子结点
            string strNode = string.Format("Root/Layers/Lyr[@lyrName='{0}']", strLyrName);
            XmlNode xmlNodeLyr = xmlAttDlg.SelectSingleNode(strNode);
            if (xmlNodeLyr == null || !xmlNodeLyr.HasChildNodes)
            {
                return;
            }
            string strVal = string.Empty;
            string strFldName = string.Empty;
            object objRcdVal = null;
            XmlAttribute xmlDefaultAttrib = null;
            foreach (XmlNode xmlNdFld in xmlNodeLyr.ChildNodes)
            {
                strVal = string.Empty;
                strFldName = string.Empty;
                objRcdVal = null;
                xmlDefaultAttrib = null;
                // Child nodes without an attribute collection, such as comments, are skipped.
                // Every element child is expected to carry a name attribute, which is read without
                // a check.
                if (xmlNdFld.Attributes == null)
                {
                    continue;
                }
                xmlDefaultAttrib = xmlNdFld.Attributes["DefaultValue"];
                strFldName = xmlNdFld.Attributes["name"].Value;
                if (xmlDefaultAttrib != null)
                {
                    strVal = xmlDefaultAttrib.Value;
                    if (!string.IsNullOrEmpty(strVal))
                    {
                        objRcdVal = rcdAtt.get_FldVal(strFldName);
                        // A field counts as empty when it reads as null or when its string form is
                        // empty, so an empty string is also replaced by the default.
                        if (objRcdVal == null || string.IsNullOrEmpty(objRcdVal.ToString()))
                        {
                            rcdAtt.set_FldVal(strFldName, strVal);
                        }
                    }
                }
            }
        }

        //设置图斑层(调匀工具对图斑要素以外的层都适用)的字段值
        public static void SetRegInitVal(SFeatureCls sfclsRge, string strLyrName, string strYsdm = "")
        {
            // For every record, recomputes area and perimeter from its polygon geometry. On layers
            // other than "地类图斑" it also assigns a freshly distributed Bsm when that field exists.
            // It sets Ysdm when that field exists and strYsdm is non-empty. Each record is then
            // written back with UpdateAtt.
            if (sfclsRge == null || sfclsRge.Count < 1)
            {
                return;
            }
            RecordSet rcdSet = sfclsRge.Select(new QueryDef());
            if (rcdSet == null || rcdSet.Count <= 0)
            {
                return;
            }
            //获取字段索引
            int nLenBsm = BaseFldOper.bridadorGetFieldNo(sfclsRge, FN_COMM_MG.strBsm);
            int nLenYsdm = BaseFldOper.bridadorGetFieldNo(sfclsRge, FN_COMM_MG.strYsdm);
            BaseDistributeNum pBsmSvrObj = new BaseDistributeNum();
            //图层元素单项赋值
            long lngID = 0;
            rcdSet.MoveFirst();
            while (rcdSet.Att != null)
            {
                // The geometry is expected to be a polygon. The cast gives null for other geometry
                // types, and CalArea is then called on it without a check.
                GeoPolygon geoPoly = rcdSet.Geometry as GeoPolygon;
                lngID = rcdSet.CurrentID;
                Record rcdAtt = rcdSet.Att;
                
                //设置图层的面积字段
                double dbArea = geoPoly.CalArea();
                rcdAtt.set_FldVal(FN_COMM_MG.strMpArea, dbArea);

                //设置图层的周长字段
                double dbLen = geoPoly.CalPerimeter();
                rcdAtt.set_FldVal(FN_COMM_MG.strMpPerimeter, dbLen);

                //根据不同图层设置标识码的值
                if (strLyrName != "地类图斑")
                {
                    if (nLenBsm >= 0)
                    {
                        // A new code is requested for each record, so every feature on the layer
                        // gets its own Bsm.
                        string strBsm = pBsmSvrObj.DistributeBSM(strLyrName);
                        // If CheckBsm rejects a generated code, the whole method returns at once.
                        // Earlier records keep their updates; this record and all later ones are
                        // not written.
                        if (!CheckBsm(strBsm))
                        {
                            return;
                        }
                        rcdAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    }
                }

                //设置图层的要素代码字段
                if (nLenYsdm >= 0 && !string.IsNullOrEmpty(strYsdm))
                {
                    rcdAtt.set_FldVal(FN_COMM_MG.strYsdm, strYsdm);
                }

                //更新属性
                sfclsRge.UpdateAtt(lngID, rcdAtt);
                
                //指向下一条记录
                rcdSet.MoveNext();
            }
        }

        /// <summary>
        /// Selects only records that lack FROM_STATEID or TO_STATEID and sets both fields to 0 and
        /// 100000000. These are the same defaults that ModifyFromAndToFld uses when it appends the
        /// fields. Both fields are overwritten even when only one of them was null.
        /// </summary>
        public static void SetAlterFldValue(SFeatureCls sfcls)
        {
            if (sfcls == null)
            {
                return;
            }

            QueryDef queryFilter = new QueryDef();
            queryFilter.Filter = "FROM_STATEID IS NULL OR TO_STATEID IS NULL";
            RecordSet rcdSet = sfcls.Select(queryFilter);
            if (rcdSet == null || rcdSet.Count <= 0)
            {
                return;
            }

            Record rcd = null;
            long lngID = 0;
            rcdSet.MoveFirst();
            while (rcdSet.Att != null)
            {
                lngID = rcdSet.CurrentID;
                rcd = rcdSet.Att;
                rcd.set_FldVal("FROM_STATEID", 0);
                rcd.set_FldVal("TO_STATEID", 100000000);
                sfcls.UpdateAtt(lngID, rcd);
                rcdSet.MoveNext();
            }
        }

        /// <summary>
        /// Writes the same string into strFldName for each OID in arryOid, with one GetAtt and
        /// UpdateAtt per id. An empty list does nothing, and a duplicated id is simply written
        /// twice.
        /// </summary>
        public static void SetAlterFldValue(SFeatureCls sfcls, string strFldName, string strValue, List<long> arryOid)
        {
            if (sfcls == null || arryOid == null)
            {
                return;
            }
            Record rcd = null;
            foreach (long lngID in arryOid)
            {
                rcd = sfcls.GetAtt(lngID);
                rcd.set_FldVal(strFldName, strValue);
                sfcls.UpdateAtt(lngID, rcd);
            }
        }

        /// <summary>
        /// Opens a temporary class shaped like sfclsIA and copies sfclsIA into it. It then hands
        /// the current, target and copied class handles to the native bridadorFilterAndCopy, with
        /// the selection type taken from strPickMethod, no attribute conditions, and tolerance
        /// dEsp. The OIDs that the native call writes into the buffer are added to lsCurIds, and
        /// the temporary copy is closed afterwards. The method returns true in every case.
        /// </summary>
        public static bool PickCur2Tmp(SFeatureCls sfclsCur,
            SFeatureCls sfclsTmp,
            SFeatureCls sfclsIA,
            string strPickMethod,
            List<long> lsCurIds,
            double dEsp = 0.0001 
            )
        {
            int nSelType = AlterCommFun.GetSelType(strPickMethod);
            SFeatureCls sfclsTmpTmp = OpenTmpCls(sfclsIA);
            CopySfcls(sfclsIA, sfclsTmpTmp);
            // The ID buffer has one slot for each current feature plus two, and
            // longArryConvertToIDs turns it into entries of lsCurIds.
            long[] lngArryIDs = new long[sfclsCur.Count + 2];
            AlterCPlusOper.bridadorFilterAndCopy(sfclsCur.Handle,
                sfclsTmp.Handle,
                sfclsTmpTmp.Handle,
                "",
                "",
                nSelType,
                dEsp,
                lngArryIDs);
            longArryConvertToIDs(lngArryIDs, ref lsCurIds);
            CloseTmpCls(sfclsTmpTmp);
            return true;
        }

        /// <summary>
        /// Same flow as the overload above, except that two attribute conditions are passed on to
        /// the native filter.
        /// </summary>
        public static bool PickCur2Tmp(SFeatureCls sfclsCur,
            SFeatureCls sfclsTmp,
            SFeatureCls sfclsIA,
            string strAttCond1,
            string strAttCond2,
            string strPickMethod,
            List<long> lsCurIds,
            double dEsp = 0.0001)
        {
            int nSelType = AlterCommFun.GetSelType(strPickMethod);
            SFeatureCls sfclsTmpTmp = OpenTmpCls(sfclsIA);
            CopySfcls(sfclsIA, sfclsTmpTmp);
            long[] lngArryIDs = new long[sfclsCur.Count + 2];
            AlterCPlusOper.bridadorFilterAndCopy(sfclsCur.Handle,
                sfclsTmp.Handle,
                sfclsTmpTmp.Handle,
                string.IsNullOrEmpty(strAttCond1) ? "" : strAttCond1,
                string.IsNullOrEmpty(strAttCond2) ? "" : strAttCond2,
                nSelType,
                dEsp,
                lngArryIDs);
            longArryConvertToIDs(lngArryIDs, ref lsCurIds);
            CloseTmpCls(sfclsTmpTmp);
            return true;
        }

        /// <summary>
        /// Builds a DataTable with one column per name in lstAttFldName and one row per child node.
        /// Each cell holds the child's attribute of the same name. Returns null for a null or
        /// childless parent. Every child must carry every listed attribute, because each one is
        /// read through Value without a check.
        /// </summary>
        public static DataTable GetDataTableFromXmlParentNode(XmlNode xmlParentNode,List<string> lstAttFldName)
        {
            if (xmlParentNode == null || !xmlParentNode.HasChildNodes)
            {
                return null;
            }
            DataTable dataTable = new DataTable();
            //循环添加表头说明节点
            foreach (string attFldName in lstAttFldName)
            {
                DataColumn dataColumnType = new DataColumn(attFldName);
                dataTable.Columns.Add(dataColumnType);
            }
            //生成节点内容
            foreach (XmlNode xmlNd in xmlParentNode.ChildNodes)
            {
                DataRow dr = dataTable.NewRow();
                foreach (string attFldName in lstAttFldName)
                {
                    dr[attFldName] = xmlNd.Attributes[attFldName].Value;
                }
                dataTable.Rows.Add(dr);
            }
            return dataTable;
        }

        /// <summary>
        /// Builds a dictionary from each child's strAttKey and strAttVal attributes. xmlParentNode
        /// must not be null. Keys must be unique, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static Dictionary<String, String> GetDicFromXmlParentNode(XmlNode xmlParentNode,string strAttKey,string strAttVal)
        {
            Dictionary<String, String> dicResult = new Dictionary<string, string>();
            object objKey, objVal;
            foreach (XmlNode xmlNd in xmlParentNode.ChildNodes)
            {
                objKey = null;
                objVal =null;
                objKey = xmlNd.Attributes[strAttKey].Value;
                objVal = xmlNd.Attributes[strAttVal].Value;
                if (objKey == null || objVal == null)
                {
                    continue;
                }
                else
                dicResult.Add(objKey.ToString(), objVal.ToString());

            }
            return dicResult;
        }

        /// <summary>
        /// Appends FROM_STATEID, TO_STATEID and PRJ_LOCK as Int fields with defaults 0, 100000000
        /// and 0, only where bridadorGetFieldNo reports them missing. Fields that already exist are
        /// left as they are. Returns 0 for a null class and 1 otherwise.
        /// </summary>
        public static long ModifyFromAndToFld(IVectorCls vcls)
        {
            if (vcls == null) return 0;

            int num = -1;
            int num2 = -1;
            int num3 = -1;
            long defValFrom = 0;
            long defValTo = 100000000;

            num = BaseFldOper.bridadorGetFieldNo(vcls, "FROM_STATEID");
            num2 = BaseFldOper.bridadorGetFieldNo(vcls, "TO_STATEID");
            num3 = BaseFldOper.bridadorGetFieldNo(vcls, "PRJ_LOCK");

            if (num < 0)
            {
                BaseFldOper.bridadorAppendFld(vcls, "FROM_STATEID", FieldType.Int, 1, 10, 0, null, defValFrom);
            }
            if (num2 < 0)
            {
                BaseFldOper.bridadorAppendFld(vcls, "TO_STATEID", FieldType.Int, 1, 10, 0, null, defValTo);
            }
            if (num3 < 0)
            {
                BaseFldOper.bridadorAppendFld(vcls, "PRJ_LOCK", FieldType.Int, 1, 10, 0, null, 0);
            }
            return 1;
        }

        /// <summary>
        /// Runs the class overload on every annotation and vector layer that bridadorMapGetAllLayer
        /// returns. When a layer's data is not an IVectorCls, the cast gives null and the overload
        /// returns without doing anything. Returns 0 only for a null map.
        /// </summary>
        public static long ModifyFromAndToFld(Map map)
        {
            if (map == null)
            {
                return 0;
            }
            List<MapLayer> lstMapLayer = new List<MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(map, ref lstMapLayer);
            if (lstMapLayer != null)
            {
                foreach (MapLayer mapLayer in lstMapLayer)
                {
                    if (mapLayer != null && (mapLayer.Type == LayerType.Annotation || mapLayer.Type == LayerType.Vector))
                    {
                        ModifyFromAndToFld(mapLayer.GetData() as IVectorCls);
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Picks a temporary-class opener by the runtime type of the source class, then copies each
        /// record of rcdSet into it by OID. vectToCls is assigned on every path, so a null or empty
        /// rcdSet still gives back an empty temporary class.
        /// </summary>
        public static void CopyVectClsByRecordSet(IVectorCls vectFromCls, RecordSet rcdSet, out IVectorCls vectToCls)
        {
            if (vectFromCls is SFeatureCls)
            {
                vectToCls = OpenTmpCls(vectFromCls as SFeatureCls);
            }
            else if (vectFromCls is AnnotationCls)
            {
                vectToCls = OpenTmpAnnCls(vectFromCls as AnnotationCls);
            }
            else
            {
                DataBase pDb = null;
                vectToCls = BaseClsOper.bridadorOpenTempClsFromCls(vectFromCls, ref pDb);
            }
            if (rcdSet != null && rcdSet.Count > 0)
            {
                rcdSet.MoveFirst();
                while (rcdSet.Att != null)
                {
                    long lngID = rcdSet.CurrentID;
                    //根据OID拷贝地块
                    CopyVectClsByOid(vectFromCls, lngID, ref vectToCls);
                    rcdSet.MoveNext();
                }
            }
        }

        /// <summary>
        /// Copies each selected record from CurSFCls into TmpSFCls and appends its OID to CurIDS,
        /// creating the list if it is null. An oidIA of 0 turns off the exclusion. IDs are
        /// appended, not replaced, so repeated calls add up and can repeat an OID.
        /// </summary>
        public static void CopyCur2TmpAndUpdateCuroids(MG_LayerInfo lyrInfo, RecordSet rcdSet, long oidIA=0)
        {
            if (rcdSet != null && rcdSet.Count > 0)
            {
                rcdSet.MoveFirst();
                if (lyrInfo.CurIDS == null)
                {
                    lyrInfo.CurIDS = new List<long>();
                }
                while (rcdSet.Att != null)
                {
                    long lngID = rcdSet.CurrentID;
                    // The record equal to oidIA is neither copied nor recorded. MoveNext must
                    // still run before continue, otherwise the loop would never advance.
                    if (oidIA != 0 && lngID == oidIA)
                    {
                        rcdSet.MoveNext();
                        continue;
                    }
                    CopySfclsByOid(lyrInfo.CurSFCls, lngID, lyrInfo.TmpSFCls);
                    //记录选中的当前图斑的OID
                    lyrInfo.CurIDS.Add(lngID);
                    rcdSet.MoveNext();
                }
            }
        }

        /// <summary>
        /// Returns the outer ring's vertices as "X,Y " lines ending in CRLF, and drops Z. Example:
        /// vertices (1,2) and (3,4) give "1,2 \r\n3,4 \r\n". Returns an empty string for a null
        /// polygon.
        /// </summary>
        public static string GetDotString(GeoPolygon geoPoly)
        {
            string strDot = "";
            if (geoPoly == null)
            {
                return "";
            }
            Dots3D[] dots = geoPoly.Dots;
            int nAreaCount = dots.Length;
            Dots3D pDots3D = new Dots3D();
            Dot pDot = new Dot();
            for (int j = 0; j < nAreaCount; j++)
            {
                if (j > 0)
                {
                    // The loop stops at the second ring, so only ring 0 is ever read.
                    break;//只处理外环数据
                }
                pDots3D = dots[j];
                int nCount = pDots3D.Count;
                for (int i = 0; i < nCount; i++)
                {
                    Dot3D pSomDot3D = pDots3D.GetItem(i);
                    pDot.X = pSomDot3D.X;
                    pDot.Y = pSomDot3D.Y;
                    strDot = strDot + pDot.X + "," + pDot.Y + " \r\n";

                }
            }

            return strDot;
        }

        /// <summary>
        /// Walks every record and merges its XY vertices into dots through AddDotsByCompare.
        /// Polygons contribute all rings, a multi-line contributes only its first line, and a point
        /// collection contributes only its first point. The dotsBreakPoint list is passed only for
        /// the line branches. Other geometry types are ignored.
        /// </summary>
        public static void GetSfclsAllDots(SFeatureCls sfcls, Dots dots, Dots dotsBreakPoint=null)
        {
            if (sfcls == null)
            {
                return;
            }
            RecordSet rcdSet = sfcls.Select(new QueryDef());
            if (rcdSet == null)
            {
                return;
            }
            
            //循环获取线图层元素属性和空间数据并处理
            long lngID = 0;
            IGeometry pGeometry;
            IGeoLine geoLine = null;
            GeoLines geoLines = null;
            GeoPolygon geoPoly = null;
            GeoPoint geoPnt = new GeoPoint();
            GeoPoints geoPnts = new GeoPoints();
            Dots dotsTmp = new Dots();
            rcdSet.MoveFirst();
            while (rcdSet.Att != null)
            {
                // The line branches replace dotsTmp with the object returned by Get2Dots, so in
                // the next pass this Clear acts on that object.
                dotsTmp.Clear();
                lngID = rcdSet.CurrentID;
                pGeometry = rcdSet.Geometry;
                if (pGeometry.Type == GeometryType.GeoPolygon)
                {
                    geoPoly = pGeometry as GeoPolygon;
                    Dots3D[] dots3Ds = geoPoly.Dots;
                    Dots3D dots3DTmp = new Dots3D();
                    Dot pTmpDot = new Dot();
                    for (int i = 0; i < dots3Ds.Length; i++)
                    {
                        dots3DTmp = dots3Ds[i];
                        for (int j = 0; j < dots3DTmp.Count; j++)
                        {
                            Dot3D pDot3D = dots3DTmp.GetItem(j);
                            pTmpDot.X = pDot3D.X;
                            pTmpDot.Y = pDot3D.Y;
                            dotsTmp.Append(pTmpDot);
                        }
                    }
                    AddDotsByCompare(dotsTmp, dots);
                }
                else if (pGeometry.Type == GeometryType.GeoMultiLine)
                {
                    geoLines = pGeometry as GeoLines;
                    // Only part 0 of a multi-line is read; its other parts add no vertices.
                    geoLine = geoLines[0];
                    dotsTmp = geoLine.Get2Dots();
                    AddDotsByCompare(dotsTmp, dots, dotsBreakPoint);
                }
                else if (pGeometry.Type == GeometryType.GeoLine)
                {
                    geoLine = pGeometry as IGeoLine;
                    dotsTmp = geoLine.Get2Dots();
                    AddDotsByCompare(dotsTmp, dots, dotsBreakPoint);
                }
                else if (pGeometry.Type == GeometryType.GeoPoints)
                {
                    Dot3D pDot3D = new Dot3D();
                    Dot pTmpDot = new Dot();
                    geoPnts = pGeometry as GeoPoints;
                    // Only the first point of a GeoPoints collection is taken.
                    pDot3D = geoPnts.GetItem(0);
                    pTmpDot.X = pDot3D.X;
                    pTmpDot.Y = pDot3D.Y;
                    dotsTmp.Append(pTmpDot);
                    AddDotsByCompare(dotsTmp, dots);
                }
                else if (pGeometry.Type == GeometryType.GeoPoint)
                {
                    Dot3D pDot3D = new Dot3D();
                    Dot pTmpDot = new Dot();
                    geoPnt = pGeometry as GeoPoint;
                    pDot3D = geoPnt.Get();
                    pTmpDot.X = pDot3D.X;
                    pTmpDot.Y = pDot3D.Y;
                    dotsTmp.Append(pTmpDot);
                    AddDotsByCompare(dotsTmp, dots);
                }
                rcdSet.MoveNext();
            }
        }

        /// <summary>
        /// For each dot in dotsFrom, looks for a dot in dotsTo within 0.001 on both X and Y.
        /// Without a break-point list, unmatched dots are appended to dotsTo. With one, the break
        /// points are also searched, and an unmatched dot goes to dotsBreakPoint if it is the first
        /// or last dot, or to dotsTo otherwise. Example: line (0,0),(5,0),(10,0) into two empty
        /// lists puts (0,0) and (10,0) into the break points and (5,0) into dotsTo. dotsTo must not
        /// be null.
        /// </summary>
        public static void AddDotsByCompare(Dots dotsFrom, Dots dotsTo,Dots dotsBreakPoint = null)
        {
            if (dotsFrom == null)
            {
                return;
            }
            int nCount = dotsFrom.Count;
            bool bExist = false;
            for (int i = 0; i < nCount; i++)
            {
                bExist = false;
                Dot pDotA = dotsFrom.GetItem(i);
                for (int j = 0; j < dotsTo.Count; j++)
                {
                    Dot pDotB = dotsTo.GetItem(j);
                    // dotsTo.Count is read again on each pass, so dots appended earlier in the
                    // same call also stop later near-duplicates.
                    if (Math.Abs(pDotB.X - pDotA.X) < 0.001 && Math.Abs(pDotB.Y - pDotA.Y) < 0.001)
                    {
                        bExist = true;
                        break;
                    }
                }
                if (dotsBreakPoint != null)
                {
                    for (int k = 0; k < dotsBreakPoint.Count; k++)
                    {
                        Dot pDotC = dotsBreakPoint.GetItem(k);
                        if (Math.Abs(pDotC.X - pDotA.X) < 0.001 && Math.Abs(pDotC.Y - pDotA.Y) < 0.001)
                        {
                            bExist = true;
                            break;
                        }
                    }

                    if (!bExist)
                    {
                        // An endpoint that already matches a dot in dotsTo counts as existing, so
                        // it does not become a break point.
                        if (i == 0 || i == nCount - 1)
                        {
                            dotsBreakPoint.Append(pDotA);
                        }
                        else
                        {
                            dotsTo.Append(pDotA);
                        }
                    }
                }
                else
                {
                    if (!bExist)
                    {
                        dotsTo.Append(pDotA);
                    }
                }
            }
        }

        /// <summary>
        /// Scans dots in a straight line for the one closest to dotUp according to
        /// BaseGeometryOper.DistanceOf2Pnt; on a tie the first one is kept. A null input gives
        /// distance 0 and a null dot. An empty list gives distance 0 and a new Dot that is not
        /// null.
        /// </summary>
        public static void GetMinDistanceOfPnt(Dot dotUp, Dots dots, out double dminDistance, out Dot dotMin)
        {
            if (dotUp == null || dots == null)
            {
                dminDistance = 0;
                dotMin = null;
                return;
            }
            Dot dotTmpUp = new Dot();
            double dTmpLeng = 0;
            double minleng = 0;
            Dot dotMinTmp = new Dot();

            for (int i = 0; i < dots.Count; i++)
            {
                dotTmpUp = dots.GetItem(i);
                dTmpLeng = BaseGeometryOper.DistanceOf2Pnt(dotUp, dotTmpUp);
                // The first dot seeds the minimum, so the result never depends on a starting
                // sentinel value.
                if (i == 0)
                {
                    minleng = dTmpLeng;
                    dotMinTmp = dotTmpUp;
                }
                else
                {
                    if (dTmpLeng < minleng)
                    {
                        minleng = dTmpLeng;
                        dotMinTmp = dotTmpUp;
                    }
                }

            }
            dminDistance = minleng;
            dotMin = dotMinTmp;
        }

        /// <summary>
        /// 将界址点修改/新增属性拷贝到界址线图层上
        /// </summary>
        public static void UpdateJzxAttByJzd(SFeatureCls sfclsLine, SFeatureCls sfclsNode,long oidTmpJzd)
        {
            // Reads X坐标, Y坐标 and 界址点号 from the node record oidTmpJzd, then scans every line
            // record. A line whose first vertex equals that coordinate gets 起点号; otherwise, a line
            // whose last vertex equals it gets 止点号. The match is exact floating-point equality
            // with no tolerance. Every line is written back whether it matched or not, and a
            // multi-line compares only its first part.
            if (sfclsLine == null || sfclsNode == null)
            {
                return ;
            }
            //根据界址点的坐标值获取界址线属性
            IGeometry pGeometry;
            IGeoLine geoLine = null;
            GeoLines geoLines = null;
            Dots dotsTmp = new Dots();
            Dot dotJZD = null;
            Dot dotTmpStart = null;
            Dot dotTmpEnd = null;
            //根据界址点获取坐标
            Dot dotTmpJZD = new Dot();
            string strJZDH = "";
            double dLength = 0;
            Record pJzdRcd = sfclsNode.GetAtt(oidTmpJzd);
            dotTmpJZD.X = Convert.ToDouble(pJzdRcd.get_FldVal("X坐标"));
            dotTmpJZD.Y = Convert.ToDouble(pJzdRcd.get_FldVal("Y坐标"));
            strJZDH = Convert.ToString(pJzdRcd.get_FldVal("界址点号"));
            RecordSet rcdSet = sfclsLine.Select(new QueryDef());
            rcdSet.MoveFirst();
            while (rcdSet.Att != null)
            {
                dotsTmp.Clear();
                long lngID = rcdSet.CurrentID;
                Record pRecord = rcdSet.Att;
                dotJZD = new Dot();
                dotTmpStart = new Dot();
                pGeometry = rcdSet.Geometry;
                if (pGeometry.Type == GeometryType.GeoMultiLine)
                {
                    geoLines = pGeometry as GeoLines;
                    geoLine = geoLines[0];
                    dotsTmp = geoLine.Get2Dots();
                    dotJZD = dotsTmp.GetItem(0);
                    dotTmpStart = dotsTmp.GetItem(dotsTmp.Count - 1);
                }
                else if (pGeometry.Type == GeometryType.GeoLine)
                {
                    geoLine = pGeometry as IGeoLine;
                    dotsTmp = geoLine.Get2Dots();
                    dotJZD = dotsTmp.GetItem(0);
                    dotTmpStart = dotsTmp.GetItem(dotsTmp.Count - 1);
                }
                // The start check comes first, so a closed line whose ends both equal the
                // coordinate receives only 起点号.
                if ((dotJZD.X == dotTmpJZD.X) && (dotJZD.Y == dotTmpJZD.Y))
                {
                    pRecord.set_FldVal("起点号", strJZDH);
                }
                else if ((dotTmpStart.X == dotTmpJZD.X) && (dotTmpStart.Y == dotTmpJZD.Y))
                {
                    pRecord.set_FldVal("止点号", strJZDH);
                }
                // 界址线长度 is refreshed on every line record, matched or not. Example: mpLength
                // 12.3456 is stored as 12.35.
                dLength = Convert.ToDouble(pRecord.get_FldVal("mpLength"));
                dLength = Math.Round(dLength, 2);
                pRecord.set_FldVal("界址线长度", dLength);
                sfclsLine.UpdateAtt(lngID, pRecord);
                rcdSet.MoveNext();
            }
        }

        /// <summary>
        /// Splits the open project's strCalInfo on commas and returns the first entry that contains
        /// strSubject as a substring. Example: strCalInfo "a1,b2" with subject "b" returns "b2".
        /// With no match it returns an empty string. A null or empty subject, or no open project,
        /// returns null.
        /// </summary>
        public static string GetCalInfo(string strSubject)
        {
            if (string.IsNullOrEmpty(strSubject))
            {
                return null;
            }
            string[] strArry = null;
            string strTmp = "";
            AlterPrj m_openPrjObj = GApp.g_alterManageObj.m_openPrjObj;
            if (m_openPrjObj != null)
            {
                strArry = m_openPrjObj.strCalInfo.Split(',');
                if (strArry != null && strArry.Length > 0)
                {
                    foreach (string str in strArry)
                    {
                        // Substring matching means a short subject can match a longer entry that
                        // merely includes it.
                        if (str.Contains(strSubject))
                        {
                            strTmp = str;
                            break;
                        }
                    }
                }
            }
            else
            {
                return null;
            }
            return strTmp;
        }

        /// <summary>
        /// Accepts either a plain layer name or a name in the form "calinfo;name". When splitting
        /// on ';' gives more than one part, the first part is treated as calculation info. Its
        /// value for "专题" from GetEnValueByCalInfo replaces that prefix in the string, and the
        /// layer is then resolved through GetLayerByCalInfo. A plain name is looked up on the
        /// current map. Returns null when there is no current map.
        /// </summary>
        public static MapLayer GetLayerByName(string strLayerName)
        {
            Map pMap = BaseGlobalOper.bridadorGetCurMap();
            if (pMap == null)
            {
                return null;
            }
            MapLayer pMoLayer = null;
            string strCalInfo = "";
            string strEnNameVal = "";
            string[] strTmpArry = strLayerName.Split(';');
            if (strTmpArry.Length > 1)
            {
                strCalInfo = strTmpArry[0];
            }
            if (!string.IsNullOrEmpty(strCalInfo))
            {
               strEnNameVal= GetEnValueByCalInfo(strCalInfo,"专题");
               if (!string.IsNullOrEmpty(strEnNameVal))
               {
                   // Replace substitutes every occurrence of the prefix text, not only the leading
                   // one.
                   strLayerName = strLayerName.Replace(strCalInfo, strEnNameVal);
               }
            }
            string strName = ModifyLyrName(strLayerName);
            // The branch depends on strCalInfo, not on the replaced name, so a name with
            // calculation info always goes through GetLayerByCalInfo.
            if (string.IsNullOrEmpty(strCalInfo))
            {
                pMoLayer = BaseMapOper.bridadorMapGetLayer(pMap, strName);
            }
            else
            {
                pMoLayer = GetLayerByCalInfo(strCalInfo, strName);
            }
            return pMoLayer;
        }
    }
}
