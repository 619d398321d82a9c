/*
 * Lets the user pick a region vector layer of the current map and run a gap-area check on it,
 * either as a spatial query or as an attribute filter, through the shared data-check tree. On load
 * it finds the check configuration directory and fills the layer list. Choosing an option loads
 * that option's XML file into an editable grid, whose root attributes become columns and whose
 * child elements become rows. On query, the grid and layer name are written back into the same
 * XML, and for the spatial check a display filter taken from the grid may be applied to the layer;
 * then the form closes. m_dt and m_lstAtt hold the last table read by InitGridCtrl and are shared
 * by SaveToxml and GetCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using Bridador.DataCheck;
using Bridador.BaseGisOper;
using System.Xml;
using System.Data;
using DevExpress.XtraEditors;
using System.IO;
using Bridador.Subject;

namespace Bridador.Survey
{
    /// <summary>
    /// 缝隙区查询
    /// </summary>
    public partial class FrmXcRegCheck : HelpBaseForm
    {
        /// <summary>
        /// 地图
        /// </summary>
        private Map m_map = null;
        /// <summary>
        /// 数据监测控件
        /// </summary>
        DataChkItemUCtrl m_dataChkItemUCtrl = null;
        /// <summary>
        /// 缝隙区查询参数配置文件目录
        /// </summary>
        string m_strCfgPathDir = "";
        /// <summary>
        /// DataTable
        /// </summary>
        DataTable m_dt = new DataTable();
        /// <summary>
        /// 属性名列表
        /// </summary>
        List<string> m_lstAtt = new List<string>();
        /// <summary>
        /// 构造
        /// </summary>
        public FrmXcRegCheck()
        {
            InitializeComponent();
        }

        private void FrmXcRegCheck_Load(object sender, EventArgs e)
        {
            // The check tree supplies both the configuration path read here and the ChkSelNode
            // call used on query, so it is kept in m_dataChkItemUCtrl.
            m_dataChkItemUCtrl = DataChkItemTree.GetCheckTree();
            //获取参数配置文件目录
            string strCfgPathDir = m_dataChkItemUCtrl.CheckProject.m_chkPara.strCfgPath;
            // Drops the extension to get the directory of per-option XML files, e.g.
            // "cfg\check.xml" becomes "cfg\check"; the path must contain a dot for Substring to
            // succeed.
            m_strCfgPathDir = strCfgPathDir.Substring(0, strCfgPathDir.LastIndexOf("."));
            gridViewCheckItem.OptionsView.ShowGroupPanel = false;
            // Fills m_map and the layer list; the query button later reads m_map.
            InitPara();
            gridViewCheckItem.OptionsCustomization.AllowSort = false;
            gridViewCheckItem.OptionsMenu.EnableColumnMenu = false;

            // When this changes the index, radioGroup1_SelectedIndexChanged runs and loads the
            // spatial-query table.
            radioGroup1.SelectedIndex = 0;
        }

        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the source and repopulating drops the previous option's columns before the
            // new table is bound.
            gridCtrlCheckItem.DataSource = null;
            gridViewCheckItem.PopulateColumns();
            string strXmlName = radioGroup1.Text;
            string strXmlPath = "";
            // The selected option's text names the XML file, so each option reads its own
            // "<text>.xml" in the configuration directory.
            strXmlPath = m_strCfgPathDir + "\\" + strXmlName +".xml";
            if (!File.Exists(strXmlPath))
                return;
            m_dt = InitGridCtrl(strXmlPath);
            gridCtrlCheckItem.DataSource = m_dt;
            // With auto width off, BestFitColumns sizes each column to its content, scrolling
            // horizontally when they exceed the grid.
            gridViewCheckItem.OptionsView.ColumnAutoWidth = false;
            gridViewCheckItem.BestFitColumns();
            if (m_dt != null)
            {
                // The grid columns come from binding m_dt, so index i refers to the same column in
                // both.
                for (int i = 0; i < m_dt.Columns.Count; i++)
                {
                    gridViewCheckItem.Columns[i].OptionsColumn.AllowMove = false;
                    gridViewCheckItem.Columns[i].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                    gridViewCheckItem.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                }
            }
        }

        private void btnXcRegCheck_Click(object sender, EventArgs e)
        {
            // Load sets this; without the check tree no check can run.
            if (m_dataChkItemUCtrl == null)
                return;

            if (string.IsNullOrWhiteSpace(comboBoxEditLyr.Text))
            {
                XtraMessageBox.Show("请选择检查图层！");
                return;
            }
            string strXmlName = radioGroup1.Text;
            //给缝隙区查询时，属性过滤条件参数赋值
            string strXmlPath = "";
            strXmlPath = m_strCfgPathDir + "\\" + strXmlName + ".xml";
            // The grid values and chosen layer are written into the option's XML before ChkSelNode
            // is called with that file's name.
            SaveToxml(strXmlPath, comboBoxEditLyr.Text);
            long iRet = 0;
            //空间查询
            if (radioGroup1.SelectedIndex == 0)
            {
                // A name that does not resolve to a vector layer skips the check, but the form
                // still closes.
                MapLayer mlayer = BaseMapOper.bridadorMapGetLayer(m_map, comboBoxEditLyr.Text, true);
                VectorLayer vecLyr = mlayer as VectorLayer;
                if (vecLyr != null)
                {
                    QueryDef queryDef = vecLyr.GetDispCondition();
                    if (queryDef != null)//过滤过 
                    {
                        // The layer's existing filter is kept so it can be restored after the
                        // check.
                        string strOldCon = queryDef.Filter;
                        //获取属性过滤条件
                        string strSql = GetCondition();
                        string strWhere = "";
                        // With no existing filter the grid condition is used alone; with both,
                        // they are joined, e.g. grid "a>1" and old "b=2" give " (a>1) and (b=2)";
                        // with an empty grid condition the layer's filter is left unchanged.
                        if (string.IsNullOrWhiteSpace(strOldCon) && !string.IsNullOrWhiteSpace(strSql))//当前图层无过滤条件，写入的过滤条件不为空
                        {
                            strWhere = strSql;
                            queryDef.Filter = strWhere;
                            vecLyr.SetDispCondition(queryDef);
                        }
                        else if (!string.IsNullOrWhiteSpace(strOldCon) && !string.IsNullOrWhiteSpace(strSql))
                        {
                            strWhere = string.Format(" ({0}) and ({1})", strSql, strOldCon);
                            queryDef.Filter = strWhere;
                            vecLyr.SetDispCondition(queryDef);
                        }
                        // The check runs while the temporary filter is applied, then the original
                        // filter is put back, so the layer displays as before.
                        iRet = m_dataChkItemUCtrl.ChkSelNode("狭缝区检查", strXmlName);
                        queryDef.Filter = strOldCon;
                        vecLyr.SetDispCondition(queryDef);
                    }
                    else//未过滤过
                    {
                        // Without a prior condition a new one is built, possibly with an empty
                        // filter, and afterwards cleared rather than restored.
                        queryDef = new QueryDef();
                        queryDef.Filter = GetCondition();
                        vecLyr.SetDispCondition(queryDef);
                        iRet = m_dataChkItemUCtrl.ChkSelNode("狭缝区检查", strXmlName);
                        vecLyr.ClearDispCondition();
                    }
                }
            
            }
            else//属性查询
            {
                // Here the layer reaches the check only through the tname attribute written by
                // SaveToxml.
                iRet = m_dataChkItemUCtrl.ChkSelNode("值域检查", strXmlName);
            }
           
            base.Close();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            base.Close();
        }
        

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitPara()
        {
            // Only layers of the current map are offered; with no map the list stays empty and
            // m_map stays null.
            m_map = BaseGlobalOper.bridadorGetCurMap(null);
            if (m_map != null)
            {
                List<MapLayer> lstLayers = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(m_map, ref lstLayers);
                if (lstLayers != null)
                {
                    int iCount = lstLayers.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        MapLayer mapLayer = lstLayers[i];
                        if (mapLayer == null)
                        {
                            continue;
                        }
                        // Keeps vector layers holding a region feature class with at least one
                        // feature; all others are skipped silently.
                        if (mapLayer.Type != LayerType.VectorLayer)
                        {
                            continue;
                        }
                        SFeatureCls sftCls = mapLayer.GetData() as SFeatureCls;
                        if (sftCls == null)
                            continue;
                        if (sftCls.GeomType != GeomType.Reg)
                            continue;
                        if (sftCls.Count <= 0)
                            continue;
                        comboBoxEditLyr.Properties.Items.Add(mapLayer.Name);
                    }
                }
            }
        }

        /// <summary>
        /// 格式化Xml文档格式构建DataTable
        /// </summary>
        /// <param name="strXmlPath"></param>
        /// <returns></returns>
        private DataTable InitGridCtrl(string strXmlPath)
        {
            if (string.IsNullOrEmpty(strXmlPath) || !File.Exists(strXmlPath))
            {
                return null;
            }
            XmlDocument xDoc = new XmlDocument();
            // A null resolver stops the load from fetching external resources such as DTDs.
            xDoc.XmlResolver = null;
            xDoc.Load(strXmlPath);
            if (xDoc == null)
                return null;
            XmlElement xeRoot = xDoc.DocumentElement;
            if (xeRoot == null)
                return null;

            //读取属性
            DataTable dt = new DataTable();
            m_lstAtt.Clear();
            // Each root attribute defines a column: its value is the column name and its name is
            // stored in m_lstAtt at the same index. For root <r a="名称" b="属性过滤条件"/>, the columns
            // are 名称 and 属性过滤条件 and m_lstAtt is [a, b]. Two root attributes with the same value
            // make Columns.Add throw DuplicateNameException.
            if (xeRoot.HasAttributes)
            {
                XmlAttributeCollection xac = xeRoot.Attributes;
                string strValue = "";
                int CountX = xac.Count;
                for (int i = 0; i < CountX; i++)
                {
                    XmlNode xn = xac.Item(i);
                    strValue = xeRoot.GetAttribute(xn.Name);
                    dt.Columns.Add(strValue);
                    m_lstAtt.Add(xn.Name);

                }
            }
            // A root without attributes yields null and leaves m_lstAtt empty, so SaveToxml then
            // writes only tname.
            if (m_lstAtt.Count <= 0)
            {
                return null;
            }
            //读取子节点
            if (xeRoot.HasChildNodes)
            {
                // Each element child becomes one row in document order; comments and text nodes
                // are skipped, and an attribute a child lacks reads as an empty string.
                XmlNodeList xnl = xeRoot.ChildNodes;
                int sum = xnl.Count;
                for (int i = 0; i < sum; i++)
                {
                    XmlNode xn = xnl.Item(i);
                    XmlElement xe = xn as XmlElement;
                    if (xn == null || xe == null)
                        continue;
                    XmlAttributeCollection xac = xn.Attributes;
                    string strValue = "";
                    DataRow dr = dt.NewRow();

                    int attCount = m_lstAtt.Count;
                    for (int j = 0; j < attCount; j++)
                    {
                        strValue = xe.GetAttribute(m_lstAtt[j]);
                        dr[dt.Columns[j].ColumnName] = strValue;

                    }
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="strXmlPath"></param>
        /// <param name="strLyrName"></param>
        private void SaveToxml(string strXmlPath,string strLyrName)
        {
            if (!File.Exists(strXmlPath))
                return;
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(strXmlPath);
            if (xDoc == null)
                return;
            XmlElement xeRoot = xDoc.DocumentElement;
            if (xeRoot == null)
                return;
            if (xeRoot.HasChildNodes)
            {
                XmlNodeList xnl = xeRoot.ChildNodes;
                int sum = xnl.Count;
                int iRow = 0;
                for (int i = 0; i < sum; i++)
                {
                    XmlNode xn = xnl.Item(i);
                    XmlElement xe = xn as XmlElement;
                    if (xn == null || xe == null)
                        continue;
                    // Column j of the grid row is written to attribute m_lstAtt[j], which lines up
                    // because InitGridCtrl added the columns in that order.
                    for (int j = 0; j < m_lstAtt.Count; j++)
                    {
                        // Row n of the grid pairs with the n-th element child, in the order
                        // InitGridCtrl read them.
                        string strValue = gridViewCheckItem.GetDataRow(iRow)[j].ToString();
                        string strAttName = m_lstAtt[j];
                        xe.SetAttribute(strAttName, strValue);
                    }
                    // Every child element gets the chosen layer name in tname, overwriting any
                    // earlier value.
                    xe.SetAttribute("tname", strLyrName);
                    iRow++;
                }
            }
            // Saving overwrites the file, so grid edits are what InitGridCtrl shows the next time
            // this option is loaded.
            xDoc.Save(strXmlPath);
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <returns></returns>
        private string GetCondition()
        {
            // Only the first row's 属性过滤条件 is used; a null table, a missing column or no rows give
            // an empty string, which the spatial query treats as no extra filter.
            string strCondition = "";
            if (m_dt != null)
            {
                int iRow = m_dt.Rows.Count;
                if (m_dt.Columns.Contains("属性过滤条件") && iRow>0)
                { 
                    strCondition = m_dt.Rows[0]["属性过滤条件"].ToString();
                }
            }
            return strCondition;
        }
    }
}
