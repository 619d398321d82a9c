/*
 * Holds, for one configured layer, the feature class shown in the current map and the temporary
 * history, update and update-project classes built beside it. The constructor takes the layer
 * names from an EIDLyrCfg. CreateSfCls finds the map layer by name and creates the temporary
 * classes with the configured extra fields. CloseSfCls closes them and deletes them when asked.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 图层基础信息
    /// </summary>
    public class GxsbLyrInfo
    {
        protected static string m_strShpPath = "";

        /// <summary>
        /// 图层名
        /// </summary>
        public string strLyrName = "";

        /// <summary>
        /// 图层英文名
        /// </summary>
        public string strEnName = "";

        /// <summary>
        /// 图层配置
        /// </summary>
        public EIDLyrCfg m_lyrCfg = null;


        /// <summary>
        /// 用于加载显示的图层
        /// </summary>
        public SFeatureCls m_sfCurCls = null;

        /// <summary>
        /// 历史库
        /// </summary>
        public SFeatureCls m_sfOrgCls = null;

        /// <summary>
        /// 历史库临时图层 
        /// </summary>
        public SFeatureCls m_sfHisCls = null;

        /// <summary>
        /// 更新库临时图层
        /// </summary>
        public SFeatureCls m_sfGxCls = null;

        /// <summary>
        /// 更新工程库临时图层
        /// </summary>
        public SFeatureCls m_sfGxgcCls = null;

        /// <summary>
        /// 额外存储
        /// </summary>
        public object Tag1 = null;

        /// <summary>
        /// 额外存储
        /// </summary>
        public object Tag2 = null;

        /// <summary>
        /// 额外存储
        /// </summary>
        public object Tag3 = null;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="lyrCfg"></param>
        public GxsbLyrInfo(EIDLyrCfg lyrCfg)
        {
            m_lyrCfg = lyrCfg;

            strLyrName = lyrCfg.strLyr;
            strEnName = lyrCfg.strEnName;

        }

        /// <summary>
        /// 图层创建
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="fldsAdd"></param>
        /// <param name="strClsName"></param>
        public void CreateTmpSfcls(DataBase db, int dsid, out SFeatureCls sfcls, MapGIS.GeoObjects.Att.Field[] fldsAdd, string strClsName)
        {
            IVectorCls vctCls = null;
            // bridadorNewCls gets m_sfCurCls as its first argument, which is why CreateSfCls fills
            // m_sfCurCls before calling this. The cast with as yields null when the created class
            // is not an SFeatureCls.
            BaseClsOper.bridadorNewCls(m_sfCurCls, strClsName, db, dsid, ref vctCls);
            sfcls = vctCls as SFeatureCls;

            for (int i = 0; i < fldsAdd.Length; i++)
            {
                // Field arrays read by MG_ID_Cfg.GetFldInfo keep a null slot for each entry
                // without a name, and those slots are skipped here.
                if (fldsAdd[i] == null)
                    continue;

                BaseFldOper.bridadorAppendFld(sfcls, fldsAdd[i].FieldName,
                            fldsAdd[i].FieldType, 2, fldsAdd[i].MskLength, fldsAdd[i].PointLength, null);

            }
        }

        /// <summary>
        /// 图层创建
        /// </summary>
        /// <param name="strPreFix"></param>
        /// <param name="strSufFix"></param>
        public bool CreateSfCls(DataBase db, int dsid, string strPreFix, string strSufFix)
        {
            //图层配置
            if (m_lyrCfg == null)
                return false;

            // Only the history class is cleared before the lookup. A failed lookup therefore
            // leaves m_sfHisCls null while the update classes keep whatever an earlier call
            // stored.
            m_sfHisCls = null;

            // Without the display layer no temporary class is created and the method returns
            // false.
            m_sfCurCls = BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(null), strLyrName, true);
            if (m_sfCurCls == null)
                return false;

            //创建图层
            CreateTmpSfcls(db, dsid, out m_sfHisCls, m_lyrCfg.cfgOfHis.fldsAdd, strPreFix + m_lyrCfg.cfgOfHis.strEnName + strSufFix);

            // Class names join prefix, configured English name and suffix: prefix "T_", name
            // "DLTB" and suffix "_1" give "T_DLTB_1".
            CreateTmpSfcls(db, dsid, out m_sfGxCls, m_lyrCfg.cfgOfGx.fldsAdd, strPreFix + m_lyrCfg.cfgOfGx.strEnName + strSufFix);

            // Only layers whose gxType is GX_GXGC get the update-project class.
            if (m_lyrCfg.gxType == EnumGxsbLyrType.GX_GXGC)
            {
                CreateTmpSfcls(db, dsid, out m_sfGxgcCls, m_lyrCfg.cfgOfGxgc.fldsAdd, strPreFix + m_lyrCfg.cfgOfGxgc.strEnName + strSufFix);
            }

            return true;
        }

        /// <summary>
        /// 关闭表，是否删除
        /// </summary>
        public bool CloseSfCls(bool bRemove)
        {
            AlterCommonOper.CloseTmpCls(m_sfHisCls, bRemove);
            AlterCommonOper.CloseTmpCls(m_sfGxCls, bRemove);

            // m_sfGxgcCls stays null for layers that never needed the update-project class, so it
            // is closed only when set. The method returns true in every case.
            if (m_sfGxgcCls != null)
                AlterCommonOper.CloseTmpCls(m_sfGxgcCls, bRemove);

            return true;
        }
    }
}
