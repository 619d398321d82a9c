/*
 * Lets the user pick regions from a tree that only offers counties whose codes appear in the
 * "县级行政区" layer, filtered by the 描述说明 value in strMSSM. On load, GetRecordSet collects those codes
 * and passes them to a new UserControlRegionTree, which fills panelRegionTree. On confirm, the
 * selected regions still present in that code list become LstRegionOut, the three checkbox states
 * are copied into bCvt2Arc, bView and bUseGauss, and the form closes with OK for the caller to
 * read these members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Att;
using Bridador.BaseDC;
using Bridador.BaseOneMap;
using Bridador.DataCheck;
using Bridador.BaseGisOper;
using Bridador.DcMainUI;
using Bridador.BaseStat;
using Bridador.MapOut;
using Bridador.StatEngine;
using Bridador.BaseSurvey;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    public partial class FormJHTBMapOut_HD_gauss : XtraForm
    {
        public FormJHTBMapOut_HD_gauss()
        {
            InitializeComponent();
        }

        #region 参数定义
        // 输出的地区列表
        private List<BaseRegionObject> lstRegion = null;
        public List<BaseRegionObject> LstRegion
        {
            get { return lstRegion; }
            set { lstRegion = value; }
        }

        //默认输出县级以下行政区域
        private List<BaseRegionObject> lstRegionOut = null;
        public List<BaseRegionObject> LstRegionOut
        {
            get { return lstRegionOut; }
            set { lstRegionOut = value; }
        }

        /// <summary>
        /// Matched against the 描述说明 field in GetRecordSet, so it must be set before the form loads.
        /// </summary>
        public string strMSSM = "01";

        //导出图像的类型,临时图层导出
        public bool bCvt2Arc = false;

        // 生成数据后是否立即查看
        public bool bView = true;

        public bool bUseGauss = true;

        //行政区域树
        public  UserControlRegionTree regionTree = null;


        //界线库中对应的行政区代码
        private List<string> listRegionCode = null;

        /// <summary>
        /// Passed to the region tree as its current year when the form loads.
        /// </summary>
        public string strDefaultYear = null;
        #endregion

        #region 窗体事件
        private void FormJHTBMapOut_HD_gauss_Load(object sender, EventArgs e)
        {
            // Runs before the tree is built because the tree takes this code list; it is null if
            // the layer cannot be found.
            listRegionCode = GetRecordSet();

            regionTree = new UserControlRegionTree(null, 2, true, false, listRegionCode);
            regionTree.CurYear = this.strDefaultYear;
            lstRegion = regionTree.CurRegionLst;
            regionTree.Dock = DockStyle.Fill;
            this.panelRegionTree.Controls.Add(regionTree);
        }

        //获取界线库在图层里面对应的行政区代码
        public List<string> GetRecordSet()
        {
            List<string> listCode = new List<string>();
            SFeatureCls pSfcls = BaseGlobalOper.bridadorMapCurGetSfcls("县级行政区");
            // Returning null rather than an empty list makes btnConfirm_Click keep every selected
            // region.
            if (pSfcls == null) { return null; }

            QueryDef queryDef = new QueryDef();
            // With the default strMSSM of "01", the filter becomes 描述说明 = '01'.
            queryDef.Filter = string.Format("描述说明 = '{0}'", strMSSM);
            RecordSet rcdSet = pSfcls.Select(queryDef);
            // If no field is named 行政区代码, this returns 0, so codes are read from the first field
            // instead.
            int fldIndexXzqdm = GetFldIndex(rcdSet);
            if (rcdSet != null && rcdSet.Count > 0)
            {
                rcdSet.MoveFirst();

                while (!rcdSet.IsEOF)
                {
                    Record pRcd = rcdSet.Att;
                    string val = null;
                    if (pRcd.get_FldVal(fldIndexXzqdm) != null)
                    {
                        val = pRcd.get_FldVal(fldIndexXzqdm).ToString();
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Each code is kept once; for example, two records with code 420102
                            // add one entry.
                            if (!listCode.Contains(val))
                            {
                                listCode.Add(val);
                            }
                        }
                    }


                    rcdSet.MoveNext();

                }
            }



            rcdSet.Detach();

            queryDef.Dispose();
            return listCode;
        }

        //获取属性字段的字段索引
        public int GetFldIndex(RecordSet rcdSet)
        {
            // Stays 0 when the record set is null or empty, or when the field name is not matched.
            int fldIndex = 0;


            if (rcdSet != null && rcdSet.Count > 0)
            {
                Fields fs = rcdSet.Fields;
                for (int i = 0; i < fs.Count; i++)
                {
                    Field field = fs[i];
                    if (field.FieldName == "行政区代码")
                    {
                        fldIndex = i;
                        break;
                    }

                }

            }


            return fldIndex;
        }
        private void btnConfirm_Click(object sender, EventArgs e)
        {    //清除原有地区列表
            // A new list is built on each confirm, so an earlier result is replaced rather than
            // extended.
            this.lstRegionOut = new List<BaseRegionObject>();

            //获取当前区域树选中的地区
            BaseRegionObjects selectedRegionObjects = regionTree.GetCurrentSelect();
            foreach (BaseRegionObject temp in selectedRegionObjects)
            {
                // Only regions whose code occurs in the county layer are kept; if the layer could
                // not be found, listRegionCode is null and every selected region is kept.
                if (listRegionCode != null && !listRegionCode.Contains(temp.RegionCode))
                    continue;
                lstRegionOut.Add(temp);
            }
            this.bCvt2Arc = checkEditCvt2Arc.Checked;
            this.bView = checkEditView.Checked;
            this.bUseGauss = checkEditUseGauss.Checked;
            // Setting DialogResult is the signal a ShowDialog caller checks before reading
            // LstRegionOut and the flags.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btnConcel_Click(object sender, EventArgs e)
        {
            // Cancel leaves lstRegionOut and the three flags as they were before the dialog
            // opened.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        #endregion
    }
}
