/*
 * Prepares the attributes of the imported polygon class. It first reads optional settings from
 * AlterConfig.xml under the main config path, then walks every record of the imported class with a
 * dynamic cursor. For each record it looks up names for the land code and the ownership unit code
 * in the BRIDADOR_DATADICTIONARY dictionary and writes them back. Unless the land code is in the
 * configured 'gddlbm' list, it also blanks the four deduction and cultivated-land fields. Each
 * record is written back at once with UpdateAtt, outside any batch.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurveyAlter;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    public class AO_MG_BatAddDltbAttPre : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;
            SFeatureCls sfclsImp = GApp.g_iaTool._sfclsReg;
            if (sfclsImp == null)
            {
                DebugTool.yDebugStr("没有导入对应的地类图斑层");
                return false;
            }
            // The operation needs an open project; without one it returns false before any data is
            // read or changed.
            if (GApp.g_alterManageObj.m_openPrjObj == null)
                return false;
            string strDbConnt = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            CBaseDataDic bridadorDataFldObj = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strDbConnt);
            //0||否则以后有变化再改,是否需要计算耕地坡度
            int autoGxPdFlag = 0;
            //扣除地类编码
            string strKcdlbm = "";
            //耕地类型赋值参数
            string strParam = "";
            string[] strarrGd = null;
            string[] strarrJt = null;

            //读取配置赋值
            string strXmlPath = BaseOperate.GetMainConfigPath() + "\\Alter\\AlterConfig.xml";
            if (File.Exists(strXmlPath))
            {
                XmlDocument xmlDoc = null;
                XmlElement xmlElee = null;
                XmlElement xmlElent = null;
                string strPath = "";
                string strRes = "";
                xmlDoc = new XmlDocument();
                // Clearing XmlResolver stops Load from resolving external entities or DTDs
                // referenced by the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strXmlPath);
                xmlElee = xmlDoc.DocumentElement;
                if (xmlElee != null)
                {
                    // Each setting is an add element with key and value attributes under
                    // /AlterConfig/Tdly/Set; a missing element leaves the default in place, so a
                    // missing AutoGxPdFlag keeps 0.
                    strPath = string.Format("/AlterConfig/Tdly/Set/add[@key = \"{0}\"]", "AutoGxPdFlag");
                    xmlElent = BridadorArcXmlOper.xmlFindElement(xmlElee, strPath, null);
                    if (xmlElent != null)
                    {
                        autoGxPdFlag = BridadorArcXmlOper.xmlGetAttInt(xmlElent, "value", 0);
                    }
                    // The slope flag from config is forced to 0 when the map has no '坡度图' layer or
                    // that layer has no class, so a configured 1 only takes effect while that
                    // layer is present.
                    MG_LayerInfo tempLyrinfo = mg_contextObj.GetLayerInfo("坡度图");
                    if (tempLyrinfo == null || tempLyrinfo.CurSFCls == null)
                        autoGxPdFlag = 0;
                    strPath = string.Format("/AlterConfig/Tdly/Set/add[@key = \"{0}\"]", "Kcdlbm");
                    xmlElent = BridadorArcXmlOper.xmlFindElement(xmlElee, strPath, null);
                    if (xmlElent != null)
                    {
                        strKcdlbm = BridadorArcXmlOper.xmlGetAtt(xmlElent, "value");
                    }
                    strPath = string.Format("/AlterConfig/Tdly/Set/add[@key = \"{0}\"]", "AutoGxJsydType");
                    xmlElent = BridadorArcXmlOper.xmlFindElement(xmlElee, strPath, null);
                    if (xmlElent != null)
                    {
                        strParam = BridadorArcXmlOper.xmlGetAtt(xmlElent, "value");
                    }

                    strPath = string.Format("/AlterConfig/Tdly/Set/add[@key = \"{0}\"]", "gddlbm");
                    xmlElent = BridadorArcXmlOper.xmlFindElement(xmlElee, strPath, null);
                    if (xmlElent != null)
                    {
                        strRes = BridadorArcXmlOper.xmlGetAtt(xmlElent, "value");
                        // The value is a '|'-separated code list; for example "a|b" yields two
                        // codes, and a record's land code must equal one of them exactly to match.
                        strarrGd = strRes.Split(new char[] { '|' });
                    }
                    strPath = string.Format("/AlterConfig/Tdly/Set/add[@key = \"{0}\"]", "jsyddlbm");
                    xmlElent = BridadorArcXmlOper.xmlFindElement(xmlElee, strPath, null);
                    if (xmlElent != null)
                    {
                        strRes = BridadorArcXmlOper.xmlGetAtt(xmlElent, "value");
                        strarrJt = strRes.Split(new char[] { '|' });
                    }
                }
            }

            DebugTool.yDebugStr("开始预处理图斑属性");
            Record att = null;
            string strLandType = "";
            string strLandCode = "";
            string strQsdwCode = "";
            string strQsdwName = "";
            string strPdDegree = "";  //耕地坡度级别
            string strGdType = "";  //耕地类型
            int iMod = 0;
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.cursorDynamic;
            RecordSet rcds = sfclsImp.Select(qDef);
            rcds.MoveFirst();
            // The loop stops as soon as the cursor is before the first record or past the last, so
            // an empty class skips it entirely.
            while (!rcds.IsBOF && !rcds.IsEOF)
            {
                att = rcds.Att;
                if (att == null)
                {
                    rcds.MoveNext();
                    continue;
                }
                //地类名称赋值
                strLandCode = att.GetFldToStr("地类编码");

                if (bridadorDataFldObj != null)
                {
                    strLandType = bridadorDataFldObj.GetNameByCodeandType(strLandCode, "地类代码");
                }
                att.SetFldFromStr("地类名称", strLandType);
                //权属单位名称赋值
                strQsdwCode = att.GetFldToStr("权属单位代码");
                if (bridadorDataFldObj != null)
                {
                    strQsdwName = bridadorDataFldObj.GetNameByCodeandType(strQsdwCode, "行政代码");
                }
                att.SetFldFromStr("权属单位名称", strQsdwName);
                //判断地类属性赋值
                iMod = 0;
                // A code listed in both gddlbm and jsyddlbm is treated as iMod 1, because the
                // gddlbm list is checked first.
                if (strarrGd != null && strarrGd.Contains(strLandCode))
                {
                    iMod = 1;
                }
                else if (strarrJt != null && strarrJt.Contains(strLandCode))
                {
                    iMod = 2;
                }

                if (iMod == 1)
                {
                    if (autoGxPdFlag == 1)
                    {
                        strPdDegree = att.GetFldToStr("耕地坡度级别");
                    }
                }
                else if (iMod == 2)
                {
                    // Records matched by the jsyddlbm list get the same four fields cleared as
                    // unmatched records; only iMod 1 leaves them untouched.
                    att.SetFldFromStr("扣除地类系数", "");
                    att.SetFldFromStr("扣除地类编码", "");
                    att.SetFldFromStr("耕地类型", "");
                    att.SetFldFromStr("耕地坡度级别", "");
                }
                else
                {
                    att.SetFldFromStr("扣除地类系数", "");
                    att.SetFldFromStr("扣除地类编码", "");
                    att.SetFldFromStr("耕地类型", "");
                    att.SetFldFromStr("耕地坡度级别", "");
                }
                //更新
                sfclsImp.UpdateAtt(rcds.CurrentID, att);
                rcds.MoveNext();
            }
            return true;
        }

    }
}
