/*
 * Shows, for each map feature, the rows that share its identification code in several extension
 * attribute tables, one tab per table, and marks the edits made to them so custom commands can act
 * on them. The constructor records the source layer, its database URL and the OID-to-code map.
 * Load opens each matching table, builds a tab with a grid editor and fills the feature tree.
 * Focusing a tree row loads or reuses that feature's records and binds them to the tabs by
 * position, and a grid edit marks the record under the selected tab for append or update. Custom
 * buttons pass the opened tables and all cached records to a method loaded by reflection, and
 * closing the form closes the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using Bridador.BaseOper;
using Bridador.BaseGisOper;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;

using Bridador.BaseRightManage;

namespace Bridador.Survey
{
    public partial class FormExtendAttView : XtraForm
    {
        /// <summary>
        /// Feature OID mapped to its identification code; each pair becomes one tree row, with the
        /// OID in the first column and the code in the second.
        /// </summary>
        private Dictionary<long, long> _dicOidBsm = null;
        /// <summary>
        /// Only extension layers whose StrFromLyr equals this name get a tab.
        /// </summary>
        private string _strIALyrName = null;
        /// <summary>
        /// Supplies the title text and the list of candidate extension layers.
        /// </summary>
        private AttTypeItem _attTypeItem = null;

        //添加按钮菜单
        private List<MenuItem> _menuItemLst = null;

        private MapControl _mapControl = null;
        /// <summary>
        /// Only checked for null in Load, where a missing active map leaves the form empty.
        /// </summary>
        private Map _curMap = null;
        /// <summary>
        /// Code of the feature whose records were last queried; the focus handler parses it from
        /// the tree's second column.
        /// </summary>
        private long _lcurBSM = 0;
        /// <summary>
        /// Tab caption mapped to the opened extension table. Captions act as keys, so a second
        /// layer with the same caption gets no tab, and the custom method receives this dictionary
        /// as its first argument.
        /// </summary>
        private Dictionary<string, ObjectCls> _dicStrObjCls = null;

        //当前行OID对应的记录列表
        private Dictionary<long, List<ExtendAttRecord>> _dicOIDToObjRecord = null;
        /// <summary>
        /// Field names passed to every grid editor as read-only.
        /// </summary>
        private List<string> _strReadOnlyFlds = null;

        //是否可编辑
        private bool _bEdit = false;

        //制图表达层
        private MapLayer _mapLyrIA = null;
        /// <summary>
        /// URL of the database holding the source layer, under whose ocls path the extension tables
        /// are opened; it stays null when the layer data is not an SFeatureCls, and Load then does
        /// nothing.
        /// </summary>
        private string _curDBURL = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapLyrIA">制图表达层</param>
        /// <param name="dicOidBsm">实体号-标识码</param>
        /// <param name="attTypeItem">扩展属性类型</param>
        public FormExtendAttView(MapLayer mapLyrIA, Dictionary<long, long> dicOidBsm, AttTypeItem attTypeItem, List<MenuItem> menuItemLst,bool bEdit,List<string> strReadOnlyFlds)
        {
            InitializeComponent();

            _mapLyrIA = mapLyrIA; //制图表达层
            if (_mapLyrIA != null)
            {
                _strIALyrName = _mapLyrIA.Name; //制图表达层名称

                IVectorCls ivCls = _mapLyrIA.GetData() as IVectorCls;
                if (ivCls != null)
                {
                    SFeatureCls sfeaCls = ivCls as SFeatureCls;
                    if (sfeaCls != null)
                    {
                        _curDBURL = sfeaCls.GDataBase.URL;
                    }
                }
            }

            _dicOidBsm = dicOidBsm;
            _attTypeItem = attTypeItem;
            _menuItemLst = menuItemLst;
            _bEdit = bEdit;
            _strReadOnlyFlds = strReadOnlyFlds;

            // The map control is taken from the application's current map, not passed in; without
            // it locating and flash cleanup are skipped.
            _mapControl= Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (_mapControl != null)
            {
                _curMap = _mapControl.ActiveMap; //当前地图
            }

            // Both caches start empty; Load fills the tables and the focus handler fills the
            // records.
            _dicStrObjCls = new Dictionary<string, ObjectCls>();
            _dicOIDToObjRecord = new Dictionary<long, List<ExtendAttRecord>>();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void FormExtendAttView_Load(object sender, EventArgs e)
        {
            // Any missing input leaves the form empty, with no tabs, no tree rows and no custom
            // buttons.
            if (_curMap == null || string.IsNullOrWhiteSpace(_strIALyrName) || string.IsNullOrWhiteSpace(_curDBURL) || _dicOidBsm == null || _attTypeItem == null)
            {
                return;
            }
            if (_attTypeItem.ExtendLyrLst.Count <= 0)
            {
                return;
            }

            string strTypeName = string.Format("{0}扩展属性浏览", _attTypeItem.StrType);
            this.Text = strTypeName;

            string strTabChName = null;
            string strExtLyrName = null;
            //获取当前项对应的扩展属性层
            List<ExtendLyr> extLyrLst = _attTypeItem.ExtendLyrLst;
            foreach (ExtendLyr extLyr in extLyrLst)
            {
                // Skip layers that belong to another source layer or are flagged not to show.
                if (extLyr.StrFromLyr != _strIALyrName || !extLyr.bShowTab)
                {
                    continue;
                }
                strTabChName = extLyr.StrChName;
                strExtLyrName = extLyr.StrEnName;

                //得到属性层
                ObjectCls objCls = new ObjectCls();
                // For a database URL U and an English layer name N this opens U/ocls/N.
                string strCurLyrPath = string.Format("{0}/ocls/{1}", _curDBURL, strExtLyrName);
                bool bLyrExist = objCls.Open(strCurLyrPath);
                if (!bLyrExist)
                {
                    // A missing table is logged and skipped, so there can be fewer tabs than
                    // listed layers.
                    DebugTool.yDebugStr(string.Format("扩展表【{0}】不存在", strCurLyrPath));
                    continue;
                }
                XtraTabPage xtraTabPage = new XtraTabPage();
                xtraTabPage.Text = strTabChName;

                // The caption is the dictionary key, so a repeated caption is detected only after
                // the table is opened.
                if (_dicStrObjCls.ContainsKey(strTabChName))
                {
                    continue;
                }
                if (objCls != null)
                {
                    // Tabs are added in the order tables enter this dictionary. The focus handler
                    // builds each record list by enumerating the dictionary and binds entry n to
                    // tab n, so the two orders must stay aligned.
                    _dicStrObjCls.Add(strTabChName, objCls);

                    // The editor is read-only when editing is not allowed, and every editor
                    // reports cell changes to the same handler, which finds the record through the
                    // selected tab index.
                    ucExtendAttGridControl fldValueEditor = new ucExtendAttGridControl(!_bEdit);

                    //设置子类型
                    if (!string.IsNullOrEmpty(objCls.SubTypeFieldName) && objCls.SubTypes != null)
                    {
                        // Subtype data is passed only when the table has both a subtype field name
                        // and a subtype list.
                        fldValueEditor.SubTypeFldName = objCls.SubTypeFieldName;
                        fldValueEditor.SubTypes = objCls.SubTypes;
                    }

                    //初始化字段
                    if (objCls.Fields != null)
                    {
                        fldValueEditor.CurrentFields = objCls.Fields;
                    }
                    fldValueEditor.StrReadOnlyFlds = _strReadOnlyFlds;
                    fldValueEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                    //属性值修改后触发
                    fldValueEditor.FieldVlalueChanged += new FieldVlalueChangedEventHandler(fldValueEditor_FieldVlalueChanged);
                    xtraTabPage.Controls.Add(fldValueEditor);
                    xtraTabCtrlEx.TabPages.Add(xtraTabPage);
                }
            }
            //选择
            if (xtraTabCtrlEx.TabPages.Count > 0)
            {
                xtraTabCtrlEx.SelectedTabPageIndex = 0;
            }

            //初始化图元列表
            InitializeTree();

            //没有添加自定义菜单则Dock设置为Fill
            if (_menuItemLst == null || _menuItemLst.Count <= 0)
            {
                // The split container, docked to the top at 410 of the 441 client pixels, is
                // stretched to fill the form because the strip below it only holds custom buttons.
                splitContainerControl1.Dock = DockStyle.Fill;
                return;
            }

            // Buttons are laid out right to left in the strip under the split container: the first
            // at x 614, then 533, 452 and so on, 81 pixels apart.
            int iX = 614;
            int iY = 416;
            int iIndex = 0;
            foreach (MenuItem item in _menuItemLst)
            {
                SimpleButton btn = new SimpleButton();
                btn.Name = "btn" + iIndex;
                btn.Text = item.StrCaption;
                // The tag packs the assembly file, class name and method name with '|' between
                // them, and the click handler splits it back into three parts.
                btn.Tag = string.Format("{0}|{1}|{2}", item.StrAssemebly, item.StrClass, item.StrMethod);
                btn.Location = new System.Drawing.Point(iX, iY);
                btn.Click += new EventHandler(btnItem_Click);
                this.Controls.Add(btn);

                iX = iX - 81;
                
                iIndex++;
            }


            return;
        }

        #region 执行自定义功能

        /// <summary>
        /// 执行自定义功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnItem_Click(object sender, EventArgs e)
        {
            //记录数量与Tab页数量不一致则不执行
            if (_dicOIDToObjRecord.Values.Where(d => d.Count != xtraTabCtrlEx.TabPages.Count).ToList().Count > 0)
            {
                // Runs only when every cached feature has one record per tab, so the custom method
                // receives complete lists.
                return;
            }


            //执行自定义功能

            //获取按钮Tag
            SimpleButton btn = sender as SimpleButton;
            string strTag = btn.Tag.ToString();
            if (string.IsNullOrEmpty(strTag))
            {
                return;
            }
            //分隔字符串
            string[] strTagArr = strTag.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries drops blank parts, so a missing assembly, class or method name
            // leaves fewer than three parts and nothing runs.
            if(strTagArr.Length !=3)
            {
                return;
            }
            string strAssemebly = strTagArr[0];
            string strClassName = strTagArr[1];
            string strMethodName = strTagArr[2];
            if (string.IsNullOrEmpty(strAssemebly) || string.IsNullOrEmpty(strClassName))
            {
                return;
            }
            if (string.IsNullOrEmpty(strMethodName))
            {
                return;
            }

            try
            {
                // The assembly file is resolved against the folder of the assembly that runs this
                // form.
                string strPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), strAssemebly);
                Assembly asm=Assembly.LoadFrom(strPath);
                if (asm != null)
                {
                    Type[] asmTypes = asm.GetTypes();
                    foreach (Type asmType in asmTypes)
                    {
                        // Types are matched by simple name, so a class with that name in any
                        // namespace of the assembly is invoked. Each match gets a new instance
                        // from its parameterless constructor and receives the table dictionary and
                        // the OID-to-records cache.
                        if (asmType.Name != strClassName)
                        {
                            continue;
                        }
                        //获取方法
                        MethodInfo exeMethodInfo = asmType.GetMethod(strMethodName);
                        //调用函数
                        exeMethodInfo.Invoke(Activator.CreateInstance(asmType), new object[]{_dicStrObjCls, _dicOIDToObjRecord});
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure while loading, looking up or running the method is shown to the user
                // and does not propagate.
                XtraMessageBox.Show(ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Adds one root node per OID-code pair, with the value array in the same order as the OID
        /// and code columns.
        /// </summary>
        private void InitializeTree()
        {
            if (_dicOidBsm == null || _dicOidBsm.Count <= 0)
            {
                return;
            }
            foreach (KeyValuePair<long, long> kValue in _dicOidBsm)
            {
                TreeListNode tln = treeListAttType.AppendNode(new object[] { kValue.Key, kValue.Value }, -1);
                tln.Tag = null;
            }
            return;
        }

        /// <summary>
        /// 更新属性Tab页
        /// </summary>
        private void treeListAttType_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            //公式属性页NULL或获取的属性编辑控件NULL
            if (_dicStrObjCls == null || _dicStrObjCls.Count <= 0)
            {
                // With no opened tables there are no tabs to fill.
                return;
            }

            //当前行
            TreeListNode treeListNode = e.Node;
            if (treeListNode == null)
            {
                return;
            }

            //根据第一列的实体号，查询是否已经有此实体
            string strOID = treeListNode.GetDisplayText(0);
            long lOID = 0;
            // A row whose first column does not parse to a positive OID is ignored.
            long.TryParse(strOID, out lOID);
            if (lOID <= 0)
            {
                return;
            }
            List<ExtendAttRecord> extendAttLst = null;
            // Records are queried once per OID and then reused, so edits made on one feature
            // survive switching to another feature and back.
            if (!_dicOIDToObjRecord.TryGetValue(lOID, out extendAttLst))
            {
                extendAttLst = new List<ExtendAttRecord>();

                //标识码
                string strBSM = treeListNode.GetDisplayText(1);
                // If the code column is not a positive number the handler returns before caching,
                // so the query is tried again the next time the row gains focus.
                long.TryParse(strBSM, out _lcurBSM);
                if (_lcurBSM <= 0)
                {
                    return;
                }
                QueryDef queryDef = new QueryDef();
                // The filter compares the tables' code field with the feature's code; code 1024,
                // for example, gives 标识码=1024.
                queryDef.Filter = string.Format("{0}={1}", "标识码", _lcurBSM);
                queryDef.CursorType = SetCursorType.CursorReadWrite | SetCursorType.CursorAllRecord;
                
                ObjectCls objCls = null;
                Fields fields = null;

                //扩展属性Objectcls
                foreach (KeyValuePair<string, ObjectCls> kObj in _dicStrObjCls)
                {
                    ExtendAttRecord extendAttRecord = new ExtendAttRecord();

                    objCls = kObj.Value;
                    if (objCls == null)
                    {
                        continue;
                    }

                    extendAttRecord.strObjName = kObj.Key;
                    fields = objCls.Fields;
                    RecordSet recordSet=objCls.Select(queryDef);
                    // When the table has matching rows only the first is used, and its table ID
                    // makes a later edit an update.
                    if (recordSet.Count > 0)
                    {
                        //默认首条记录
                        recordSet.MoveFirst();
                        extendAttRecord.objOID = recordSet.CurrentID;
                        extendAttRecord.enumAttAppendOrUpdate =EnumAttAppendOrUpdate.None;
                        extendAttRecord.record = recordSet.Att;
                    }
                    else
                    {
                        // Without a matching row a blank record is built from this table's fields
                        // with the code filled in, and OID 0 marks it to be appended once edited.
                        Record record = new Record();
                        record.Fields = fields;
                        record.SetFldFromStr("标识码", _lcurBSM.ToString());
                        //记录-标识码对应的属性
                        extendAttRecord.objOID = 0;
                        extendAttRecord.enumAttAppendOrUpdate = EnumAttAppendOrUpdate.None;
                        extendAttRecord.record = record;
                    }
                    extendAttLst.Add(extendAttRecord);
                }
                // The list follows dictionary enumeration order, which the binding below maps to
                // tab positions.
                _dicOIDToObjRecord.Add(lOID, extendAttLst);
            }

            //Tab页数量
            int iTabPageCnt = xtraTabCtrlEx.TabPages.Count;
            //当前行扩展属性属性记录的数量和扩展层数量不一致
            if (extendAttLst.Count != iTabPageCnt)
            {
                // On a mismatch nothing is rebound, and the tabs keep showing the previous
                // feature's records.
                DebugTool.yDebugStr(string.Format("图元【{0}】扩展属性种类和Tab页数量不一致", lOID));
                return;
            }

            //Tab页
            for (int iIndex = 0; iIndex < iTabPageCnt; iIndex++)
            {
                XtraTabPage xtraTabPage = null;
                xtraTabPage = xtraTabCtrlEx.TabPages[iIndex];
                if (xtraTabPage.Controls.Count <= 0)
                {
                    continue;
                }

                // Each tab holds its editor as its first control, as added in Load.
                ucExtendAttGridControl fldValueEditor = xtraTabPage.Controls[0] as ucExtendAttGridControl;
                if (fldValueEditor == null)
                {
                    continue;
                }
                //绑定
                fldValueEditor.CurrentRecord = extendAttLst[iIndex].record;
            }
        }

        /// <summary>
        /// 属性值修改后触发
        /// </summary>
        private void fldValueEditor_FieldVlalueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            //属性赋值--暂时针对字段值不为NULL情况
            if (e.Row!=null && e.Row.Tag is Field)
            {
                // Only rows whose Tag is a field are handled, and the value goes into the focused
                // feature's record for the selected tab.
                Field fld = e.Row.Tag as Field;
                string strFldName = fld.FieldName;
                object fldVal = e.Value;
                // A cleared cell takes the field's default value when the field does not allow
                // null; otherwise null is written.
                if (e.Value == null)
                {
                    MapGIS.GeoObjects.Att.ExtField extField = fld.GetExtField();
                    if (extField != null && !extField.IsNull)
                    {
                        fldVal = extField.DefVal;
                    }
                }
                //当前行
                TreeListNode treeListNode = treeListAttType.FocusedNode;
                if (treeListNode == null)
                {
                    return;
                }                
                string strOID = treeListNode.GetDisplayText(0);
                long lOID = 0;
                long.TryParse(strOID, out lOID);
                if (lOID <= 0)
                {
                    return;
                }
                //当前TAB页
                int iSelctedTabIndex = xtraTabCtrlEx.SelectedTabPageIndex;
                if (iSelctedTabIndex < 0)
                {
                    return;
                }
                List<ExtendAttRecord> extendAttLst = null;
                // The record at the selected tab's index is the one bound to that tab's editor by
                // the focus handler.
                if (_dicOIDToObjRecord.TryGetValue(lOID, out extendAttLst))
                {
                    //赋值
                    if (extendAttLst[iSelctedTabIndex].objOID <= 0)
                    {
                        // A blank record with no table ID is marked for appending and a record
                        // read from the table is marked for update. These marks only describe
                        // pending work, and nothing is written to the table here.
                        extendAttLst[iSelctedTabIndex].enumAttAppendOrUpdate = EnumAttAppendOrUpdate.Append;
                    }
                    else
                    {
                        extendAttLst[iSelctedTabIndex].enumAttAppendOrUpdate = EnumAttAppendOrUpdate.Update;
                    }
                    switch (fld.FieldType)
                    {
                        case FieldType.FldTypeText:
                        case FieldType.FldTypeDate:
                        case FieldType.FldTypeTime:
                            // Text, date and time fields are written from their string form when not
                            // null; other types and null values are written as the raw value.
                            if (fldVal == null)
                            {
                                extendAttLst[iSelctedTabIndex].record.set_FldVal(strFldName, fldVal);
                                break;
                            }
                            extendAttLst[iSelctedTabIndex].record.SetFldFromStr(strFldName, fldVal.ToString());
                            break;
                        default:
                            extendAttLst[iSelctedTabIndex].record.set_FldVal(strFldName, fldVal);
                            break;
                    }
                }

            }
            return;
        }

        /// <summary>
        /// 定位
        /// </summary>
        private void treeListAttType_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_mapControl == null || _mapLyrIA == null)
            {
                return;
            }
            // Hit-testing the click point picks the row under the mouse, which can differ from the
            // focused row.
            TreeListNode treeList = treeListAttType.CalcHitInfo(e.Location).Node;
            if (treeList != null)
            {
                //实体号
                string strOID = treeList.GetDisplayText(0);
                long lOID = 0;
                long.TryParse(strOID, out lOID);
                if (lOID > 0)
                {
                    // Double-clicking a row moves the map to that feature in the source layer.
                    BaseMapOper.bridadorJumpTo(_mapControl, _mapLyrIA as VectorLayer, lOID, true);
                }                
            }
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        private void FormExtendAttView_FormClosing(object sender, FormClosingEventArgs e)
        {
            //打开的属性层都关闭 -- 不去释放类型，可能和上级窗口其他地方正在使用的冲突
            if (_dicStrObjCls != null)
            {
                foreach (KeyValuePair<string, ObjectCls> kObj in _dicStrObjCls)
                {
                    // Closes every extension table that was opened; this form itself never saves
                    // the records.
                    kObj.Value.Close();
                }
            }
            //去定位闪烁
            if (_mapControl != null)
            {
                // Clears any flashing left on the map by locating features.
                _mapControl.ClearFlashData();
                _mapControl.EndFlash();
            }
        }
    }
}
