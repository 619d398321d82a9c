/*
 * Small WinForms dialogs and one attribute-linking helper for survey work. FrmFunIntroduce shows a
 * read-only description and returns OK or Cancel. FormRuleExp builds a "+"-joined expression from
 * a layer's field names and exposes it through m_strExp after OK. FormOutPutMedaData prefills the
 * region code from the current map's 行政区 class and writes METADATA.xml when OK is clicked.
 * EvaGLBsm walks every destination feature, spatially queries the source class, and writes the
 * distinct values of one source field into a destination field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 功能说明窗：显示功能名与说明，确定后执行
    /// </summary>
    public class FrmFunIntroduce : XtraForm
    {
        public FrmFunIntroduce(string strFunName, string strFunContext)
        {
            Text = strFunName;
            Size = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            TextBox txt = new TextBox() { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Text = strFunContext, ScrollBars = ScrollBars.Vertical };
            // Right-to-left flow puts the first added button (Cancel) at the right edge, with OK
            // to its left.
            FlowLayoutPanel pnl = new FlowLayoutPanel() { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button() { Text = "确定", DialogResult = DialogResult.OK };
            pnl.Controls.Add(btnCancel);
            pnl.Controls.Add(btnOk);
            // The Fill text box is added before the bottom panel so that, with WinForms docking,
            // the panel takes its strip first and the text box fills what remains.
            Controls.Add(txt);
            Controls.Add(pnl);
            // Enter acts as OK and Esc as Cancel; because each button carries a DialogResult,
            // clicking it closes a modal dialog with that result.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }

    /// <summary>
    /// 规则表达式窗：列出图层字段，双击加入表达式(项以 + 相连)
    /// </summary>
    public class FormRuleExp : XtraForm
    {
        /// <summary>
        /// 确定后的表达式
        /// </summary>
        public string m_strExp = "";

        public FormRuleExp(MapLayer layer)
        {
            Text = "提取规则";
            Size = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            ListBox lst = new ListBox() { Dock = DockStyle.Fill };
            // A null layer or a layer without data leaves the list empty rather than failing.
            IBasCls cls = layer == null ? null : layer.GetData();
            for (int i = 0; cls != null && cls.Fields != null && i < cls.Fields.Count; i++)
            {
                lst.Items.Add(cls.Fields[i].FieldName);
            }
            TextBox txt = new TextBox() { Dock = DockStyle.Top };
            lst.DoubleClick += (s, e) =>
            {
                if (lst.SelectedItem != null)
                {
                    // Items are joined with "+" only after the first one: double-clicking "A" on
                    // an empty box gives "A", then "B" gives "A+B". The box can also be edited by
                    // hand.
                    txt.Text += (txt.Text.Length > 0 ? "+" : "") + lst.SelectedItem;
                }
            };
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // m_strExp is set only by the OK click; closing the form any other way leaves it as
            // "".
            btnOk.Click += (s, e) => m_strExp = txt.Text.Trim();
            // The button, added last, docks at the bottom first, the text box takes the top, and
            // the list fills the middle.
            Controls.Add(lst);
            Controls.Add(txt);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }
    }

    /// <summary>
    /// 成果元数据
    /// </summary>
    public class FormOutPutMedaData : XtraForm
    {
        private TextBox m_txtXzqdm = new TextBox() { Dock = DockStyle.Top };
        /// <summary>
        /// The year box defaults to the current calendar year.
        /// </summary>
        private TextBox m_txtYear = new TextBox() { Dock = DockStyle.Top, Text = DateTime.Now.Year.ToString() };

        public FormOutPutMedaData()
        {
            Text = "输出元数据(行政区代码、年度)";
            Size = new Size(360, 140);
            StartPosition = FormStartPosition.CenterParent;
            // Prefills the region code; an empty string is shown when no non-null value is found.
            object objXzq = OutPutDirManager.GetFirstValueNotNull(BaseGlobalOper.bridadorMapCurGetSfcls("行政区"), "行政区代码");
            m_txtXzqdm.Text = objXzq == null ? "" : objXzq.ToString();
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // Runs on the OK click before the dialog closes, always with scale "I" and an empty
            // root directory; the returned path is discarded.
            btnOk.Click += (s, e) => GenerateMetaDataXML2(m_txtXzqdm.Text.Trim(), m_txtYear.Text.Trim(), "I", "");
            Controls.Add(m_txtYear);
            Controls.Add(m_txtXzqdm);
            Controls.Add(btnOk);
        }

        /// <summary>
        /// 在成果目录的元数据文件夹写 METADATA.xml：行政区、年度、比例尺、生成时间及当前地图各图层的对象数；返回文件路径
        /// </summary>
        public string GenerateMetaDataXML2(string strXzqdm, string strYear, string strScale, string strRootDir)
        {
            // The target path is resolved by OutPutDirManager from the file name plus year, scale,
            // region code and root directory.
            string strFile = OutPutDirManager.GetFilePathbyFileName("METADATA.xml", strYear, strScale, strXzqdm, strRootDir);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Metadata");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, string> kv in new Dictionary<string, string>() { { "行政区代码", strXzqdm }, { "年度", strYear }, { "比例尺", strScale }, { "生成时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } })
            {
                XmlElement elem = doc.CreateElement("Item");
                elem.SetAttribute("Name", kv.Key);
                // A null value is written as empty element text instead of being omitted.
                elem.InnerText = kv.Value ?? "";
                root.AppendChild(elem);
            }
            List<MapLayer> lstLyr = new List<MapLayer>();
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map != null)
            {
                BaseMapOper.bridadorMapGetAllLayer(map, ref lstLyr);
            }
            foreach (MapLayer lyr in lstLyr)
            {
                // Layers whose data is not a ClsStore still get a Layer element, with Count "0".
                ClsStore cls = lyr.GetData() as ClsStore;
                XmlElement elem = doc.CreateElement("Layer");
                elem.SetAttribute("Name", lyr.Name);
                elem.SetAttribute("Count", cls == null ? "0" : cls.Count.ToString());
                root.AppendChild(elem);
            }
            // Any existing file at the path is replaced by the new document.
            doc.Save(strFile);
            return strFile;
        }
    }

    /// <summary>
    /// 关联标识码：把与目标对象相交的源对象的某字段值(以分隔符相连)写入目标字段
    /// </summary>
    public class EvaGLBsm
    {
        /// <summary>
        /// 源字段(缺省标识码)
        /// </summary>
        public string FromFld { get; set; } = "标识码";
        public string Delimiter { get; set; } = ",";

        /// <summary>
        /// Returns false without writing anything when either class is null or either field is
        /// missing; otherwise the result is whether ForEach returned a non-negative value.
        /// </summary>
        public bool UpdateQt(SFeatureCls sfclsSrc, SFeatureCls sfclsDes, string strDesFld)
        {
            if (sfclsSrc == null || sfclsDes == null || sfclsSrc.Fields.FindField(FromFld) < 0 || sfclsDes.Fields.FindField(strDesFld) < 0)
            {
                return false;
            }
            // The callback runs once per destination record, and its return value is the result of
            // writing the joined string into that record.
            return SurveyAttOper.ForEach(sfclsDes, null, (oid, rcd) =>
            {
                MapGIS.GeoObjects.Geometry.IGeometry geom = sfclsDes.GetGeometry(oid);
                NetTopologySuite.Geometries.Geometry gDes = MapGIS.GeoObjects.Geometry.GeomUtil.ToNts(geom);
                if (gDes == null)
                {
                    return false;
                }
                QueryDef def = new QueryDef();
                // The engine's intersect query only narrows the candidates; each one is tested
                // exactly below.
                def.SetSpatial(geom, SpaQueryMode.Intersect);
                RecordSet rs = sfclsSrc.Select(def);
                List<string> lstVal = new List<string>();
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    NetTopologySuite.Geometries.Geometry gSrc = MapGIS.GeoObjects.Geometry.GeomUtil.ToNts(rs.Geometry);
                    // For point or line targets any contact counts; for polygon targets the
                    // overlap must have positive area, so source polygons that only touch along an
                    // edge or at a corner are ignored.
                    bool bHit = gSrc != null && (gDes.Dimension < NetTopologySuite.Geometries.Dimension.Surface ? gDes.Intersects(gSrc) : gDes.Intersection(gSrc).Area > 0);
                    string strVal = bHit ? rs.Att.GetFldToStr(FromFld) : null;
                    // Empty values are skipped and duplicates kept once in first-seen order: hits
                    // "A", "B", "A" yield "A,B".
                    if (!string.IsNullOrEmpty(strVal) && !lstVal.Contains(strVal))
                    {
                        lstVal.Add(strVal);
                    }
                }
                rs.Close();
                // A target with no hits gets an empty string; a null Delimiter joins values with
                // no separator.
                return rcd.SetFldFromStr(strDesFld, string.Join(Delimiter ?? "", lstVal));
            }) >= 0;
        }
    }
}
