/*
 * Interactive map tools that collect clicked points, turn them into a point, line or region
 * geometry, and append the result to the layer's feature class. The abstract base owns the click
 * list and the finish rules, and each subclass supplies only a minimum vertex count and the
 * geometry construction. A left click adds a vertex; a right click, a double click or Enter
 * finishes; Escape discards the points. When fewer points than the minimum are collected, they are
 * dropped and nothing is written. After the map refreshes, subscribers to InputFinishedEvent
 * receive the layer and the new object IDs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.MapEditor;

namespace Bridador.JxEdit
{
    /// <summary>
    /// 输入完成：所写入的图层和新对象的ID
    /// </summary>
    public delegate void InputFinishedHandler(MapLayer saveLayer, List<long> oids);

    /// <summary>
    /// 交互输入工具基类：左键取点，右键或双击结束，结果写入图层的要素类
    /// </summary>
    public abstract class InputToolEx : GISBasTool, IDisposable
    {
        protected readonly MapLayer m_layer;
        protected readonly Transformation m_trans;
        /// <summary>
        /// Vertices in map coordinates collected since the last finish. Every Finish call empties
        /// this list, whether or not anything was written.
        /// </summary>
        protected readonly List<Dot> m_lstDot = new List<Dot>();

        protected InputToolEx(MapControl control, MapLayer layer, Transformation trans)
            : base(control)
        {
            m_layer = layer;
            m_trans = trans;
        }

        public event InputFinishedHandler InputFinishedEvent;

        /// <summary>结束输入所需的最少点数</summary>
        protected abstract int MinDots { get; }

        /// <summary>由点生成几何</summary>
        protected abstract IGeometry MakeGeometry(List<Dot> lstDot);

        protected Dot ToMap(MouseEventArgs e)
        {
            // The transformation passed to the constructor comes first, then the control's own.
            // With neither, the raw pixel coordinates are used as they are.
            Transformation trans = m_trans ?? (MapControl == null ? null : MapControl.Transformation);
            return trans == null ? new Dot(e.X, e.Y) : trans.DpToLp(e.X, e.Y);
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_lstDot.Add(ToMap(e));
                // A tool with a minimum of one point finishes on every left click, so each click
                // writes one separate point feature.
                if (MinDots == 1)
                {
                    Finish();
                }
                return 1;
            }
            if (e.Button == MouseButtons.Right)
            {
                Finish();
                return 1;
            }
            return 0;
        }

        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            // Finishes no matter which button was double-clicked.
            Finish();
            return 1;
        }

        public override int OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                m_lstDot.Clear();
                return 1;
            }
            if (e.KeyCode == Keys.Enter)
            {
                Finish();
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 点数足够时生成几何写入图层数据，触发InputFinishedEvent
        /// </summary>
        public void Finish()
        {
            // With too few points the list is cleared so the next input starts fresh. For example,
            // one click in the line tool followed by a right click writes nothing.
            if (m_lstDot.Count < MinDots)
            {
                m_lstDot.Clear();
                return;
            }
            // The geometry is built before the list is cleared, because MakeGeometry reads the
            // list.
            IGeometry geom = MakeGeometry(m_lstDot);
            m_lstDot.Clear();
            SFeatureCls sfcls = m_layer == null ? null : m_layer.GetData() as SFeatureCls;
            List<long> lstOid = new List<long>();
            if (sfcls != null)
            {
                // Only positive IDs are reported. The list stays empty when the layer has no
                // SFeatureCls or the append fails, and the event is raised anyway.
                long lOid = sfcls.Append(geom, null, null);
                if (lOid > 0)
                {
                    lstOid.Add(lOid);
                }
            }
            if (MapControl != null)
            {
                MapControl.Refresh();
            }
            if (InputFinishedEvent != null)
            {
                InputFinishedEvent(m_layer, lstOid);
            }
        }

        public void Dispose()
        {
            m_lstDot.Clear();
            // Drops every subscriber, so a disposed tool notifies no one.
            InputFinishedEvent = null;
        }
    }

    /// <summary>
    /// 输入点(crtType为MapGIS的造点方式，每次点击生成一个点)
    /// </summary>
    public class InputPntEx : InputToolEx
    {
        public InputPntEx(MapControl control, MapLayer layer, Transformation trans, Enum crtType = null)
            : base(control, layer, trans)
        {
        }

        protected override int MinDots
        {
            get { return 1; }
        }

        protected override IGeometry MakeGeometry(List<Dot> lstDot)
        {
            GeoPoints pnts = new GeoPoints();
            foreach (Dot dot in lstDot)
            {
                pnts.Append(dot);
            }
            return pnts;
        }
    }

    /// <summary>
    /// 输入线(lSnap小于0时不捕捉)
    /// </summary>
    public class InputLineEx : InputToolEx
    {
        public InputLineEx(MapControl control, MapLayer layer, Transformation trans, LinType linType, long lSnap)
            : base(control, layer, trans)
        {
            LinType = linType;
        }

        public LinType LinType { get; private set; }

        protected override int MinDots
        {
            get { return 2; }
        }

        protected override IGeometry MakeGeometry(List<Dot> lstDot)
        {
            GeoVarLine line = new GeoVarLine();
            foreach (Dot dot in lstDot)
            {
                line.Append(dot);
            }
            return line;
        }
    }

    /// <summary>
    /// 输入区：点连成闭合的外环
    /// </summary>
    public class InputRegEx : InputToolEx
    {
        public InputRegEx(MapControl control, MapLayer layer, Transformation trans, LinType linType)
            : base(control, layer, trans)
        {
        }

        protected override int MinDots
        {
            get { return 3; }
        }

        protected override IGeometry MakeGeometry(List<Dot> lstDot)
        {
            GeoVarLine ring = new GeoVarLine();
            foreach (Dot dot in lstDot)
            {
                ring.Append(dot);
            }
            // A clone of the first dot is appended to close the ring, so three clicks give a
            // four-vertex ring.
            ring.Append(lstDot[0].Clone());
            GeoPolygon reg = new GeoPolygon();
            reg.Append(ring);
            return reg;
        }
    }
}
