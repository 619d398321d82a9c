// Stand-in for MapGIS: the map editor's input events, hot keys, cursors and helpers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

namespace MapGIS.MapEditor
{
    public enum LinType
    {
        CommonType = 0,
        enumSmoothLine = 1,
        FreeCurve = 2,
        IALine = 3,
        LinType_BoundaryIntersectArc = 4,
        LinType_BoundaryIntersectInEllipse = 5,
        LinType_BoundaryIntersectOutEllipse = 6,
        LinType_Circle = 7,
        LinType_Ellipse = 8,
        LinType_ExtRect = 9,
        LinType_IntersectionMultiNode = 10,
        LinType_Line = 11,
        LinType_Parallelogram = 12,
        LinType_SmoothLine = 13,
        LinType_TangentLine = 14,
        LinType_Three_Dot_Arc = 15,
        LinType_VerticIntsectRect = 16,
        /// <summary>弧段线（按折线输入，同LinType_Line）</summary>
        lngArcT = LinType_Line,
        LT_FW = 18,
        LtAutoLink2 = 19,
        LtCircle = 20,
        LtDBLine = 21,
        LtEllipse = 22,
        LtInnerArc = 23,
        LtParallelogram = 24,
        LtSmooth = 25,
        LtSquare = 26,
        LtStandard = 27,
        LtThreeDotArc = 28,
        LtThreeDotCircleIn = 29,
        LtThreeDotCircleOut = 30,
        LtVertIntsectRect = 31,
        LtVertLine = 32,
        UnDefine = 33,
    }

    /// <summary>造点方式</summary>
    public enum CrtPntType
    {
        CommonType,
        Single
    }

    /// <summary>缺省图形参数对话框</summary>
    public static class EditDefGraphParam
    {
        public static bool ShowGraphParam(MapControl control, MapGIS.GeoObjects.GeomType type, bool bModal)
        {
            return control != null;
        }
    }

    /// <summary>输入完成事件参数</summary>
    public class InputFinishedEventArgs : EventArgs
    {
        public InputFinishedEventArgs(bool bQuit)
        {
            Quit = bQuit;
        }

        /// <summary>完成后是否退出输入</summary>
        public bool Quit { get; private set; }
    }

    public delegate void InputFinishedEventHandler(object sender, InputFinishedEventArgs e);
    /// <summary>输入结束事件参数：所写入的图层和对象</summary>
    public class InputEndedEventArgs : EventArgs
    {
        public InputEndedEventArgs(MapLayer layer, long lOid)
        {
            Layer = layer;
            Oid = lOid;
        }

        public MapLayer Layer { get; private set; }
        public long Oid { get; private set; }
    }

    public delegate void InputEndedEventHandler(object sender, InputEndedEventArgs e);
    public delegate void InputCanceledEventHandler(object sender, EventArgs e);
    public delegate void DataChangedHandler(object sender, EventArgs e);

    /// <summary>一组快捷键</summary>
    public class HotKeyGroup
    {
        private readonly Dictionary<string, Keys> m_dicKey;

        internal HotKeyGroup(Dictionary<string, Keys> dicKey)
        {
            m_dicKey = dicKey;
        }

        private Keys Get(string strName)
        {
            Keys key;
            return m_dicKey.TryGetValue(strName, out key) ? key : Keys.None;
        }

        public Keys Exit { get { return Get("Exit"); } }
        public Keys Cancel { get { return Get("Cancel"); } }
        public Keys Finish { get { return Get("Finish"); } }
        public Keys FinishAndQuit { get { return Get("FinishAndQuit"); } }
        public Keys Seal { get { return Get("Seal"); } }
        public Keys AccurateInput { get { return Get("AccurateInput"); } }
        public Keys AlterParam { get { return Get("AlterParam"); } }
        public Keys RecedePnt { get { return Get("RecedePnt"); } }
        public Keys StepMoveU { get { return Get("StepMoveU"); } }
        public Keys StepMoveD { get { return Get("StepMoveD"); } }
        public Keys StepMoveL { get { return Get("StepMoveL"); } }
        public Keys StepMoveR { get { return Get("StepMoveR"); } }
    }

    /// <summary>快捷键帮助：按地图控件的快捷键设置判断按键</summary>
    public class HotKeyHelp
    {
        private static readonly Dictionary<string, Keys> s_dicDefault = new Dictionary<string, Keys>
        {
            { "Exit", Keys.Escape }, { "Cancel", Keys.Escape }, { "Finish", Keys.Enter }, { "FinishAndQuit", Keys.Enter | Keys.Shift },
            { "Seal", Keys.C }, { "AccurateInput", Keys.F5 }, { "AlterParam", Keys.F6 }, { "RecedePnt", Keys.Back },
            { "StepMoveU", Keys.Up }, { "StepMoveD", Keys.Down }, { "StepMoveL", Keys.Left }, { "StepMoveR", Keys.Right },
        };

        public HotKeyHelp(HotKeyManage manage)
        {
            Dictionary<string, Keys> dic = new Dictionary<string, Keys>(s_dicDefault);
            if (manage != null)
            {
                foreach (KeyValuePair<Keys, string> kv in manage.Keys)
                {
                    dic[kv.Value] = kv.Key;
                }
            }
            InputEditGroup = new HotKeyGroup(dic);
            MoveEditGroup = InputEditGroup;
            UniversalEditGroup = InputEditGroup;
        }

        public HotKeyGroup InputEditGroup { get; private set; }
        public HotKeyGroup MoveEditGroup { get; private set; }
        public HotKeyGroup UniversalEditGroup { get; private set; }

        public bool IsHotKey(Keys key, KeyEventArgs e)
        {
            return e != null && key != Keys.None && e.KeyData == key;
        }
    }

    /// <summary>编辑用光标</summary>
    public static class MyCursors
    {
        public static Cursor Arrow { get { return Cursors.Arrow; } }
        public static Cursor Brush { get { return Cursors.Hand; } }
        public static Cursor MapMove { get { return Cursors.SizeAll; } }
        public static Cursor MapMove3 { get { return Cursors.SizeAll; } }
        public static Cursor MoveDot { get { return Cursors.Cross; } }
        public static Cursor MoveItem { get { return Cursors.SizeAll; } }
        public static Cursor TopoEdit { get { return Cursors.Cross; } }
    }

    /// <summary>编辑公共方法</summary>
    public static class CommMethods
    {
        /// <summary>点在视图边缘（距边不到边宽的1/20）时返回1，并给出视图中心</summary>
        public static int InputPointOnEdge(int x, int y, int nWidth, int nHeight, ref System.Drawing.Point pt)
        {
            int dx = Math.Max(1, nWidth / 20), dy = Math.Max(1, nHeight / 20);
            pt = new System.Drawing.Point(nWidth / 2, nHeight / 2);
            return x < dx || y < dy || x > nWidth - dx || y > nHeight - dy ? 1 : 0;
        }

        public static int GetSelectCount(SelectSet selSet)
        {
            return selSet == null ? 0 : selSet.GetSelectCount();
        }

        /// <summary>设置地图控件的捕捉开关，返回原状态</summary>
        public static void EnableSnaptor(MapControl control, bool bEnable, out bool bOld)
        {
            MapGIS.GeoMap.EditUtility.SnapDefParam param = null;
            control.GisEnvironment.GetSnapParam(ref param);
            bOld = param.EnableSnaptor;
            param.EnableSnaptor = bEnable;
        }

        /// <summary>闭合线：末点与首点不同则追加首点</summary>
        public static bool CloseLine(SketchNode node)
        {
            Dots dots = node == null ? null : node.GetDots();
            if (dots == null || dots.Count < 3)
            {
                return false;
            }
            if (dots[0].X != dots[dots.Count - 1].X || dots[0].Y != dots[dots.Count - 1].Y)
            {
                node.AppendDot(dots[0]);
            }
            return true;
        }

        /// <summary>删除最后一个点</summary>
        public static void ReSetLastDot(SketchNode node)
        {
            if (node != null && node.GetDots().Count > 0)
            {
                node.DeleteDot(node.GetDots().Count - 1);
            }
        }

        public static EditLayerType GetEditLayerType(SelectDataType type, bool bAll)
        {
            switch (type)
            {
                case SelectDataType.SelPnt:
                    return EditLayerType.EditLayerPnt;
                case SelectDataType.SelLin:
                    return EditLayerType.EditLayerLin;
                case SelectDataType.SelReg:
                    return EditLayerType.EditLayerReg;
                case SelectDataType.SelAnn:
                    return EditLayerType.EditLayerAnn;
                default:
                    return EditLayerType.EditLayerAll;
            }
        }

        /// <summary>选择集中只有一个对象时取出其图层与ID</summary>
        public static bool SingleSelect(SelectSet selSet, MapControl control, bool bTip, out MapLayer layer, out long lOid)
        {
            layer = null;
            lOid = 0;
            if (selSet == null || selSet.GetSelectCount() != 1)
            {
                return false;
            }
            SelectSetItem item = selSet.Get()[0];
            layer = item.Layer;
            lOid = item.IDList[0];
            return true;
        }

        /// <summary>编辑对象属性（此处仅校验对象存在）</summary>
        public static bool EditProperty(MapControl control, MapLayer layer, long[] oids)
        {
            ClsStore cls = layer == null ? null : layer.GetData() as ClsStore;
            return cls != null && oids != null && Array.TrueForAll(oids, x => cls.GetAtt(x) != null);
        }
    }

    /// <summary>移动图元工具</summary>
    public class MoveItemTool : GISBasTool
    {
        public MoveItemTool(MapControl control, SelectDataType type)
            : base(control)
        {
            DataType = type;
        }

        public SelectDataType DataType { get; private set; }
    }
}
