// Stand-in for MapGIS: desktop controls screens place (layer combo box, query dialog) and view helpers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GISControl;

namespace MapGIS.Desktop.UI.Controls
{
    public delegate bool PreAddLayerHandler(object sender, object data);

    /// <summary>编辑器外观属性（按钮、弹出框大小等），只保存所设的值；设计器在设值前后调用 BeginInit/EndInit</summary>
    public class EditorProperties : System.ComponentModel.ISupportInitialize
    {
        public List<object> Buttons { get; } = new List<object>();
        public bool AutoComplete { get; set; }
        public object TextEditStyle { get; set; }
        public Size PopupFormSize { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>图层选择下拉框：列出文档中地图的图层，选中项给出图层和URL</summary>
    public class LayerSelectComboBox : ComboBox
    {
        private Document m_doc;
        private Map m_map;

        private string m_strLastText;

        public LayerSelectComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            // 选中项即文字改变（Mono 的下拉框选中时不引发 TextChanged）
            SelectedIndexChanged += (s, e) => { if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty); OnTextChanged(EventArgs.Empty); };
        }

        /// <summary>程序所设、不在列表中的文字（如编辑器的编辑值，显示着，没有选中项）</summary>
        private string m_strFreeText;

        /// <summary>文字设为空即不选任何项（Mono 的只选下拉框设空文字时不清选中项）；设为列表中没有的文字时不选项，文字留着</summary>
        public override string Text
        {
            get { return SelectedIndex < 0 && m_strFreeText != null ? m_strFreeText : base.Text; }
            set
            {
                m_strFreeText = null;
                if (string.IsNullOrEmpty(value)) SelectedIndex = -1;
                if (!string.IsNullOrEmpty(value) || DropDownStyle != ComboBoxStyle.DropDownList) base.Text = value;
                if (!string.IsNullOrEmpty(value) && SelectedIndex < 0 && DropDownStyle == ComboBoxStyle.DropDownList) m_strFreeText = value;
            }
        }

        /// <summary>选中项改变了文字时发TextChanged（如WinForms的下拉框；Mono的下拉列表不发）</summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (Text != m_strLastText)
            {
                OnTextChanged(e);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            m_strLastText = Text;
            base.OnTextChanged(e);
        }

        public event PreAddLayerHandler PreAddLayerEvent;
        public event EventHandler EditValueChanged;
        /// <summary>编辑按钮的单击（本替身的下拉框不画按钮）</summary>
        public event DevExpress.XtraEditors.Controls.ButtonPressedEventHandler ButtonClick;

        public EditorProperties Properties { get; } = new EditorProperties();
        public string Filter { get; set; }
        /// <summary>可输入：文字可键入（列表中没有的图层名，如结果图层的新名），否则只能选列表中的项</summary>
        public bool CanEdit
        {
            get { return DropDownStyle == ComboBoxStyle.DropDown; }
            set
            {
                // 文字（如程序预设的图层名）在改变样式后留着
                string strText = Text;
                DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                Text = strText;
            }
        }
        public bool ShowTextEditImage { get; set; }
        public bool ShowOpenFileButton { get; set; }
        public bool CustomLayerStyle { get; set; }
        public object Scene { get; set; }
        public object ToolTipIconType { get; set; }

        public Document Document
        {
            get { return m_doc; }
            set
            {
                m_doc = value;
                Reload();
            }
        }

        public Map Map
        {
            get { return m_map; }
            set
            {
                m_map = value;
                Reload();
            }
        }

        private class Item
        {
            public DocumentItem DocItem;
            public string Url;
            public override string ToString()
            {
                return DocItem != null ? DocItem.Name : Url;
            }
        }

        /// <summary>重新列出图层（PreAddLayerEvent返回false的不列）</summary>
        public void Reload()
        {
            Items.Clear();
            List<Map> lstMap = new List<Map>();
            if (m_map != null)
            {
                lstMap.Add(m_map);
            }
            for (int i = 0; m_doc != null && i < m_doc.GetMaps().Count; i++)
            {
                if (!lstMap.Contains(m_doc.GetMaps().GetMap(i)))
                {
                    lstMap.Add(m_doc.GetMaps().GetMap(i));
                }
            }
            foreach (Map map in lstMap)
            {
                foreach (MapLayer layer in map.GetAllLayers())
                {
                    if (PreAddLayerEvent != null && !PreAddLayerEvent(this, layer.GetData()))
                    {
                        continue;
                    }
                    Items.Add(new Item { DocItem = layer, Url = layer.URL });
                }
            }
        }

        public object EditValue
        {
            get { return SelectedItem != null ? (object)SelectedItem.ToString() : Text; }
            set
            {
                if (value == null || value.ToString().Length == 0)
                {
                    SelectedIndex = -1;
                    return;
                }
                Text = value.ToString();
            }
        }

        public DocumentItem SelectedDocumentItem
        {
            get { Item item = SelectedItem as Item; return item == null ? null : item.DocItem; }
        }

        public string SelectedItemUrl
        {
            get { Item item = SelectedItem as Item; return item == null ? null : item.Url; }
        }

        public bool SelectItemByHandle(IntPtr handle)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Item item = Items[i] as Item;
                if (item != null && item.DocItem != null && item.DocItem.Handle == handle)
                {
                    SelectedIndex = i;
                    return true;
                }
            }
            return false;
        }

        public void SelectFirstItem()
        {
            SelectedIndex = Items.Count > 0 ? 0 : -1;
        }

        /// <summary>按URL加一项（非图层数据）并选中</summary>
        public void AddItemByUrl(string strUrl)
        {
            SelectedIndex = Items.Add(new Item { Url = strUrl });
        }
    }

    /// <summary>查询表达式对话框：编辑where子句</summary>
    public class QueryExpressForm : Form
    {
        private readonly TextBox m_txt = new TextBox { Multiline = true, Dock = DockStyle.Fill };

        public QueryExpressForm(object cls, string strExp)
        {
            Data = cls;
            Text = "查询表达式";
            Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(m_txt);
            Controls.Add(btnOK);
            SqlExpress = strExp;
        }

        /// <summary>所查询的图层或类</summary>
        public object Data { get; private set; }

        public string SqlExpress
        {
            get { return m_txt.Text; }
            set { m_txt.Text = value ?? ""; }
        }
    }

    /// <summary>变换的源空间参考设置（恢复时用）</summary>
    public class TransParam
    {
        public Transformation Transformation { get; set; }
        public SRefData OldSRef { get; set; }
    }

    /// <summary>为视图变换设置源空间参考</summary>
    public static class OperTransformation
    {
        public static TransParam SetSourceSRef(Transformation trans, SRefData sref)
        {
            TransParam param = new TransParam { Transformation = trans, OldSRef = trans == null ? null : trans.SourceSRef };
            if (trans != null)
            {
                trans.SourceSRef = sref;
            }
            return param;
        }

        public static TransParam SetSourceSRef(Transformation trans, MapLayer layer)
        {
            return SetSourceSRef(trans, layer == null ? null : layer.GetSrefInfo());
        }

        public static void ResumeSourceSRef(TransParam param)
        {
            if (param != null && param.Transformation != null)
            {
                param.Transformation.SourceSRef = param.OldSRef;
            }
        }
    }

    /// <summary>坐标换算：Wp/Dp窗口像素，Lp逻辑坐标，Mp图层坐标（此处二者相同，无投影变换）</summary>
    public static class CoordinateTran
    {
        public static void WpToMp(Transformation trans, SRefData sref, double wx, double wy, ref double mx, ref double my)
        {
            trans.DpToLp(wx, wy, ref mx, ref my);
        }

        public static Dot WpToMp(Transformation trans, SRefData sref, double wx, double wy)
        {
            return trans.DpToLp(wx, wy);
        }

        public static Dot WpToMp(Transformation trans, SRefData sref, Point pt)
        {
            return trans.DpToLp(pt.X, pt.Y);
        }

        public static Dot Wp2Lp(Transformation trans, MapLayer layer, Point pt)
        {
            return trans.DpToLp(pt.X, pt.Y);
        }

        public static Dot WpToLp(Transformation trans, SRefData sref, Point pt)
        {
            return trans.DpToLp(pt.X, pt.Y);
        }

        public static Dot WpToDp(Transformation trans, SRefData sref, Point pt)
        {
            return new Dot(pt.X, pt.Y);
        }

        public static Dot WpToDp(Transformation trans, SRefData sref, double wx, double wy)
        {
            return new Dot(wx, wy);
        }

        public static Dot MpToWp(Transformation trans, SRefData sref, Dot dot)
        {
            double x = 0, y = 0;
            trans.LpToDp(dot.X, dot.Y, ref x, ref y);
            return new Dot(x, y);
        }

        public static Dot MpToDp(Transformation trans, SRefData sref, Dot dot)
        {
            return MpToWp(trans, sref, dot);
        }

        public static Dot LpToWp(Transformation trans, SRefData sref, Dot dot)
        {
            return MpToWp(trans, sref, dot);
        }

        public static Dot LpToDp(Transformation trans, SRefData sref, Dot dot)
        {
            return MpToWp(trans, sref, dot);
        }

        public static Rect LpToDp(Transformation trans, SRefData sref, Rect rect)
        {
            Dot dot1 = MpToWp(trans, sref, new Dot(rect.XMin, rect.YMin)), dot2 = MpToWp(trans, sref, new Dot(rect.XMax, rect.YMax));
            return new Rect(Math.Min(dot1.X, dot2.X), Math.Min(dot1.Y, dot2.Y), Math.Max(dot1.X, dot2.X), Math.Max(dot1.Y, dot2.Y));
        }

        public static Dot LpToMp(Transformation trans, SRefData sref, Dot dot)
        {
            return new Dot(dot.X, dot.Y);
        }

        public static Dot MpToLp(Transformation trans, SRefData sref, Dot dot)
        {
            return new Dot(dot.X, dot.Y);
        }

        /// <summary>dp个像素对应的地图长度</summary>
        public static double DpToMp(Transformation trans, SRefData sref, double dp)
        {
            return dp * trans.Scale;
        }

        public static double DpToMp(Transformation trans, MapLayer layer, double dp)
        {
            return dp * trans.Scale;
        }
    }

    /// <summary>强调显示（焦点数据）</summary>
    public static class StressMapItem
    {
        public static void ClearStress(MapControl control)
        {
            if (control != null)
            {
                control.ClearFocusData();
            }
        }

        public static void EndStress(MapControl control)
        {
            ClearStress(control);
        }

        /// <summary>强调选择集中的对象；selSet为空时取地图的选择集</summary>
        public static void StressSelectSet(MapControl control, SelectSet selSet, int iColor)
        {
            if (control == null || control.ActiveMap == null)
            {
                return;
            }
            foreach (SelectSetItem item in (selSet ?? control.ActiveMap.GetSelectSet()).Get())
            {
                ClsStore cls = item.Layer == null ? null : item.Layer.GetData() as ClsStore;
                foreach (long lOid in cls == null ? new List<long>() : item.IDList)
                {
                    control.PushFocusData(cls.GetGeometry(lOid), null);
                }
            }
        }

        public static void StressGeometry(MapControl control, MapLayer layer, IGeometry geom, int iColor, bool bClear)
        {
            if (control == null)
            {
                return;
            }
            if (bClear)
            {
                control.ClearFocusData();
            }
            control.PushFocusData(geom, null);
        }
    }

    /// <summary>闪烁选择集</summary>
    public static class FlashSelectSet
    {
        public static void StartFlash(MapControl control, SelectSet selSet)
        {
            StressMapItem.StressSelectSet(control, selSet, 0);
            control.StartFlash();
        }

        public static void EndFlash(MapControl control)
        {
            control.EndFlash();
            control.ClearFocusData();
        }
    }
}
