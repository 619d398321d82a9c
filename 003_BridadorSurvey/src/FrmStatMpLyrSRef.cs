/*
 * Builds, for each open map, a table of its leaf layers with their bounding range, spatial
 * reference name and enclosing group, and shows the selected map's table in the grid. InitHMI
 * walks every map, flattens its layers through group layers into (layer, group name) pairs with
 * GetMpLyrSRefInfo and GetGroupNameAndMpLyr, and turns each list into a DataTable cached by map
 * name. Choosing a map in the combo box only binds its cached table, so tables change only after a
 * refresh rebuilds the cache. GetFrmStatMpLyrSRef hands out one shared instance until it is
 * disposed, and closing the form clears the cache and raises CreateNewFrmEvent.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FrmStatMpLyrSRef : DevExpress.XtraEditors.XtraForm
    {
        public delegate void CreateNewFrmEventHandler();
        public event CreateNewFrmEventHandler CreateNewFrmEvent;
        /// <summary>
        /// Shared instance for GetFrmStatMpLyrSRef; it is replaced once it is null or disposed.
        /// </summary>
        private static FrmStatMpLyrSRef m_FrmStatMpLyrSRef;
        /// <summary>
        /// 地图名称到地图图层参考系信息
        /// </summary>
        private Dictionary<string, DataTable> m_dicMapNameToMapDT = new Dictionary<string, DataTable>();

        public FrmStatMpLyrSRef()
        {
            InitializeComponent();
        }

        public static FrmStatMpLyrSRef GetFrmStatMpLyrSRef()
        {
            if (m_FrmStatMpLyrSRef == null || m_FrmStatMpLyrSRef.IsDisposed)
            {
                m_FrmStatMpLyrSRef = new FrmStatMpLyrSRef();
            }

            return m_FrmStatMpLyrSRef;
        }

        private void FrmStatMpLyrSRef_Load(object sender, EventArgs e)
        {
            // Pins the form to its designed size so it cannot be resized.
            this.MaximumSize = this.MinimumSize = this.Size;
            InitHMI();
        }

        private void InitHMI()
        {
            // Cache and items are emptied first so a refresh rebuilds from scratch instead of
            // piling up entries.
            m_dicMapNameToMapDT.Clear();
            comboBoxEditMapName.Text = string.Empty;
            comboBoxEditMapName.Properties.Items.Clear();

            Maps lstMaps = BaseGlobalOper.bridadorGetCurMaps();
            Map curMap = BaseGlobalOper.bridadorGetCurMap();
            // With no maps or an unnamed current map the combo box stays empty and the grid keeps
            // its previous DataSource.
            if (lstMaps == null || lstMaps.Count == 0 || curMap == null || string.IsNullOrWhiteSpace(curMap.Name))
            {
                return;
            }
            
            string strName = null;
            for (int ii = 0; ii < lstMaps.Count; ii++)
            {
                Map map = lstMaps.GetMap(ii);
                if (map != null && !string.IsNullOrWhiteSpace(map.Name))
                {
                    strName = map.Name;
                    // A repeated map name adds another item, but only the first table for that
                    // name is cached.
                    comboBoxEditMapName.Properties.Items.Add(strName);

                    List<object[]> lstArrObjsMpLyrAndGroup = new List<object[]>();
                    GetMpLyrSRefInfo(map, ref lstArrObjsMpLyrAndGroup);

                    GetMapDataTable(strName, lstArrObjsMpLyrAndGroup, ref m_dicMapNameToMapDT);
                    lstArrObjsMpLyrAndGroup.Clear();
                }
            }

            // Selecting the current map raises SelectedIndexChanged, which binds its table;
            // otherwise the first map is shown.
            strName = curMap.Name;

            if (comboBoxEditMapName.Properties.Items.Contains(strName))
            {
                comboBoxEditMapName.SelectedItem = strName;
            }
            else if (comboBoxEditMapName.Properties.Items.Count > 0)
            {
                comboBoxEditMapName.SelectedIndex = 0;
            }
        }

        private void   GetMapDataTable(string strMapName, List<object[]> lstArrObjsMpLyrAndGroup, ref Dictionary<string, DataTable> dicMapNameToMapDT)
        {
            if (lstArrObjsMpLyrAndGroup == null || m_dicMapNameToMapDT == null || string.IsNullOrWhiteSpace(strMapName))
            {
                return;
            }

            // 统计列信息

            DataTable DTSRef = new DataTable();
            // These column names match the grid columns' FieldName values, which is how the
            // designer columns bind.
            DTSRef.Columns.Add("MpLyrName", Type.GetType("System.String"));
            DTSRef.Columns.Add("DataField", Type.GetType("System.String"));
            DTSRef.Columns.Add("SRef", Type.GetType("System.String"));
            DTSRef.Columns.Add("GroupName", Type.GetType("System.String"));
            DTSRef.AcceptChanges();

            // 统计行信息
            int nObjsCount = lstArrObjsMpLyrAndGroup.Count;
            for (int ii = 0; ii < nObjsCount; ii++)
            {
                object[] objsMyLyrAndGroup = lstArrObjsMpLyrAndGroup[ii];
                MapLayer mpLyr = objsMyLyrAndGroup[0] as MapLayer;
                string strGroupName = objsMyLyrAndGroup[1] == null ? null : objsMyLyrAndGroup[1].ToString();
                
                // Top-level layers carry string.Empty rather than null, so they are kept with an
                // empty group cell.
                if (mpLyr == null || strGroupName == null)
                {
                    continue;
                }

                Rect rect = mpLyr.Range;
                string strDataField = GetDataField(rect);
                
                SRefData sRef = mpLyr.GetSrefInfo();
                // Used when the layer returns no spatial reference info.
                string strSRefName = "DEFAULT Sref";
                if (sRef != null)
                {
                    strSRefName = sRef.SRSName;
                }

                DTSRef.Rows.Add(mpLyr.Name, strDataField, strSRefName, strGroupName);
            }

            // For a duplicate map name the first table built wins and later ones are dropped.
            if (!dicMapNameToMapDT.ContainsKey(strMapName))
            {
                dicMapNameToMapDT[strMapName] = DTSRef;
            }
        }

        private void StatMpLyrSRef(string strMapName)
        {
            if (string.IsNullOrWhiteSpace(strMapName) || !m_dicMapNameToMapDT.ContainsKey(strMapName))
            {
                return;
            }

            DataTable DtSRef = m_dicMapNameToMapDT[strMapName];
            if (DtSRef == null)
            {
                return;
            }

            gridControlMpLyrSRef.DataSource = DtSRef;
        }

        private string GetDataField(Rect rect)
        {
            if (rect == null)
            {
                // A missing range still yields four numbers in the same layout.
                return "0,0,0,0";
            }

            // Order is XMin,YMin,XMax,YMax; for example a range from (1.5, 2) to (10, 20) gives
            // "1.5,2,10,20".
            return GetNeedNum(rect.XMin) + "," + GetNeedNum(rect.YMin) + "," + GetNeedNum(rect.XMax) + "," + GetNeedNum(rect.YMax);
        }

        private string GetNeedNum(double dNum)
        {
            // Default double formatting, so the text follows the current culture.
            return dNum.ToString();
        }

        private void GetMpLyrSRefInfo(Map curMap, ref List<object[]> lstArrObjsMpLyrAndGroup)
        {
            if (curMap == null || curMap.LayerCount == 0)
            {
                return;
            }

            int nLayersCount = curMap.LayerCount;
            for (int jj = 0; jj < nLayersCount; jj++)
            {
                // Only top-level layers are read here; nested ones are reached by the recursion.
                MapLayer mpLyr = curMap[jj];
                GetGroupNameAndMpLyr(mpLyr, string.Empty, ref lstArrObjsMpLyrAndGroup);
            }
        }

        private void GetGroupNameAndMpLyr(MapLayer mpLyr, string strGroupName, ref  List<object[]> lstArrObjsMpLyrAndGroup)
        {
            if (mpLyr == null)
            {
                return;
            }

            // 是组图层
            if (mpLyr is GroupLayer)
            {
                // Nested layers take the name of their innermost group: a layer in group B inside
                // group A is recorded with "B". An empty group adds no row.
                GroupLayer grpLyr = mpLyr as GroupLayer;
                int nGrpLayerCount = grpLyr.Count;
                for (int kk = 0; kk < nGrpLayerCount; kk++)
                {
                    MapLayer mpLyrTmp = grpLyr[kk];
                    GetGroupNameAndMpLyr(mpLyrTmp, grpLyr.Name, ref lstArrObjsMpLyrAndGroup);
                }
            }

            // 是地图图层
            else
            {
                // Index 0 holds the layer and index 1 the group name, the layout GetMapDataTable
                // reads back.
                object[] arrGroupNameAndMpLyr = new object[2];
                arrGroupNameAndMpLyr[0] = mpLyr as object;
                arrGroupNameAndMpLyr[1] = strGroupName;
                lstArrObjsMpLyrAndGroup.Add(arrGroupNameAndMpLyr);
            }
        }

        private void comboBoxEditMapName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index is -1 while the items are cleared, so nothing is bound then.
            if (comboBoxEditMapName.SelectedIndex < 0)
            {
                return;
            }
            StatMpLyrSRef(comboBoxEditMapName.SelectedItem.ToString());
        }

        private void simpleButtonReflashMap_Click(object sender, EventArgs e)
        {
            // The selection is remembered before InitHMI clears the items and resets it.
            string strSelMapName = null;
            if (comboBoxEditMapName.SelectedItem != null)
            {
                strSelMapName = comboBoxEditMapName.SelectedItem.ToString();
            }

            InitHMI();

            if (!string.IsNullOrWhiteSpace(strSelMapName) && comboBoxEditMapName.Properties.Items.Contains(strSelMapName))
            {
                // When InitHMI already reselected the same map, its freshly rebuilt table is bound
                // again explicitly.
                if (strSelMapName == comboBoxEditMapName.SelectedItem.ToString())
                {
                    StatMpLyrSRef(strSelMapName);
                }
                else
                {
                    // Choosing a different item raises SelectedIndexChanged, which binds that
                    // map's table.
                    comboBoxEditMapName.SelectedItem = strSelMapName;
                }
            }
            else if (comboBoxEditMapName.Properties.Items.Count == 0)
            {
                // InitHMI does not touch the grid, so with no maps left the old rows are replaced
                // by an empty table.
                gridControlMpLyrSRef.DataSource = new DataTable();
            }
        }

        private void FrmStatMpLyrSRef_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Drops cached tables before the form goes away and notifies subscribers.
            m_dicMapNameToMapDT.Clear();
            CreateNewFrmEvent();
        }
    }
}
