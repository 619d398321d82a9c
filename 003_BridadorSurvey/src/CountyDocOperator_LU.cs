/*
 * Creates a county-level project through a custom dialog and can then apply one chosen spatial
 * reference to the new project file. ShowNewPrjSetDlg keeps the dialog's path, reference and apply
 * flag in fields as well as returning them through its ref parameters. NewPrj reads those fields
 * after the base creation has finished.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;

using Bridador.BaseOper;
using Bridador.DcMainUI;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;
namespace Bridador.Survey
{
    /// <summary>
    /// 自定义县级新建工程
    /// </summary>
    public class CountyDocOperator_LU : Bridador.DcMainUI.CountryDocOperatorEx
    {
        /// <summary>
        /// 工程路径
        /// </summary>
        protected string m_strPrjPath = null;
        /// <summary>
        /// 工程空间参考系信息
        /// </summary>
        protected SRefData m_srefData = null;
        /// <summary>
        /// 是否设置统一空间参考系
        /// </summary>
        protected bool n_bSetSref = false;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="hook">套合软件基本接口</param>
        public CountyDocOperator_LU(IApplication hook)
            : base(hook)
        {
        }

        /// <summary>
        ///新建工程
        /// </summary>
        public override void NewPrj()
        {
            // Base creation runs first, so the reference step below works on the file it produced
            // at m_strPrjPath.
            base.NewPrj();
            //设置统一空间参考系
            if (n_bSetSref)
            {
                DebugTool.yDebugStr("统设空间参考系");
                // If the file is missing or no reference was chosen, the step ends quietly and the
                // project keeps the reference it was created with.
                if (!File.Exists(m_strPrjPath))
                {
                    return;
                }

                if (null == m_srefData)
                {
                    return;
                }

                // A separate Document is opened on the project file only for this step and is
                // closed right after the reference is set.
                Document doc = new Document();
                doc.Open(m_strPrjPath);
                SrefSetTool sref = new SrefSetTool();
                
                sref.SetDocSref(doc,m_srefData);
                doc.Close(false);

            }

        }

        /// <summary>
        /// 显示新建工程对应窗口
        /// </summary>
        protected override bool ShowNewPrjSetDlg(ref string strPrjPath, ref Dictionary<string, string> dicNameAndURL, ref DataTable dt_code, ref SRefData srefData)
        {
            FormCreateProject_LU frm = new FormCreateProject_LU();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The chained assignment hands the path to the caller through ref and keeps it in
                // the field NewPrj reads.
                m_strPrjPath = strPrjPath = frm.m_strPrjPath;
                
                //成果路径信息
                dicNameAndURL = frm.dicNameAndURL;

                //获得时间编码表
                dt_code = frm.m_DataTable;

                //获得统设空间参考系
                m_srefData = srefData = frm.buttonEditSrsInfo.Tag as SRefData;

                n_bSetSref = frm.n_bSetSref;

                return true;
            }
            // On cancel the ref parameters and fields keep their earlier values.
            return false;
        }
    }
}
