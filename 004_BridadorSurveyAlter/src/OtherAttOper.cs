/*
 * Fills in attributes on the temporary features of the change layer named by the strLyrName
 * parameter. Oper writes to all of the layer's temporary features a 要素代码 that GetYSDMByName reads
 * from an XML configuration file. It then gives each temporary record a consecutive 18-digit 标识码,
 * starting from the value BaseDistributeNum hands out for the layer. Finally, it saves the last
 * number used through UpdateMaxNo. The layer needs both a current class (CurSFCls) and a temporary
 * class (TmpSFCls).
 */
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 其他要素属性赋值:需要设置标识码
    /// 实测系统使用到的一个变更 用于苗木表 零散树木图层的属性赋值
    /// </summary>
    public class OtherAttOper : MG_AlterOper
    {
        //变更图层名称
        private string strLyrName = "";

        public OtherAttOper()
        { }

        public override bool Oper(int iOperCode)
        {
            if (dicPar == null || mg_contextObj == null)
            {
                strErrorContent = "更新属性失败:变更上下文或参数字典为空!";
                return false;
            }
            //获取变更图层名称
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                strErrorContent = "获取当前图层名称失败!";
                return false;
            }

            MG_LayerInfo mg_curLyrInfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (mg_curLyrInfo == null)
            {
                strErrorContent = "属性赋值失败,获取图层相关变更数据失败:" + strLyrName;
                return false;
            }
            if (mg_curLyrInfo.CurSFCls == null || mg_curLyrInfo.TmpSFCls == null)
            {
                strErrorContent = "属性赋值失败,获取图层相关变更数据失败:" + strLyrName;
                return false;
            }

            // GetYSDMByName gives an empty string when nothing is configured or the file cannot be
            // read, so an empty 要素代码 is written in that case.
            string strValue = GetYSDMByName(mg_curLyrInfo.strLayerName);
            if (strValue == null) strValue = "";

            //标识码字段赋值
            bool bFlag = false;

            //获取当前图层标识码
            BaseDistributeNum disnum = new BaseDistributeNum();
            // Stays -1 when the temporary class has no records. No maximum is saved then, and an
            // empty layer counts as done.
            long curMaxFlagCode = -1;

            //要素代码字段赋值
            SurveyAttOper.AttSetBat(mg_curLyrInfo.TmpSFCls, "要素代码", strValue, null);

            //属性赋值
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Update;
            // 要素代码 has already been written before this selection, so it stays written even when
            // the numbering below fails.
            RecordSet rcdSet = mg_curLyrInfo.TmpSFCls.Select(queryDef);
            if (rcdSet != null && rcdSet.Count > 0)
            {
                //最大标识码
                string curBSM = disnum.DistributeBSM(mg_curLyrInfo.strLayerName);
                // When the distributor has nothing for the layer name, the start value comes from
                // DistributeMaxBH over the BSM field of CurSFCls.
                if (string.IsNullOrWhiteSpace(curBSM))
                {
                    curBSM = disnum.DistributeMaxBH("", mg_curLyrInfo.CurSFCls, "BSM", "BSM");
                }
                long maxno = 0;
                //最大标识码
                if (!string.IsNullOrWhiteSpace(curBSM) && curBSM.Length > 10)
                {
                    // The limit keeps the first 10 digits and fills the last 8 with 9s. Example: a
                    // start of 123456789000000001 gives maxno 123456789099999999.
                    string strTemp = string.Format("{0}99999999", curBSM.Substring(0, 10));
                    long.TryParse(strTemp, out maxno);
                }
                long.TryParse(curBSM, out curMaxFlagCode);
                // Both the start and the limit must be positive 18-digit numbers. Any other value
                // stops the method before any 标识码 is written.
                if (curMaxFlagCode < 1 || curMaxFlagCode.ToString().Length != 18 || maxno < 1 || maxno.ToString().Length != 18)
                {
                    strErrorContent = "获取当前图层最大标识码失败,无法为标识码赋值";
                    return false;
                }

                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF && !rcdSet.IsBOF)
                {
                    MapGIS.GeoObjects.Att.Record rcd = rcdSet.Att;
                    if (rcd == null)
                    {
                        rcdSet.MoveNext();
                        continue;
                    }

                    // The first record takes the distributed value itself, and each following
                    // record takes the next integer.
                    curBSM = curMaxFlagCode.ToString();
                    if (!AlterCommonOper.CheckBsm(curBSM))
                    {
                        strErrorContent = "当前赋值标识码错误,当前标识码为:" + curBSM;
                        return false;
                    }
                    // Example: with maxno 123456789099999999, the record that would get
                    // 123456789100000000 ends the method with an error. Records updated before it
                    // keep their new codes.
                    if (maxno > 0 && curMaxFlagCode > maxno)
                    {
                        strErrorContent = string.Format("当前标识码[{0}]超出范围,可设置的最大标识码为:[{1}]", curMaxFlagCode, maxno);
                        return false;
                    }
                    rcd.set_FldVal(FN_COMM_MG.strBsm, curBSM);

                    // The counter moves on before UpdateAtt. If an update fails and the loop
                    // breaks, the maximum saved below still counts that record's code.
                    curMaxFlagCode++;
                    bFlag = mg_curLyrInfo.TmpSFCls.UpdateAtt(rcdSet.CurrentID, rcd);
                    if (!bFlag)
                    {
                        break;
                    }
                    rcdSet.MoveNext();
                }
                rcdSet.Detach();
                rcdSet.Dispose();
            }
            else
            {
                bFlag = rcdSet != null;
            }
            queryDef.Dispose();
            if (curMaxFlagCode > 0)
            {
                // Saves the last code handed out. Example: three records starting at …001 get …001
                // to …003, the counter ends at …004, and …003 is stored. The key here is
                // CurSFCls.ClsName, while the start value was requested by layer name.
                disnum.UpdateMaxNo(mg_curLyrInfo.CurSFCls.ClsName, "BSM", (curMaxFlagCode - 1).ToString());
            }

            if (!bFlag)
            {
                strErrorContent = string.Format("维护属性失败:更新标识码字段失败");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据 图层名获取对应的要素代码
        /// </summary>
        /// <param name="strLyrName"></param>
        /// <returns></returns>
        private string GetYSDMByName(string strLyrName)
        {
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                return "";
            }

            //系统配置路径下的配置文件信息
            string filePath = BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\要素代码赋值.xml";
            if (!File.Exists(filePath))
            {
                return "";
            }

            string strYSDM = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Without a resolver, Load does not fetch external DTDs or entities that the file
                // refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                //根据图层名称 查询 配置图层节点
                XmlNode curNode = xmlDoc.SelectSingleNode("Configuration/Config/Item[@LyrName='" + strLyrName + "']");
                if (curNode != null)
                {
                    if (curNode.Attributes["tCode"] != null)
                    {
                        strYSDM = curNode.Attributes["tCode"].Value;
                    }
                }
            }
            catch
            {
                strYSDM = "";
            }
            return strYSDM;
        }
    }
}
