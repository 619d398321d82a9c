/*
 * Copies a code from one polygon layer of the current map onto another polygon layer, based on how
 * much of each target polygon is covered. The form lists the map's polygon layers by name and
 * loads the fields of each chosen layer. The start button checks the choices and the threshold,
 * then runs a worker thread behind a modal progress dialog. The worker backs up each target
 * polygon's area, intersects the target layer with the source layer into a temporary class, and
 * sums, for each target feature, the share covered by each source code. It then writes the chosen
 * code, the code list and the share list back to the target layer. The button handler must set the
 * layer and field names, m_sfclsEva, m_sfclsPick and m_mjzb before the worker reads them, and
 * m_bEvaSuccess carries the worker's result back to the form thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.Analysis.SpatialAnalysis;


namespace Bridador.Survey
{
    /// <summary>
    /// Form that assigns a source-layer code to target polygons whose covered share reaches a
    /// threshold and whose first-level class matches.
    /// </summary>
    public class FormEvaByDldj : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 赋值图层
        /// </summary>
        string m_strEvaLayer = null;
        /// <summary>
        /// 提取图层
        /// </summary>
        string m_strPickLayer = null;
        /// <summary>
        /// 提取字段
        /// </summary>
        string m_strPickFld = null;
        /// <summary>
        /// 赋值字段
        /// </summary>
        string m_strEvaFld = null;
        /// <summary>
        /// 图层集合
        /// </summary>
        Hashtable m_hstbLayer = new Hashtable();
        /// <summary>
        /// 提取要素类
        /// </summary>
        SFeatureCls m_sfclsPick = null;
        /// <summary>
        /// 赋值要素类
        /// </summary>
        SFeatureCls m_sfclsEva = null;

        /// <summary>
        /// Designer-created controls: m_cboEvaLayer and m_cboEvaField pick the target layer and
        /// field, m_cboPickLayer and m_cboPickField pick the source layer and field, and the memo
        /// shows fixed help text.
        /// </summary>
        DevExpress.XtraEditors.LabelControl labelControl1;
        DevExpress.XtraEditors.ComboBoxEdit m_cboEvaLayer;
        DevExpress.XtraEditors.ComboBoxEdit m_cboEvaField;
        DevExpress.XtraEditors.LabelControl labelControl2;
        DevExpress.XtraEditors.ComboBoxEdit m_cboPickField;
        DevExpress.XtraEditors.LabelControl labelControl3;
        DevExpress.XtraEditors.ComboBoxEdit m_cboPickLayer;
        DevExpress.XtraEditors.LabelControl labelControl4;
        DevExpress.XtraEditors.LabelControl labelControl5;
        DevExpress.XtraEditors.MemoEdit memoEdit1;
        DevExpress.XtraEditors.SimpleButton Btn_StartEva;
        /// <summary>
        /// Threshold box; it starts at 0.9 and is parsed in Btn_StartEva_Click.
        /// </summary>
        DevExpress.XtraEditors.TextEdit txt_MJZB;
        /// <summary>
        /// 阈值
        /// </summary>
        double m_mjzb = 0;
        /// <summary>
        /// 线程赋值是否完成
        /// </summary>
        volatile bool m_bEvaSuccess = false;

        /// <summary>
        /// Designer container released in Dispose; nothing is added to it here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 类对象构造函数
        /// </summary>
        public FormEvaByDldj()
        {
            // Controls must exist and their SelectedIndexChanged handlers must be wired before
            // getMapData fills the combos and InitComboLayer selects items.
            InitializeComponent();
            // Fills m_hstbLayer and both layer combos, which InitComboLayer then relies on.
            getMapData();
            InitComboLayer();
        }
        /// <summary>
        /// Collects every polygon feature-class layer of the current map into m_hstbLayer, keyed by
        /// layer name, and adds each name to both layer combos. If no map is returned, both combos
        /// stay empty.
        /// </summary>
        private void getMapData()
        {
            // 获得地图
            DebugTool.yDebugStrTime("正在获取地图文档中所有图层");
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (map != null)
            {
                List<MapLayer> layers = new List<MapLayer>();
                // 获得地图中所有图层
                BaseMapOper.bridadorMapGetAllLayer(map, ref layers);
                for (int i = 0; i < layers.Count; i++)
                {
                    string strName = layers[i].Name;
                    // Layers that are not feature classes, whose data is not an SFeatureCls, or
                    // whose geometry is not polygon are skipped.
                    if (layers[i].ClsType == XClsType.FeatureClass)
                    {
                        SFeatureCls sf = layers[i].GetData() as SFeatureCls;
                        if (sf == null)
                        {
                            continue;
                        }
                        GeomType geomType = sf.GeomType;
                        if (geomType != GeomType.eGeomPolygon)
                        {
                            continue;
                        }
                        // Only the first polygon layer with a given name is listed.
                        if (m_hstbLayer.ContainsKey(strName))
                        {
                            continue;
                        }
                        m_hstbLayer.Add(strName, layers[i]);
                        m_cboEvaLayer.Properties.Items.Add(strName);
                        m_cboPickLayer.Properties.Items.Add(strName);
                    }

                }
            }
            DebugTool.yDebugStrTime("图层获取完毕:区图层一共有" + m_cboEvaLayer.Properties.Items.Count + "个");
        }
        /// <summary>
        /// Selects the first layer in each combo. This raises SelectedIndexChanged, which loads
        /// that layer's fields, so the field combos are filled as soon as the form opens.
        /// </summary>
        private void InitComboLayer()
        {
            if (m_cboEvaLayer.Properties.Items.Count > 0)
            {
                m_cboEvaLayer.SelectedIndex = 0;
            }
            if (m_cboPickLayer.Properties.Items.Count > 0)
            {
                m_cboPickLayer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reloads the target-field list whenever the target layer changes and preselects the first
        /// field.
        /// </summary>
        private void m_cboEvaLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit cboeditLayer = sender as ComboBoxEdit;
            // The combo text editor is disabled, so the selected item is always a name taken from
            // m_hstbLayer.
            LoadFldData(cboeditLayer.SelectedItem.ToString(), this.m_cboEvaField);
            if (m_cboEvaField.Properties.Items.Count > 0)
            {
                m_cboEvaField.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Same as the target handler, but fills the source-field list for the chosen source layer.
        /// </summary>
        private void m_cboPickLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit cboeditLayer = sender as ComboBoxEdit;
            LoadFldData(cboeditLayer.SelectedItem.ToString(), this.m_cboPickField);
            if (m_cboPickField.Properties.Items.Count > 0)
            {
                m_cboPickField.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 加载字段信息
        /// </summary>
        private void LoadFldData(string strLyrName, ComboBoxEdit cbo)
        {
            // 清空
            cbo.Properties.Items.Clear();
            // 获得图层中的要素数据结构
            SFeatureCls sfcls = (m_hstbLayer[strLyrName] as MapLayer).GetData() as SFeatureCls;
            // If the layer data is not an SFeatureCls, the combo is left empty, so the start
            // button later rejects the blank field.
            if (sfcls == null)
            {
                return;
            }
            // 从详细属性中获取要素数据结构
            for (int i = 0; i < sfcls.Fields.Count; i++)
            {
                string strFldName = sfcls.Fields.GetItem(i).FieldName;
                // System fields such as area, perimeter, layer and ID are hidden, whatever their
                // letter case, so they cannot be picked as source or target.
                if (strFldName.ToUpper().Equals("MPAREA") ||
                    strFldName.ToUpper().Equals("MPPERIMETER") ||
                    strFldName.ToUpper().Equals("MPLAYER") ||
                    strFldName.ToUpper().Equals("ID"))
                {
                    continue;
                }
                cbo.Properties.Items.Add(strFldName);
            }
        }

        /// <summary>
        /// Validates the form in order: both layers set, layers different, both fields set,
        /// threshold present and numeric. It then runs SetValue and reports success or failure
        /// through FlowOper.
        /// </summary>
        private void Btn_StartEva_Click(object sender, EventArgs e)
        {
            // Names are stored before validation, but the worker only runs once every check has
            // passed.
            this.m_strPickLayer = m_cboPickLayer.Text;
            this.m_strEvaLayer = m_cboEvaLayer.Text;
            this.m_strPickFld = m_cboPickField.Text;
            this.m_strEvaFld = m_cboEvaField.Text;
            if (string.IsNullOrWhiteSpace(m_cboPickLayer.Text) || string.IsNullOrWhiteSpace(m_cboEvaLayer.Text))
            {
                XtraMessageBox.Show("请选择赋值图层和提取图层!");
                return;
            }
            if (m_cboPickLayer.Text == m_cboEvaLayer.Text)
            {
                XtraMessageBox.Show("请选择两个不同图层!");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.m_strPickFld) || string.IsNullOrWhiteSpace(this.m_strEvaFld))
            {
                XtraMessageBox.Show("请选择提取字段和赋值字段");
                return;
            }
            if (string.IsNullOrWhiteSpace(txt_MJZB.Text))
            {
                XtraMessageBox.Show("请填写面积占比阈值!");
                return;
            }
            double dalue;
            if (!double.TryParse(txt_MJZB.Text,out  dalue))
            {
                XtraMessageBox.Show("请填写正确的面积占比值:0.5-1");
                return;
            }
            // No upper bound is enforced, only a floor. For example, 0.3 becomes 0.5 and is
            // written back to the box, while 1.2 is kept, and then no summed share below 1.2 can
            // qualify.
            if (dalue<0.5)
            {
                txt_MJZB.Text="0.5";
                dalue = 0.5;
            }
            this.m_mjzb = dalue;
            DebugTool.yDebugStrTime(string.Format("赋值图层为{0},提取图层为{1};赋值字段为{2},提取字段为{3}", this.m_strEvaLayer, this.m_strPickLayer, this.m_strEvaFld, this.m_strPickFld));
            if (SetValue())
            {
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
        }

        /// <summary>
        /// 属性赋值
        /// </summary>
        private bool SetValue()
        {
            DebugTool.yDebugStrTime("开始进行图层间属性赋值...");
            MapLayer mpLayerEva = (MapLayer)m_hstbLayer[m_strEvaLayer];
            MapLayer mpLayerPick = (MapLayer)m_hstbLayer[m_strPickLayer];
            if (mpLayerEva == null || mpLayerPick == null)
            {
                XtraMessageBox.Show("获取图层失败,执行失败");
                DebugTool.yDebugStr("获取图层失败,赋值结束");
                return false;
            }
            m_sfclsEva = mpLayerEva.GetData() as SFeatureCls;
            m_sfclsPick = mpLayerPick.GetData() as SFeatureCls;
            // Both classes are stored in fields because the worker thread reads them directly
            // rather than receiving them as a parameter.
            if (m_sfclsEva == null || m_sfclsPick == null)
            {
                XtraMessageBox.Show("图层数据为空！", "提示");
                return false;
            }
            // A target class with no fields is rejected before any field is appended or any thread
            // is created.
            if (m_sfclsEva.Fields.Count == 0)
            {
                DebugTool.yDebugStr(string.Format("简单要素类{0}属性结构为空,赋值失败", m_sfclsEva.ClsName));
                return false;
            }
            //进度条子线程
            ParameterizedThreadStart threadStart = new ParameterizedThreadStart(AttEvaBetweenRegLayer);
            Thread subThread = new Thread(threadStart);
            //模态开启子线程界面
            m_bEvaSuccess = false;
            FormProgress frmProgress = new FormProgress("属性赋值进程中", subThread, null, false);
            frmProgress.ShowDialog();
            // Success is reported only when the worker reached its end after a successful overlay.
            if (!m_bEvaSuccess)
            {
                XtraMessageBox.Show("赋值失败！");
                DebugTool.yDebugStr("图层间属性赋值失败");
                return false;
            }
            XtraMessageBox.Show("赋值完毕！");
            // The form closes only on success. After a failure it stays open so the user can
            // change the inputs and try again.
            this.Close();
            DebugTool.yDebugStrTime("图层间属性赋值完毕...");
            return true;
        }

        #region 线程方法
        /// <summary>
        /// 通过叠加提取图层对赋值图层赋值
        /// </summary>
        private void AttEvaBetweenRegLayer(object obj)
        {
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UPDATE;
            queryDef.Filter = "1=1";
            // This query only checks that the source layer has records. An empty source layer ends
            // the worker before any field is changed.
            RecordSet recordSet = m_sfclsPick.Select(queryDef);
            if (recordSet == null || recordSet.Count == 0)
            {
                return;
            }
            DataBase db = DataBase.OpenTempDB();
            SFeatureCls sfclsTemp = new SFeatureCls(db);
            // The temporary class receives the overlay output. Naming it with the current file
            // time gives each run its own class name.
            sfclsTemp.Create(DateTime.Now.ToFileTime().ToString(), GeomType.eGeomPolygon, 0, 0, null);
            FormProgress.SetTipInfo("第1步:备份字段");
            FormProgress.SetCurPerc(0);
            //创建备份字段
            string strFldNewMpArea = "OLDMPAREA";
            //空间赋值是依据相交分析的面积
            string strZdName = "mpArea";
            //要素类拓扑字段
            string strFldGIS_FID_class1 = "GIS_FID_class1";
            string strFldGIS_FID_class2 = "GIS_FID_class2";
            Fields fields = m_sfclsEva.Fields;
            bool isHasMjbfb = false;
            bool isHasEvaAll = false;
            bool isHasFldOldMpArea = false;
            bool isHasFldMpArea = false;
            // Scans the target schema once. The mpArea check ignores letter case, while the other
            // three names must match exactly.
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields.GetItem(i).FieldName == string.Format("{0}_all", m_strEvaFld))
                {
                    isHasEvaAll = true;
                }
                if (fields.GetItem(i).FieldName == "MJBFB")
                {
                    isHasMjbfb = true;
                }
                if (fields.GetItem(i).FieldName == strFldNewMpArea)
                    isHasFldOldMpArea = true;
                if (fields.GetItem(i).FieldName.ToUpper() == strZdName.ToUpper())
                    isHasFldMpArea = true;
            }
            // Appends the text fields "<target field>_all" and MJBFB when they are missing. They
            // later receive the semicolon-joined code list and share list.
            if (!isHasEvaAll)
            {
                Field field = new Field();
                field.FieldName = m_strEvaFld + "_all";
                field.MskLength = 255;
                field.FieldType = FieldType.eFldChar;
                field.Editable = 1;
                fields.AppendField(field);
            }
            if (!isHasMjbfb)
            {
                Field field = new Field();
                field.FieldName = "MJBFB";
                field.MskLength = 255;
                field.FieldType = FieldType.eFldChar;
                field.Editable = 1;
                fields.AppendField(field);
            }
            // OLDMPAREA holds each target polygon's area from before the overlay. The intersection
            // output carries it next to the area of each piece.
            if (!isHasFldOldMpArea)
            {
                Field field = new Field();
                field.FieldName = strFldNewMpArea;
                field.MskLength = 15;
                ExtField extField = field.GetExtField();
                if (extField == null)
                    extField = new ExtField(FieldType.eFldDouble, 0);
                extField.IsNull = true;//设置此值，否则NULL值会变为0
                field.SetExtField(extField);
                field.FieldType = FieldType.eFldDouble;
                field.PointLength = 6;
                field.Editable = 1;
                fields.AppendField(field);
            }
            // The schema is written back here, before the field indexes are looked up, so newly
            // appended fields already have positions.
            m_sfclsEva.Fields = fields;
            short[] fldIdx = new short[1];
            // Index order must match the values array written later: chosen code into the target
            // field, code list into _all, share list into MJBFB.
            short[] idxFldNeedEva = new short[3];

            for (int i = 0; i < fields.Count; i++)
            {
                if (fields.GetItem(i).FieldName == strFldNewMpArea)
                {
                    fldIdx[0] = (short)i;
                }
                if (fields.GetItem(i).FieldName == m_strEvaFld)
                {
                    idxFldNeedEva[0] = (short)i;
                }
                if (fields.GetItem(i).FieldName == m_strEvaFld + "_all")
                {
                    idxFldNeedEva[1] = (short)i;
                }
                if (fields.GetItem(i).FieldName == "MJBFB")
                {
                    idxFldNeedEva[2] = (short)i;
                }
            }
            // If the target has no mpArea field, one is added and filled from polygon geometry, so
            // the backup loop below has areas to copy.
            if (!isHasFldMpArea)
            {
                CreateMpareaInEvaCls();
            }
            //读取图层数据
            queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UPDATE;
            queryDef.Filter = "1=1";
            RecordSet rsEva = m_sfclsEva.Select(queryDef);
            if (rsEva == null || rsEva.Count == 0)
            {
                return;
            }
            int iCount = rsEva.Count;
            DebugTool.yDebugStrTime("备份字段MPAREA开始");
            // Copies mpArea into OLDMPAREA for every target record through a batch update. A value
            // that does not parse is stored as 0, and such records are later skipped so no
            // division by zero happens.
            UpdateBuffer ubEva = m_sfclsEva.BatUpdateAtt(fldIdx);
            rsEva.MoveFirst();
            while (!rsEva.IsBOF && !rsEva.IsEOF)
            {
                Record att = rsEva.Att;
                string strOldArea = att.GetFldToStr("mpArea");
                double olda = 0;
                if (!double.TryParse(strOldArea, out olda))
                {
                    olda = 0;
                }
                object[] objValue = { olda };
                ubEva.AddRow(rsEva.CurrentID, objValue);
                rsEva.MoveNext();
            }
            bool flag = ubEva.FlushBuff();
            DebugTool.yDebugStrTime("备份字段MPAREA结束");
            FormProgress.SetCurPerc(100);
            SpatialAnalysis sa = new SpatialAnalysis();
            SPOverlayOption option = new SPOverlayOption();
            // Intersection overlay of target (first class) with source (second class) into
            // sfclsTemp. The loop below reads GIS_FID_class1, GIS_FID_class2, MPAREA and OLDMPAREA
            // from this output.
            option.OverlayType = OverlayType.eOverlayIntersection;//相交
            option.AttOptType = OverlayAttOptType.eOverlayB;//属性赋值选项为：输出图层及第二个图层
            option.InfoOptType = OverlayInfoOptType.eOverlayInfoMax;//空间赋值
            sa.ShowBar = true;
            FormProgress.SetTipInfo("第2步:正在叠加");
            FormProgress.SetCurPerc(0);
            DebugTool.yDebugStrTime("叠加开始");
            bool bl = sa.SP_OverLay(m_sfclsEva, m_sfclsPick, sfclsTemp, option);
            DebugTool.yDebugStrTime("叠加结束");
            FormProgress.SetCurPerc(100);
            //创建一个存放占比汇总的字典
            Dictionary<long, Dictionary<string, double>> dictFidMjb = new Dictionary<long, Dictionary<string, double>>();
            if (bl)
            {
                DebugTool.yDebugStrTime("计算占比开始");
                FormProgress.SetTipInfo("第3步:进行面积占比计算");
                QueryDef queryDef1 = new QueryDef();
                queryDef1.CursorType = SetCursorType.UPDATE;
                RecordSet rsIntersect = sfclsTemp.Select(queryDef1);
                if (rsIntersect == null || rsIntersect.Count < 1)
                {
                    return;
                }
                bool isEdit = rsIntersect.MoveFirst();
                //面积计算
                while (!rsIntersect.IsEOF)
                {
                    Double mpArea = 0; //叠加后的相交面积
                    Double mpAreaBef = 0;//叠加的赋值图层的相交前的面积
                    Double intersectMp = 0;//当前相交部分面积占总面积的比重
                    long eFID = -1;//叠加赋值的赋值图层的FID
                    long pickFID = -1;//叠加赋值的提取图层的FID
                    if (!long.TryParse(rsIntersect.Att.GetFldToStr(strFldGIS_FID_class1), out  eFID))
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    if (!double.TryParse(rsIntersect.Att.GetFldToStr("MPAREA"), out  mpArea))
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    if (!double.TryParse(rsIntersect.Att.GetFldToStr(strFldNewMpArea), out  mpAreaBef))
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    if (mpAreaBef==0)
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    if (!long.TryParse(rsIntersect.Att.GetFldToStr(strFldGIS_FID_class2), out  pickFID))
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    // Reads the source code by the source feature ID stored in the piece, not from
                    // the overlay output's own attributes.
                    string strCode=  m_sfclsPick.GetAtt(pickFID).GetFldToStr(m_strPickFld);
                    if (string.IsNullOrWhiteSpace (strCode))
                    {
                        rsIntersect.MoveNext();
                        continue;
                    }
                    //计算相交部分占总图斑的占比
                    intersectMp =Math.Round(mpArea/ mpAreaBef,4);
                    if (!dictFidMjb.ContainsKey(eFID))
                    {
                        dictFidMjb.Add(eFID, new Dictionary<string, double>());
                    }
                    if (!dictFidMjb[eFID].ContainsKey(strCode))
                    {
                        dictFidMjb[eFID].Add(strCode, intersectMp);
                    }
                    else
                    {
                        // When several pieces of one target feature carry the same code, their
                        // shares add up into one total for that code.
                        dictFidMjb[eFID][strCode] = dictFidMjb[eFID][strCode] + intersectMp;
                    }
                    rsIntersect.MoveNext();
                }
                DebugTool.yDebugStrTime("计算占比结束");
                QueryDef queryEva = new QueryDef();
                queryEva.CursorType = SetCursorType.UPDATE;
                queryEva.Filter = "1=1";
                // The record set is read again from the target class so each record's ID matches
                // the keys of dictFidMjb.
                RecordSet rsWrite = m_sfclsEva.Select(queryDef);
                int iCountEva = rsWrite.Count;
                UpdateBuffer ubWrite = m_sfclsEva.BatUpdateAtt(idxFldNeedEva);
                FormProgress.SetTipInfo("最后1步:正在赋值");
                DebugTool.yDebugStrTime("开始赋值!");
                FormProgress.SetCurPerc(0);
                rsWrite.MoveFirst();
                while (!rsWrite.IsBOF && !rsWrite.IsEOF)
                {
                    Record att = rsWrite.Att;
                    long fid = rsWrite.CurrentID;
                    // Target features that no piece touched are not written, so their existing
                    // values stay as they were.
                    if (!dictFidMjb.ContainsKey(fid))
                    {
                        rsWrite.MoveNext();
                        continue;
                    }
                    Dictionary<string, double> dictValue = dictFidMjb[fid];
                    string strZL = "";//总量，全部部分部分
                    string strProp = "";//占比
                    string strJjEva = "";//面积占比大于阈值的选择为耕地范围
                    // For each code, strZL gets the code and strProp gets its share as a percent.
                    // A code reaching the threshold becomes the candidate; if several reach it,
                    // the one enumerated last wins. With 0.92 and 0.08 and a threshold of 0.9,
                    // only the 0.92 code is chosen.
                    foreach (string strCode in dictValue.Keys)
                    {
                        if (dictValue[strCode] >= m_mjzb)
                        {
                            strJjEva = strCode;
                        }
                        strZL = string.Format("{0};{1}", strZL, strCode);
                        strProp = string.Format("{0};{1}%", strProp, dictValue[strCode] * 100);

                    }
                    
                    // Each join adds a leading separator, so ";0101;0203" is trimmed to
                    // "0101;0203".
                    strZL = strZL.TrimStart(';');
                    strProp = strProp.TrimStart(';');
                    //确认赋值编码和赋值编码的一级编码相同
                    string strBTBM = att.GetFldToStr("code");
                    // The target's own "code" value is mapped through
                    // DictionaryCode2.GetDictBTBM(). A blank value or an unmapped value clears the
                    // candidate.
                    Dictionary<string, string> btbmTobm2 = DictionaryCode2.GetDictBTBM();
                    if (!string.IsNullOrWhiteSpace(strBTBM) && btbmTobm2.ContainsKey(strBTBM))
                    {
                        strBTBM = btbmTobm2[strBTBM];
                    }
                    else
                    {
                        strBTBM = null;
                    }
                    // If the mapped value is "01", the candidate "0101" is kept and "0203" is
                    // replaced by null. With no candidate or no mapped class, null is written.
                    if (!string.IsNullOrWhiteSpace(strBTBM) && !string.IsNullOrWhiteSpace(strJjEva))
                    {
                        // The first two characters of the chosen code must equal the first-level
                        // class mapped from the target's "code" field. A code shorter than two
                        // characters does not match.
                        if (strJjEva.Length < 2 || strBTBM != strJjEva.Substring(0, 2))
                        {
                            strJjEva = null;
                        }
                    }
                    else
                    {
                        strJjEva = null;
                    }
                    // A null first value is still written, so a target that fails the checks has
                    // its target field set to null while both lists are still recorded.
                    object[] values = { strJjEva, strZL, strProp };
                    ubWrite.AddRow(rsWrite.CurrentID, values);
                    rsWrite.MoveNext();
                }
                // Every queued row is written in one flush before UpdateDlbmOper works on the
                // target layer by name.
                bool blSatus = ubWrite.FlushBuff();
                //赋值结果图层的耕地编号
                UpdateDlbmOper up = new UpdateDlbmOper();
                up.UpdateDlbmForCode(m_strEvaLayer);
                DebugTool.yDebugStrTime("赋值结束!");
                FormProgress.SetCurPerc(100);
            }
            //删除创建的备份字段
            Fields fields2 = m_sfclsEva.Fields;
            fields2.DeleteField(strFldNewMpArea);
            m_sfclsEva.Fields = fields2;
            DataBase.FreeTempDB(db);
            // The overlay result becomes the flag that SetValue reads after the progress dialog
            // closes.
            m_bEvaSuccess = bl;
        }
        #endregion

        /// <summary>
        /// 在赋值图层创建创建MPARE字段
        /// </summary>
        private void CreateMpareaInEvaCls()
        {
            if (m_sfclsEva == null)
                return;
            //创建结果字段
            string strZdName = "mpArea";
            // The schema is written back before the query, so the new field is present in the
            // records and in the index search below.
            Fields fields = m_sfclsEva.Fields;
            Field field = new Field();
            field.FieldName = strZdName;
            field.MskLength = 15;
            field.FieldType = FieldType.eFldDouble;
            field.PointLength = 6;
            field.Editable = 1;
            fields.AppendField(field);
            m_sfclsEva.Fields = fields;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UPDATE;
            queryDef.Filter = "1=1";
            RecordSet recordSet = m_sfclsEva.Select(queryDef);
            if (recordSet == null || recordSet.Count == 0)
            {
                return;
            }
            short[] fldIdx = new short[1];
            // -1 marks the case where the name is not found, and then nothing is written.
            fldIdx[0] = -1;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields.GetItem(i).FieldName.ToUpper() == strZdName.ToUpper())
                {
                    fldIdx[0] = (byte)i;
                    break;
                }
            }
            if (fldIdx[0] == -1)
            {
                return;
            }
            UpdateBuffer ub = m_sfclsEva.BatUpdateAtt(fldIdx);
            recordSet.MoveFirst();
            while (!recordSet.IsBOF && !recordSet.IsEOF)
            {
                // Records whose geometry is not a GeoPolygon get no area and stay unset.
                GeoPolygon geoPolygon = recordSet.Geometry as GeoPolygon;
                if (geoPolygon == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                // The area is passed as a string in the batch row, while the field itself is
                // declared as double.
                string strArea = geoPolygon.CalArea().ToString();
                object[] values = { strArea };
                ub.AddRow(recordSet.CurrentID, values);
                recordSet.MoveNext();
            }
            bool flag = ub.FlushBuff();
        }

        /// <summary>
        /// 重写释放事件
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Standard WinForms disposal: the designer container is released only on an explicit
            // dispose, then the base form cleans up its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.m_cboEvaLayer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_cboEvaField = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.m_cboPickField = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.m_cboPickLayer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.Btn_StartEva = new DevExpress.XtraEditors.SimpleButton();
            this.txt_MJZB = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboEvaLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboEvaField.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPickField.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPickLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_MJZB.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(22, 26);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(65, 18);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "赋值图层:";
            // 
            // m_cboEvaLayer
            // 
            this.m_cboEvaLayer.Location = new System.Drawing.Point(94, 23);
            this.m_cboEvaLayer.Name = "m_cboEvaLayer";
            this.m_cboEvaLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboEvaLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboEvaLayer.Size = new System.Drawing.Size(138, 25);
            this.m_cboEvaLayer.TabIndex = 1;
            this.m_cboEvaLayer.SelectedIndexChanged += new System.EventHandler(this.m_cboEvaLayer_SelectedIndexChanged);
            // 
            // m_cboEvaField
            // 
            this.m_cboEvaField.Location = new System.Drawing.Point(329, 23);
            this.m_cboEvaField.Name = "m_cboEvaField";
            this.m_cboEvaField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboEvaField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboEvaField.Size = new System.Drawing.Size(138, 25);
            this.m_cboEvaField.TabIndex = 3;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(257, 26);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(65, 18);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "赋值字段:";
            // 
            // m_cboPickField
            // 
            this.m_cboPickField.Location = new System.Drawing.Point(329, 66);
            this.m_cboPickField.Name = "m_cboPickField";
            this.m_cboPickField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboPickField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboPickField.Size = new System.Drawing.Size(138, 25);
            this.m_cboPickField.TabIndex = 7;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(257, 69);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(65, 18);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "提取字段:";
            // 
            // m_cboPickLayer
            // 
            this.m_cboPickLayer.Location = new System.Drawing.Point(94, 66);
            this.m_cboPickLayer.Name = "m_cboPickLayer";
            this.m_cboPickLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboPickLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboPickLayer.Size = new System.Drawing.Size(138, 25);
            this.m_cboPickLayer.TabIndex = 5;
            this.m_cboPickLayer.SelectedIndexChanged += new System.EventHandler(this.m_cboPickLayer_SelectedIndexChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(22, 69);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(65, 18);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "提取图层:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(22, 115);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(65, 18);
            this.labelControl5.TabIndex = 8;
            this.labelControl5.Text = "面积占比:";
            // 
            // memoEdit1
            // 
            this.memoEdit1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.memoEdit1.EditValue = "功能说明：通过叠加相交方式从提取图层中获取提取字段为赋值图层的赋值字段赋值\r\n条件：1.面积占比达到设置值以上 2.从提取图层提取的要与待赋值的地类编码的一级编码相同";
            this.memoEdit1.Enabled = false;
            this.memoEdit1.Location = new System.Drawing.Point(0, 157);
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Size = new System.Drawing.Size(490, 78);
            this.memoEdit1.TabIndex = 10;
            // 
            // Btn_StartEva
            // 
            this.Btn_StartEva.Location = new System.Drawing.Point(359, 112);
            this.Btn_StartEva.Name = "Btn_StartEva";
            this.Btn_StartEva.Size = new System.Drawing.Size(108, 28);
            this.Btn_StartEva.TabIndex = 11;
            this.Btn_StartEva.Text = "开始赋值";
            this.Btn_StartEva.Click += new System.EventHandler(this.Btn_StartEva_Click);
            // 
            // txt_MJZB
            // 
            this.txt_MJZB.EditValue = "0.9";
            this.txt_MJZB.Location = new System.Drawing.Point(94, 112);
            this.txt_MJZB.Name = "txt_MJZB";
            this.txt_MJZB.Size = new System.Drawing.Size(138, 25);
            this.txt_MJZB.TabIndex = 12;
            // 
            // FormEvaByDldj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 235);
            this.Controls.Add(this.txt_MJZB);
            this.Controls.Add(this.Btn_StartEva);
            this.Controls.Add(this.memoEdit1);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.m_cboPickField);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.m_cboPickLayer);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.m_cboEvaField);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.m_cboEvaLayer);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEvaByDldj";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层间属性赋值(按一级地类相同)";
            ((System.ComponentModel.ISupportInitialize)(this.m_cboEvaLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboEvaField.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPickField.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPickLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_MJZB.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
