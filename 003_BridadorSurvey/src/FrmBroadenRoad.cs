/*
 * Lets the user choose which road centre-line features of one map layer to widen, and set a
 * widening radius in metres for each, then hands the choices back to the caller. On load, the
 * layer's feature OIDs become rows of a DataTable bound to the grid. Every row starts selected and
 * uses the radius typed in the top box. Editing that box or the select-all check rewrites that
 * column in every row, and focusing a row highlights its feature on the current map. The widen
 * button collects the checked rows into lstBroadenRoadInfo and sets the dialog result to OK.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 拓宽道路窗体
    /// </summary>
    /// <remarks>
    /// 主要用于通过道路中心线拓宽至道路宽度
    /// </remarks>
    public partial class FrmBroadenRoad : XtraForm
    {
        /// <summary>
        /// Both arguments are kept as given. If either is null, the load step fills nothing, so the
        /// grid has no rows and the widen button does nothing.
        /// </summary>
        public FrmBroadenRoad(MapLayer mpLyr, List<long> lstLyrOID)
        {
            InitializeComponent();

            m_mpLyr = mpLyr;
            m_lstLyrOID = lstLyrOID;
        }

        private MapGIS.GeoMap.MapLayer m_mpLyr;

        /// <summary>
        /// Holds the feature OIDs that fill the grid, one row each. It is also checked before a
        /// row's feature is highlighted.
        /// </summary>
        private List<long> m_lstLyrOID;

        /// <summary>
        /// Stays null until the widen button is clicked. After that it holds one entry per checked
        /// row, for the caller to read once the dialog returns OK.
        /// </summary>
        public List<BroadenRoadInfo> lstBroadenRoadInfo = null;

        /// <summary>
        /// Has the columns Select, OID and BroadenRadius. These names must match the grid columns'
        /// FieldName values, or the grid shows no data for those columns.
        /// </summary>
        private DataTable m_dtBroadenInfo;

        private void FrmBroadenRoad_Load(object sender, EventArgs e)
        {
            if ((m_mpLyr != null) && (m_lstLyrOID != null))
            {
                textEditLyrName.Text = m_mpLyr.Name;
                LoadBroadInfo2GridControl();
            }
        }

        /// <summary>
        /// 加载拓宽路信息至gridcontrol中
        /// </summary>
        private void LoadBroadInfo2GridControl()
        {
            InitBroadenInfoDT();

            if (m_dtBroadenInfo != null)
            {
                // The radius box starts at 0.01, so rows normally get 0.01. The value 0.1 is used
                // only when the box's text fails to parse.
                double dBroadenRadius = double.MinValue;
                if (!double.TryParse(textEditBroadenRadius.Text, out dBroadenRadius))
                {
                    dBroadenRadius = 0.1;
                }

                for (int i = 0; i < m_lstLyrOID.Count; ++i)
                {
                    long lOID = m_lstLyrOID[i];
                    // Values follow the column order Select, OID, BroadenRadius. For example, OIDs
                    // 5 and 9 with a radius of 0.01 give the rows (true, 5, 0.01) and (true, 9,
                    // 0.01).
                    m_dtBroadenInfo.Rows.Add(true, lOID, dBroadenRadius);
                }
            }
        }

        /// <summary>
        /// 初始化拓宽路信息表
        /// </summary>
        private void InitBroadenInfoDT()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Select", System.Type.GetType("System.Boolean"));
            dt.Columns.Add("OID", System.Type.GetType("System.Int64"));
            dt.Columns.Add("BroadenRadius", System.Type.GetType("System.Double"));
            dt.AcceptChanges();

            m_dtBroadenInfo = dt;
            // Rebinding replaces any earlier table, so calling this again drops the existing rows.
            this.gridCtrlBroadenInfo.DataSource = m_dtBroadenInfo;
        }

        private void gridViewBroadenInfo_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "BroadenRadius")
            {
                // The row comes from the focused row handle, mapped to a table index. The guard
                // stops on a negative index or one past the table's end.
                int iIndex = gridViewBroadenInfo.GetDataSourceRowIndex(gridViewBroadenInfo.FocusedRowHandle);
                if (!(iIndex >= 0 && m_dtBroadenInfo != null && m_dtBroadenInfo.Rows.Count >= (iIndex + 1)))
                {
                    return;
                }

                object objValue = m_dtBroadenInfo.Rows[iIndex]["BroadenRadius"];
                // A cleared cell holds DBNull, whose text is empty, so it is stored as 0.0 instead
                // of staying blank.
                if (objValue != null && objValue.ToString() == string.Empty)
                {
                    m_dtBroadenInfo.Rows[iIndex]["BroadenRadius"] = 0.0;
                }
            }
        }

        private void gridViewBroadenInfo_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (mapCtrl == null)
            {
                return;
            }
            // The old highlight is removed first, so only the focused row's feature stays
            // highlighted, and nothing stays highlighted when the new row fails the checks below.
            mapCtrl.ClearFocusData(FocusDataType.SymbolFocus);

            int iIndex = gridViewBroadenInfo.GetDataSourceRowIndex(gridViewBroadenInfo.FocusedRowHandle);
            if (!(iIndex >= 0 && m_dtBroadenInfo != null && m_dtBroadenInfo.Rows.Count >= (iIndex + 1)))
            {
                return;
            }

            object objOID = m_dtBroadenInfo.Rows[iIndex]["OID"];
            long lOID = 0;
            if (!long.TryParse(objOID == null ? string.Empty : objOID.ToString(), out lOID))
            {
                return;
            }
            // Only OIDs passed in by the caller are highlighted on m_mpLyr.
            if (!m_lstLyrOID.Contains(lOID))
            {
                return;
            }

            mapCtrl.PushFocusData(m_mpLyr, lOID, FocusDataType.SymbolFocus);
        }

        private void checkEditSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (m_dtBroadenInfo == null)
            {
                return;
            }
            bool bChecked = checkEditSelectAll.Checked;
            BatchModifyDTData(m_dtBroadenInfo, "Select", bChecked);
        }

        /// <summary>
        /// 批量修改dt表中的数据
        /// </summary>
        /// <param name="strColName">列名称</param>
        private void BatchModifyDTData(DataTable dt, string strColName, object objValue)
        {
            if (dt != null)
            {
                int iRowCount = dt.Rows.Count;
                for (int i = 0; i < iRowCount; ++i)
                {
                    dt.Rows[i][strColName] = objValue;
                }
                // Makes an open in-place cell editor show the new value.
                gridViewBroadenInfo.RefreshEditor(true);
            }
        }

        private void textEditBroadenRadius_EditValueChanged(object sender, EventArgs e)
        {
            double dBroadenRadius;
            // Partial or non-numeric text leaves the rows unchanged. The table may still be null
            // here before load, and BatchModifyDTData skips a null table.
            if (!double.TryParse(textEditBroadenRadius.Text, out dBroadenRadius))
            {
                return;
            }
            BatchModifyDTData(m_dtBroadenInfo, "BroadenRadius", dBroadenRadius);
        }

        private void simpleBtnBroaden_Click(object sender, EventArgs e)
        {
            if (m_dtBroadenInfo == null)
            {
                return;
            }

            lstBroadenRoadInfo = new List<BroadenRoadInfo>();
            for (int i = 0; i < m_dtBroadenInfo.Rows.Count; ++i)
            {
                // Unchecked rows are skipped, so unticking every row yields an empty list.
                bool bSelect = Convert.ToBoolean(m_dtBroadenInfo.Rows[i]["Select"]);
                if (bSelect)
                {
                    BroadenRoadInfo bdRdInfo = new BroadenRoadInfo()
                    {
                        OID = Convert.ToInt64(m_dtBroadenInfo.Rows[i]["OID"]),
                        BroadenRadius = Convert.ToDouble(m_dtBroadenInfo.Rows[i]["BroadenRadius"])
                    };
                    lstBroadenRoadInfo.Add(bdRdInfo);
                }
            }

            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (mapCtrl == null)
            {
                return;
            }

            mapCtrl.ClearFocusData(FocusDataType.SymbolFocus);

            // This line is reached only when a map control is found. Otherwise the list is built
            // but the dialog result is not set.
            this.DialogResult = DialogResult.OK;
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
