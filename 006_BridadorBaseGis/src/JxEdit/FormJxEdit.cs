/*
 * Shows every vertex of one temporary feature class as a row of object number, ring number, X and
 * Y, lets the user edit the cells, and on Apply rebuilds the class from the table before running
 * the shared apply callback. LoadCls binds the class and must come first, because SaveCls does
 * nothing while no class is bound. Object and ring numbers are only grouping keys: rows that share
 * a number become one feature or one ring. The table alone decides the geometry, and features are
 * re-appended with no attribute record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.JxEdit
{
    /// <summary>
    /// 解析编辑窗口：临时要素类的坐标表(图元、环、X、Y)，应用时按表重建图元
    /// </summary>
    internal class FormJxEdit : Form
    {
        /// <summary>
        /// Column order matters because SaveCls reads cells by index: 0 object, 1 ring, 2 X, 3 Y.
        /// </summary>
        private readonly DataGridView m_grid = new DataGridView();
        /// <summary>
        /// Class bound by the last LoadCls call; it stays null until then, and SaveCls returns
        /// early while it is null.
        /// </summary>
        private SFeatureCls m_sfcls;

        public FormJxEdit()
        {
            Text = "解析编辑";
            Width = 420;
            Height = 480;
            m_grid.Dock = DockStyle.Fill;
            m_grid.Columns.Add("colObj", "图元");
            m_grid.Columns.Add("colRing", "环");
            m_grid.Columns.Add("colX", "X");
            m_grid.Columns.Add("colY", "Y");
            Button btnApply = new Button { Text = "应用", Dock = DockStyle.Bottom };
            // The table is written back before the callback runs, so the callback sees the edited
            // geometry.
            btnApply.Click += (s, e) =>
            {
                SaveCls();
                JxEditTool.Apply();
            };
            Controls.Add(m_grid);
            Controls.Add(btnApply);
        }

        /// <summary>
        /// 把要素类各图元的坐标填入表
        /// </summary>
        public void LoadCls(SFeatureCls sfcls)
        {
            m_sfcls = sfcls;
            m_grid.Rows.Clear();
            // An empty QueryDef selects every record. iObj starts at 1, so the first feature is
            // numbered 1.
            RecordSet rs = sfcls.Select(new QueryDef());
            int iObj = 0;
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                iObj++;
                IGeometry geom = rs.Geometry;
                // Geometries of any other type add no rows to the table.
                if (geom is GeoPoints)
                {
                    GeoPoints pnts = (GeoPoints)geom;
                    for (int i = 0; i < pnts.Count; i++)
                    {
                        m_grid.Rows.Add(iObj, 0, pnts.GetItem(i).X, pnts.GetItem(i).Y);
                    }
                }
                else if (geom is GeoVarLine)
                {
                    foreach (Dot dot in ((GeoVarLine)geom).Get2Dots())
                    {
                        m_grid.Rows.Add(iObj, 0, dot.X, dot.Y);
                    }
                }
                else if (geom is GeoPolygon)
                {
                    // Each ring's index in Dots becomes its ring number, so a polygon with two
                    // rings lists rows with ring 0, then rows with ring 1.
                    Dots3D[] rings = ((GeoPolygon)geom).Dots;
                    for (int r = 0; r < rings.Length; r++)
                    {
                        foreach (Dot3D dot in rings[r])
                        {
                            m_grid.Rows.Add(iObj, r, dot.X, dot.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按表重建要素类：同一图元号的行为一个图元，同一环号的行为一个环
        /// </summary>
        private void SaveCls()
        {
            if (m_sfcls == null)
            {
                return;
            }
            // The new-row placeholder at the bottom of the grid is skipped. Any cell that does not
            // parse becomes 0 through Num.
            var rows = m_grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => new { Obj = Num(r.Cells[0].Value), Ring = Num(r.Cells[1].Value), Dot = new Dot(Num(r.Cells[2].Value), Num(r.Cells[3].Value)) }).ToList();
            // The whole class is emptied first, so any feature not present in the table is gone
            // after the save.
            m_sfcls.Clear();
            // GroupBy keeps the order in which numbers first appear and merges rows that are not
            // next to each other. Rows numbered 1, 2, 1 give two features, and the first one holds
            // rows one and three.
            foreach (var grpObj in rows.GroupBy(r => r.Obj))
            {
                IGeometry geom;
                // The class's geometry type, not the rows, picks the construction. Any class that
                // is neither point nor region is rebuilt as lines.
                if (m_sfcls.GeomType == GeomType.Pnt)
                {
                    GeoPoints pnts = new GeoPoints();
                    grpObj.ToList().ForEach(r => pnts.Append(r.Dot));
                    geom = pnts;
                }
                else if (m_sfcls.GeomType == GeomType.Reg)
                {
                    GeoPolygon reg = new GeoPolygon();
                    foreach (var grpRing in grpObj.GroupBy(r => r.Ring))
                    {
                        reg.Append(new GeoVarLine(ToDots(grpRing.Select(r => r.Dot))));
                    }
                    geom = reg;
                }
                else
                {
                    geom = new GeoVarLine(ToDots(grpObj.Select(r => r.Dot)));
                }
                m_sfcls.Append(geom, null, null);
            }
        }

        private static Dots ToDots(IEnumerable<Dot> dots)
        {
            Dots result = new Dots();
            foreach (Dot dot in dots)
            {
                result.Append(dot);
            }
            return result;
        }

        /// <summary>
        /// Parses the cell's text with the current culture. A blank or invalid cell gives 0, so an
        /// empty X cell puts the vertex at X = 0.
        /// </summary>
        private static double Num(object val)
        {
            double d;
            return double.TryParse(Convert.ToString(val), out d) ? d : 0;
        }
    }
}
