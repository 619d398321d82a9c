/*
 * Fills the new-code columns of two DataTables, ZL rows and QS rows, for one administrative
 * reassignment under a destination code. The abstract base offers three steps that share
 * dicCodeOld2New. XBZldwdm allocates new codes for ZL rows at one level and records each
 * old-to-new pair. XBGroupInheritVillage gives group rows their village's new prefix.
 * XBQsdwdmReferZl copies the recorded mappings onto QS rows. Because the later steps only read
 * what the earlier ones recorded, each subclass's XBFunction calls them in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 区域界线编辑 执行编码修编的基类方法 核心的方式是采用map格式对新旧代码进行转换
    /// 为了速度，暂未采用图层的方式
    /// </summary>
    public abstract class HG_XBCodeNameBase
    {
        /// <summary>
        /// 作业文件夹中的租赁单位界线
        /// </summary>
        protected DataTable m_datTblZl = null;

        /// <summary>
        /// 作业文件夹中的权属单位界线
        /// </summary>
        protected DataTable m_datTblQs = null;

        /// <summary>
        /// 划归到的目标代码
        /// </summary>
        protected string m_strDestinationCode = null;


        /// <summary>
        /// Maps each old code to its new code for one instance. XBZldwdm and XBGroupInheritVillage
        /// fill it, and XBQsdwdmReferZl and XBGroupInheritVillage read it.
        /// </summary>
        protected Dictionary<string, string> dicCodeOld2New = null;

        /// <summary>
        /// Each subclass chooses the level and the sequence of steps.
        /// </summary>
        public abstract void XBFunction();


        public HG_XBCodeNameBase(DataTable datTblZl, DataTable datTblQs, string strDestinationCode)
        {
            m_datTblZl = datTblZl;
            m_datTblQs = datTblQs;
            m_strDestinationCode = strDestinationCode;
            dicCodeOld2New = new Dictionary<string, string>();
        }

        /// <summary>
        /// 为租赁单位代码进行赋值
        /// </summary>
        protected void XBZldwdm(HG_REGION_LEVEL regionLev)
        {
            // Selects only ZL rows whose old code length equals the code length of the given
            // level, so rows from other levels are left alone.
            DataRow[] drs = m_datTblZl.Select(" len(" + HG_FN_DEF.strOldCode + ")  = " + AlterCommonOper.GetRegionCodeLen(regionLev) + "");
            if (drs.Length == 0)
            {
                return;
            }
            // One new code is requested for each selected row, all generated under the destination
            // code.
            HG_XBCodeNameMDB xBCodeNameMDB = new HG_XBCodeNameMDB(m_strDestinationCode, drs.Length, regionLev);
            List<string> lstNewCode = xBCodeNameMDB.ExecuteXB();
            // If the generator returns a different number of codes, no row is changed and nothing
            // is recorded.
            if (lstNewCode.Count != drs.Length)
            {
                return;
            }
            for (int iLop = 0; iLop < lstNewCode.Count; iLop++)
            {
                // Rows and new codes are paired by index: the i-th selected row gets the i-th
                // generated code, and its new name is cleared.
                drs[iLop][HG_FN_DEF.strNewCode] = lstNewCode[iLop];
                drs[iLop][HG_FN_DEF.strNewName] = null;
                // Add throws if two selected rows share the same old code.
                dicCodeOld2New.Add(drs[iLop][HG_FN_DEF.strOldCode].ToString(), lstNewCode[iLop]);
            }
        }

        /// <summary>
        /// 为权属单位代码进行匹配赋值,原理是：权属的代码会参考新建的租赁中某部分代码进行赋值
        /// </summary>
        protected void XBQsdwdmReferZl()
        {
            foreach (DataRow dr in m_datTblQs.Rows)
            {
                // The QS old code is trimmed before lookup. Rows with no recorded mapping keep
                // their new-code column as it is.
                string strOldCode = dr[HG_FN_DEF.strOldCode].ToString().Trim();
                if (dicCodeOld2New.ContainsKey(strOldCode))
                {
                    dr[HG_FN_DEF.strNewCode] = dicCodeOld2New[strOldCode];
                    dr[HG_FN_DEF.strNewName] = null;
                }
            }
        }

        /// <summary>
        /// 组合并到村的时候，要求组代码按其所在村代码修改
        /// </summary>
        protected void XBGroupInheritVillage()
        {
            // Selects group-level ZL rows. These rows are not given codes of their own, but
            // inherit their village's new code.
            DataRow[] drs = m_datTblZl.Select(" len(" + HG_FN_DEF.strOldCode + ")  = " + AlterCommonOper.GetRegionCodeLen(HG_REGION_LEVEL.strGroup) + "");

            foreach (DataRow dr in drs)
            {
                string strChangedCode = dr[HG_FN_DEF.strOldCode].ToString().Trim();
                // The leading village-length characters of a group code are its village code. For
                // example, with a three-character village prefix, group 12345 belongs to village
                // 123.
                string strVillageCode = strChangedCode.Substring(0, AlterCommonOper.GetRegionCodeLen(HG_REGION_LEVEL.strVillage));

                if (dicCodeOld2New.ContainsKey(strVillageCode))
                {
                    // Only the village prefix is swapped; the rest of the group code stays.
                    string strNewGroupCode = dicCodeOld2New[strVillageCode] + strChangedCode.Substring(strVillageCode.Length);
                    // The group's new-code column takes the new village prefix, and the mapping is kept
                    // for the ownership step.
                    dr[HG_FN_DEF.strNewCode] = strNewGroupCode;
                    dr[HG_FN_DEF.strNewName] = null;
                    // Continuing the example, if village 123 maps to 789, group 12345 becomes
                    // 78945. The indexer overwrites an existing entry instead of throwing.
                    dicCodeOld2New[strChangedCode] = strNewGroupCode;
                }
            }
        }
    }

    /// <summary>
    /// 组划归村的方式
    /// </summary>
    public sealed class HG_XBCode_Group2Village : HG_XBCodeNameBase
    {
        public HG_XBCode_Group2Village(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        /// <summary>
        /// Allocates new group-level codes, then carries them over to matching QS rows.
        /// </summary>
        public override void XBFunction()
        {
            this.XBZldwdm(HG_REGION_LEVEL.strGroup);
            this.XBQsdwdmReferZl();
        }
    }

    /// <summary>
    /// 村划归村
    /// </summary>
    public sealed class HG_XBCode_Village2Village : HG_XBCodeNameBase
    {
        public HG_XBCode_Village2Village(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        public override void XBFunction()
        {
            // These are the same group-level steps as in HG_XBCode_Group2Village.
            this.XBZldwdm(HG_REGION_LEVEL.strGroup);
            this.XBQsdwdmReferZl();
        }
    }

    /// <summary>
    /// 村代码更名
    /// </summary>
    public sealed class HG_XBCode_VillageCodeChange : HG_XBCodeNameBase
    {
        public HG_XBCode_VillageCodeChange(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        public override void XBFunction()
        {
            // These are the same group-level steps as in HG_XBCode_Group2Village.
            this.XBZldwdm(HG_REGION_LEVEL.strGroup);
            this.XBQsdwdmReferZl();
        }
    }

    /// <summary>
    /// 乡划归到村
    /// </summary>
    public sealed class HG_XBCode_Town2Village : HG_XBCodeNameBase
    {
        public HG_XBCode_Town2Village(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        public override void XBFunction()
        {
            // These are the same group-level steps as in HG_XBCode_Group2Village.
            this.XBZldwdm(HG_REGION_LEVEL.strGroup);
            this.XBQsdwdmReferZl();
        }
    }

    /// <summary>
    /// 村划归到乡
    /// </summary>
    public sealed class HG_XBCode_Village2Town : HG_XBCodeNameBase
    {
        public HG_XBCode_Village2Town(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        public override void XBFunction()
        {
            // Village codes are allocated first, so that XBGroupInheritVillage can find each
            // village's new code. XBQsdwdmReferZl then sees both the village and the group
            // mappings.
            this.XBZldwdm(HG_REGION_LEVEL.strVillage);
            this.XBGroupInheritVillage();
            this.XBQsdwdmReferZl();
        }
    }

    /// <summary>
    /// 乡划归到乡
    /// </summary>
    public sealed class HG_XBCode_Town2Town : HG_XBCodeNameBase
    {
        public HG_XBCode_Town2Town(DataTable datTblZl, DataTable datTblQs, string strDestinationCode) : base(datTblZl, datTblQs, strDestinationCode) { }

        public override void XBFunction()
        {
            // These are the same three steps, in the same order, as in HG_XBCode_Village2Town.
            this.XBZldwdm(HG_REGION_LEVEL.strVillage);
            this.XBGroupInheritVillage();
            this.XBQsdwdmReferZl();
        }
    }
}
