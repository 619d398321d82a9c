/*
 * Shows parcels from the 宗地 layer in one tab and the focused parcel's 权利人扩展表 records in a second
 * tab, with editing, adding and deleting in edit mode. Init builds the parcel panel once. Each
 * focus change there rebuilds the extension panel from records whose 宗地标识码 equals the parcel's
 * 标识码, and stores that parcel's codes for Add. Add and Delete act on the current extension panel.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public partial class FrmZDRelevanceQLR : HelpBaseForm
    {
        /// <summary>
        /// Edit mode is passed to both panels and is checked before Add and Delete are shown.
        /// </summary>
        private bool m_bolEdit = true;//编辑状态

        private EntityProUserCtrl entityProUserCtrlZD = null;//宗地属性独立自定义控件
        private EntityProUserCtrl entityProUserCtrlQLR = null;//权利人扩展表属性独立自定义控件

        /// <summary>
        /// Set from the last focused parcel row; Add copies these codes into new records.
        /// </summary>
        private string m_StrBSM = "";//标识码
        private string m_StrZDDM = "";//宗地代码

        public FrmZDRelevanceQLR(SFeatureCls sfclsZD, List<long> oidList, bool bolEdit)
        {
            InitializeComponent();

            // Fixes the window at its designed size, overriding the designer's smaller minimum.
            this.MaximumSize = this.MinimumSize = this.Size;
            m_bolEdit = bolEdit;

            Init(sfclsZD, oidList, bolEdit);
        }

        /// <summary>
        /// 宗地及权利人扩展表关联
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="oidList"></param>
        /// <param name="bolEdit"></param>
        private void Init(SFeatureCls sfclsZD, List<long> oidList, bool bolEdit)
        {
            #region 宗地

            // With a null layer or OID list no panel is built, so the extension tab stays empty
            // and Add and Delete do nothing.
            if (sfclsZD != null && oidList != null)
            {
                LyrParm parm = new LyrParm("宗地", sfclsZD, oidList, "标识码");
                List<LyrParm> parms = new List<LyrParm>() { parm };

                entityProUserCtrlZD = new EntityProUserCtrl(parms, true, bolEdit, null, !bolEdit, null);//宗地，可操作，可编辑，选择器，不显示OK
                // The handler is attached before InitData, so any focus change raised during
                // loading is already handled.
                entityProUserCtrlZD.FocusedOIDChanged += entityProUserCtrl_FocusedOIDChanged;
                xtraTabPageZD.Controls.Add(entityProUserCtrlZD);
                entityProUserCtrlZD.Dock = DockStyle.Fill;
                entityProUserCtrlZD.InitData();
            }

            #endregion
        }

        /// <summary>
        /// 属性面板切换选中项
        /// </summary>
        /// <param name="dataRow"></param>
        private void entityProUserCtrl_FocusedOIDChanged(DataRow dataRow)
        {
            if (dataRow != null)
            {
                // A row lacking either column leaves the stored codes and the extension panel as
                // they were.
                if (!dataRow.Table.Columns.Contains("标识码"))
                    return;
                if (!dataRow.Table.Columns.Contains("宗地代码"))
                    return;

                m_StrBSM = dataRow["标识码"].ToString();
                m_StrZDDM = dataRow["宗地代码"].ToString();

                ObjectCls objclsQLR = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
                if (objclsQLR == null)
                    return;

                // An empty 标识码 stops here, since the filter below matches on it.
                if (string.IsNullOrEmpty(m_StrBSM))
                    return;

                //1.检索权利人扩展表中标识码
                QueryDef queryDef = new QueryDef();
                // Quotes are doubled for the filter literal, so the code stays one quoted string.
                queryDef.Filter = string.Format("{0} = '{1}'", "宗地标识码", m_StrBSM.Replace("'", "''"));
                queryDef.CursorType = SetCursorType.CursorTypeDynamic | SetCursorType.CursorTypeStatic | SetCursorType.CursorTypeUpdatable;

                MapGIS.GeoDataBase.RecordSet records = objclsQLR.Select(queryDef);

                List<long> oidsQLR = new List<long>();
                // Collects every matching OID; no match gives an empty list and so an empty panel.
                if (records != null && records.MoveFirst())
                {
                    while (!records.IsEOF)
                    {
                        oidsQLR.Add(records.CurrentID);
                        records.MoveNext();
                    }
                }

                LyrParm parm = new LyrParm("权利人扩展表", objclsQLR, oidsQLR, "OID");
                List<LyrParm> parms = new List<LyrParm>() { parm };

                // The outgoing panel's pending edits go to ModifyAtt before it is replaced, so
                // they do not wait for OK at close.
                if (entityProUserCtrlQLR != null)
                    entityProUserCtrlQLR.ModifyAtt();

                entityProUserCtrlQLR = new EntityProUserCtrl(parms, true, m_bolEdit, null, !m_bolEdit, null);//权利人扩展表，可操作，可编辑，选择器，不显示OK
                // Removes the old panel from the tab before the new one is added and docked to
                // fill it.
                xtraTabPageQLR.Controls.Clear();
                xtraTabPageQLR.Controls.Add(entityProUserCtrlQLR);
                entityProUserCtrlQLR.Dock = DockStyle.Fill;
                entityProUserCtrlQLR.InitData();
            }
        }

        private void simpleButtonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult lets FrmZDRelevanceQLR_FormClosed pass both panels' edits on.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void xtraTabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Add and Delete appear only on the extension tab and only in edit mode; any other tab
            // hides them.
            if (e.Page.Name.Equals("xtraTabPageQLR"))
            {
                if (m_bolEdit)
                {
                    simpleButtonAdd.Visible = true;
                    simpleButtonDelete.Visible = true;
                }
            }
            else
            {
                simpleButtonAdd.Visible = false;
                simpleButtonDelete.Visible = false;
            }
        }

        private void simpleButtonAdd_Click(object sender, EventArgs e)
        {
            if (entityProUserCtrlQLR != null)
            {
                entityProUserCtrlQLR.AddRecord();
                // Ties the new record to the focused parcel by both codes and gives it the state
                // values that FrmImportQLR writes, then passes it to ModifyAtt at once.
                entityProUserCtrlQLR.SetCurAtt("宗地代码", m_StrZDDM);
                entityProUserCtrlQLR.SetCurAtt("宗地标识码", m_StrBSM);
                entityProUserCtrlQLR.SetCurAtt("from_stateid", "0");
                entityProUserCtrlQLR.SetCurAtt("to_stateid", "100000000");
                entityProUserCtrlQLR.ModifyAtt();
            }
        }

        private void simpleButtonDelete_Click(object sender, EventArgs e)
        {
            if (entityProUserCtrlQLR != null)
            {
                entityProUserCtrlQLR.DeleteCurEdit();
            }
        }

        /// <summary>
        /// Runs on OK, Cancel and the window's close box. Only OK passes the pending edits in
        /// either panel to ModifyAtt; Cancel and the close box drop them.
        /// </summary>
        private void FrmZDRelevanceQLR_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK)
                return;

            if (entityProUserCtrlZD != null)
                entityProUserCtrlZD.ModifyAtt();

            if (entityProUserCtrlQLR != null)
                entityProUserCtrlQLR.ModifyAtt();
        }
    }
}
