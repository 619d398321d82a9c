/*
 * Merges several named layers of the current map into a temporary copy of a DLTB class. It then
 * overlays that result with an XZQ class, copies two of the result's XZQ attribute values into
 * four other fields, and writes everything back into the DLTB class. DLGMergeCfg holds the ordered
 * list of layer names with import flags, persisted as XML under the main config path.
 * DLGMergeOper.Merge reads that list, adds each enabled layer in list order, then calls ClipByXZQ.
 * strDLTBUrl and strXZQUrl must be set before Merge, since both classes are opened from them.
 */
using System;

using System.Linq;


using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using System.IO;

using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    [Serializable]
    public class DLGMergeCfg
    {
        /// <summary>
        /// Order matters: Merge uses the first enabled layer it finds as the base and appends each
        /// later one onto it.
        /// </summary>
        public DLGMergeCfgItem[] arrItem
        {
            get;
            set;
        }
        public DLGMergeCfg()
        {

        }
        /// <summary>
        /// Relative to BaseOperate.GetMainConfigPath(); LoadConfig and SaveCfg resolve it the same
        /// way, so they read and write one file.
        /// </summary>
        public const string CFG_PATH = @"CommSurvey\图斑融合设置.xml";
        public static DLGMergeCfg LoadConfig()
        {
            string strMainConfig = BaseOperate.GetMainConfigPath();
            string strPath = Path.Combine(strMainConfig, CFG_PATH);
            DLGMergeCfg cfg = null;
            // A missing file is replaced by the four default layers, all enabled, and written out
            // at once so the next call deserializes it instead.
            if (!File.Exists(strPath))
            {
                cfg = new DLGMergeCfg();

                DLGMergeCfgItem[] xx = new DLGMergeCfgItem[]
                
                {
                    new DLGMergeCfgItem("植被",true),
                    new DLGMergeCfgItem("居民点聚合",true),
                    new DLGMergeCfgItem("水域",true),
                    new DLGMergeCfgItem("缓冲道路",true)
                };
                cfg.arrItem = xx;
                SerializeOper.Serialize(cfg, strPath);
            }
            else
            {
                cfg = (DLGMergeCfg)SerializeOper.DeSerialize(typeof(DLGMergeCfg), strPath);

            }
            return cfg;

        }

        /// <summary>
        /// Overwrites the file with the current arrItem and returns true without checking the
        /// write.
        /// </summary>
        public bool SaveCfg()
        {

            string strMainConfig = BaseOperate.GetMainConfigPath();
            string strPath = Path.Combine(strMainConfig, CFG_PATH);
            SerializeOper.Serialize(this, strPath);

            return true;
        }
    }

    [Serializable]
    public class DLGMergeCfgItem
    {
        /// <summary>
        /// When false, Merge skips the item before looking up its layer.
        /// </summary>
        public bool bImport
        {
            get;
            set;
        }
        /// <summary>
        /// Matched by name against layers of the current map; a name with no such layer is skipped.
        /// </summary>
        public string lyrName
        {
            get;
            set;
        }
        public DLGMergeCfgItem()
        {

        }
        public DLGMergeCfgItem(string strLyrName, bool bIpt)
        {
            lyrName = strLyrName;
            bImport = bIpt;
        }



    }

    public class DLGMergeOper
    {
        /// <summary>
        /// Loaded from the config file on the first Merge when left null; set it beforehand to
        /// merge a list that has not been saved.
        /// </summary>
        public DLGMergeCfg m_Cfg = null;
        public string strXZQUrl = null;
        public string strDLTBUrl = null;

        private SFeatureCls m_sfclsDLTB = null;
        private SFeatureCls m_SfclsXZQ = null;

       
        public DLGMergeOper()
        {
        }

        /// <summary>
        /// Progress runs over arrItem.Length + 1 steps: with four items the total is 5, SetVal
        /// receives 0 to 3 for enabled items, and SetCurPerc(100) marks the overlay step done.
        /// </summary>
        public bool Merge()
        {
            DataBase db = null;

            m_sfclsDLTB = new SFeatureCls();
            m_sfclsDLTB.Open(strDLTBUrl);

            m_SfclsXZQ = new SFeatureCls();
            m_SfclsXZQ.Open(strXZQUrl);

            if (m_Cfg == null)
            {
                m_Cfg = DLGMergeCfg.LoadConfig();
            }

            // All merging happens in this temp class, so m_sfclsDLTB is written only once, by
            // ClipByXZQ; the temp class is freed together with db at the end.
            SFeatureCls sfclsTemp = BaseClsOper.bridadorOpenTempClsFromCls(m_sfclsDLTB, out db) as SFeatureCls;

          

            if (sfclsTemp == null)
            {
                return false;
            }

            CvtXwAndLwOper cvtDLTB = new CvtXwAndLwOper();

            FormProgress.SetTotalVal(m_Cfg.arrItem.Length + 1);
            int nLyr = 0;

            for (nLyr = 0; nLyr < m_Cfg.arrItem.Length; nLyr++)
            {
                DLGMergeCfgItem cfgItem = m_Cfg.arrItem[nLyr];

                if (cfgItem.bImport == false)
                {
                    continue;
                }

                string strInfoMsg = string.Format("正在导入【{0}】", cfgItem.lyrName);
                DebugTool.yDebugStr(strInfoMsg);
                FormProgress.SetTipInfo(strInfoMsg);
                FormProgress.SetVal(nLyr);


                 


                SFeatureCls sfclsSource = BaseGlobalOper.bridadorMapCurGetSfcls(cfgItem.lyrName);
                if (sfclsSource == null)
                {
                    continue;
                }
                // The first found layer is copied into the empty temp class and every later one
                // goes through CoverAppendToDLTB3, so reordering arrItem changes which layer is
                // the base.
                if (sfclsTemp.Count == 0)
                {

                    BaseClsOper.bridadorClsCopy(sfclsTemp, sfclsSource, null, true, true);
                }
                else
                {
                    cvtDLTB.CoverAppendToDLTB3(sfclsTemp, sfclsSource);

                }

            }

            DebugTool.yDebugStr("开始叠加行政区");
            // m_sfclsDLTB is both the origin of the temp class and the target, so the merged and
            // overlaid features go back into the class opened from strDLTBUrl.
            bool bRet = ClipByXZQ(sfclsTemp, m_SfclsXZQ, m_sfclsDLTB);
            FormProgress.SetCurPerc(100);
            DebugTool.yDebugStr("结束叠加行政区");
            BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);

            return bRet;
        }

        /// <summary>
        /// Returns false when either input is null, the temp class cannot be opened, or the overlay
        /// fails; sfclsSaveTo is written only after every earlier step succeeds.
        /// </summary>
        public bool ClipByXZQ(SFeatureCls sfclsBuff, SFeatureCls sfclsXZQ, SFeatureCls sfclsSaveTo)
        {
            //行政区叠加

            if (sfclsBuff == null || sfclsXZQ == null)
            {
                return false;
            }

            DataBase db = null;
            SFeatureCls sfclsTemp = null;

            // The overlay result goes into a second temp class derived from sfclsBuff, not into
            // sfclsBuff itself.
            IVectorCls tempCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsBuff, out db);
            if (tempCls == null)
            {
                return false;
            }

            sfclsTemp = tempCls as SFeatureCls;

            SPOverlayOption overlayOpt = new SPOverlayOption();
            overlayOpt.OverlayType = OverlayType.ECT;
            overlayOpt.AttOptType = OverlayAttOptType.OnI;
            overlayOpt.InfoOptType = OverlayInfoOptType.KeepFTR;

            SpatialAnalysis spatialAnalysis1 = new SpatialAnalysis();
            spatialAnalysis1.ShowBar = false;
            if (!spatialAnalysis1.SP_OverLay(sfclsBuff, sfclsXZQ, sfclsTemp, overlayOpt))
            {
                return false;
            }

            if (overlayOpt != null)
            {
                overlayOpt.Dispose();
            }

            if (spatialAnalysis1 != null)
            {
                spatialAnalysis1.Dispose();
            }

            QueryDef qDef = new QueryDef();
            // The selection is opened as updatable so its records can be walked while the batch
            // buffer writes attributes to the same class.
            qDef.CursorType = SetCursorType.UpdatableDynamic;

            RecordSet recSet = sfclsTemp.Select(qDef);

            //复制行政区属性
            Record record = null;
            // The order of these fields fixes the order of the values passed to AddRow below.
            short[] fields =
            {
                (short) BaseFldOper.bridadorGetFieldNo(sfclsTemp,"座落单位代码"),
                (short) BaseFldOper.bridadorGetFieldNo(sfclsTemp,"座落单位名称"),
                (short) BaseFldOper.bridadorGetFieldNo(sfclsTemp,"权属单位代码"),
                (short) BaseFldOper.bridadorGetFieldNo(sfclsTemp,"权属单位名称")
              

            };
            int nXzqDm = BaseFldOper.bridadorGetFieldNo(sfclsTemp, "行政区代码");
            int nXzqName = BaseFldOper.bridadorGetFieldNo(sfclsTemp, "行政区名称");

            //批量更新属性
            UpdateBuffer updateBuff = sfclsTemp.BatUpdateAtt(fields);

            recSet.MoveFirst();
            for (; ; recSet.MoveNext())
            {
                if (recSet.IsEOF)
                {
                    break;
                }

                record = recSet.Att;
                string strXzqDm = record.GetFldToStr(nXzqDm);
                string strXzqName = record.GetFldToStr(nXzqName);

                // Code and name go in pairs: with code A and name B, the four fields receive A, B,
                // A, B.
                updateBuff.AddRow(recSet.CurrentID,
                    strXzqDm,
                        strXzqName, 
                    strXzqDm,
                        strXzqName

                   );

            }

            updateBuff.FlushBuff();
            updateBuff.Dispose();




            BaseClsOper.bridadorClsCopy(sfclsSaveTo, sfclsTemp, "", true, false);


            return true;
        }
    }


}
