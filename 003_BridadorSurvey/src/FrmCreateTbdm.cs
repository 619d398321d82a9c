/*
 * Dialog that writes place names into feature polygons. For each feature of the polygon layer, it
 * finds the first name-layer feature whose interior point lies in the polygon and stores that name
 * in the chosen field. The four text boxes give the layers and fields, and the button runs
 * CreateTbdm. A non-negative count is reported and closes the form with OK. Geometries are
 * converted to NetTopologySuite through GeomUtil.ToNts for the containment test, while the
 * candidate search uses the layer's own spatial query.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// 生成图斑地名：地名图层(点或注记)中落在图斑内的地名写入图斑的地名字段
    /// </summary>
    public class FrmCreateTbdm : XtraForm
    {
        private TextEdit m_txtTbLyr = null;
        private TextEdit m_txtTbFld = null;
        private TextEdit m_txtDmLyr = null;
        private TextEdit m_txtDmFld = null;

        public FrmCreateTbdm()
        {
            Text = "生成图斑地名";
            Size = new Size(320, 200);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_txtTbLyr = new TextEdit() { Dock = DockStyle.Fill, EditValue = "地类图斑" };
            m_txtTbFld = new TextEdit() { Dock = DockStyle.Fill, EditValue = "图斑地名" };
            m_txtDmLyr = new TextEdit() { Dock = DockStyle.Fill, EditValue = "地名" };
            m_txtDmFld = new TextEdit() { Dock = DockStyle.Fill, EditValue = "名称" };
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            string[] aryCaption = { "图斑图层", "地名字段", "地名图层", "名称字段" };
            Control[] aryCtrl = { m_txtTbLyr, m_txtTbFld, m_txtDmLyr, m_txtDmFld };
            for (int i = 0; i < aryCtrl.Length; i++)
            {
                panel.Controls.Add(new Label() { Text = aryCaption[i], AutoSize = true }, 0, i);
                panel.Controls.Add(aryCtrl[i], 1, i);
            }
            SimpleButton btnOk = new SimpleButton() { Text = "生成", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) =>
            {
                int nCount = CreateTbdm(m_txtTbLyr.Text.Trim(), m_txtTbFld.Text.Trim(), m_txtDmLyr.Text.Trim(), m_txtDmFld.Text.Trim());
                // -1 means a layer or field was missing and a message was already shown, so the
                // form stays open; 0 is a valid result.
                if (nCount >= 0)
                {
                    XtraMessageBox.Show(string.Format("已写入{0}个图斑的地名", nCount));
                    DialogResult = DialogResult.OK;
                }
            };
            Controls.Add(panel);
            Controls.Add(btnOk);
        }

        /// <summary>
        /// 逐个图斑取内点落在其中的第一个地名写入地名字段(没有地名的图斑不动)；返回写入个数，失败为 -1
        /// </summary>
        private static int CreateTbdm(string strTbLyr, string strTbFld, string strDmLyr, string strDmFld)
        {
            SFeatureCls sfclsTb = BaseGlobalOper.bridadorMapCurGetSfcls(strTbLyr);
            MapGIS.GeoMap.MapLayer lyrDm = BaseGlobalOper.bridadorMapCurGetLayer(strDmLyr);
            // The name layer may be any vector class, such as points or annotations, so it is
            // taken as IVectorCls rather than SFeatureCls.
            IVectorCls clsDm = lyrDm == null ? null : lyrDm.GetData() as IVectorCls;
            if (sfclsTb == null || clsDm == null)
            {
                XtraMessageBox.Show(string.Format("当前地图中没有'{0}'或'{1}'图层！", strTbLyr, strDmLyr));
                return -1;
            }
            int nTbFld = sfclsTb.Fields.FindField(strTbFld);
            // Only the target field index is kept; the name field is read by name later and is
            // checked here just for existence.
            if (nTbFld < 0 || clsDm.Fields.FindField(strDmFld) < 0)
            {
                XtraMessageBox.Show(string.Format("'{0}'缺少{1}字段或'{2}'缺少{3}字段！", strTbLyr, strTbFld, strDmLyr, strDmFld));
                return -1;
            }
            int nCount = 0;
            RecordSet rs = sfclsTb.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geomTb = rs.Geometry;
                NtsGeometry gTb = GeomUtil.ToNts(geomTb);
                if (gTb == null)
                {
                    // Features whose geometry cannot be converted are skipped and not counted.
                    continue;
                }
                QueryDef def = new QueryDef();
                // The intersect query narrows the candidates, and the Covers test below makes the
                // final choice.
                def.SetSpatial(geomTb, SpaQueryMode.Intersect);
                RecordSet rsDm = clsDm.Select(def);
                string strName = null;
                // The loop stops at the first accepted name. An empty name is non-null too, so it
                // also ends the search, and the feature is then skipped below.
                for (rsDm.MoveFirst(); !rsDm.IsEOF && strName == null; rsDm.MoveNext())
                {
                    NtsGeometry gDm = GeomUtil.ToNts(rsDm.Geometry);
                    // Covers counts the boundary, so a name point lying on the border of two
                    // neighbouring features is written to both.
                    if (gDm != null && gTb.Covers(gDm.InteriorPoint))
                    {
                        strName = rsDm.Att.GetFldToStr(strDmFld);
                    }
                }
                rsDm.Close();
                if (string.IsNullOrEmpty(strName))
                {
                    continue;
                }
                // The current attribute record is changed in memory and written back with
                // UpdateAtt; only successful updates are counted.
                Record rcd = rs.Att;
                rcd.SetFldFromStr(nTbFld, strName);
                if (sfclsTb.UpdateAtt(rs.CurrentID, rcd))
                {
                    nCount++;
                }
            }
            rs.Close();
            DebugTool.yDebugStrTime(string.Format("生成图斑地名：{0}个", nCount));
            return nCount;
        }
    }
}
