// Stand-in for MapGIS: the editor plug-in's tool tips, legend board and tool results.
using System;
using System.Windows.Forms;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.MapEditor.Plugin
{
    public enum GisToolResult
    {
        Sucess = 1,
        Drop = 0,
    }

    /// <summary>工具提示：按步骤号显示提示，Process进到下一步</summary>
    public class TipMessage
    {
        public TipMessage(int iType, MapControl control)
        {
            Type = iType;
            MapControl = control;
        }

        public int Type { get; private set; }
        public MapControl MapControl { get; private set; }
        public int Step { get; private set; }

        public void Process()
        {
            Step++;
        }

        /// <summary>左键进一步，右键回到开始</summary>
        /// <summary>bNext为true时进一步，否则回到开始</summary>
        public void Process(bool bNext)
        {
            Step = bNext ? Step + 1 : 0;
        }

        public void Process(MouseButtons button)
        {
            Step = button == MouseButtons.Right ? 0 : Step + 1;
        }
    }

    public class RegTipMessage : TipMessage
    {
        public RegTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    public class LineTipMessage : TipMessage
    {
        public LineTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    public class LineOperTipMessage : TipMessage
    {
        public LineOperTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    public class RegOperTipMessage : TipMessage
    {
        public RegOperTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    public class PntOperTipMessage : TipMessage
    {
        public PntOperTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    public class ComOperTipMessage : TipMessage
    {
        public ComOperTipMessage(int iType, MapControl control) : base(iType, control) { }
    }

    /// <summary>图例板选中项改变事件参数</summary>
    public class SelectedLegendChangedEventArgs : EventArgs
    {
        public SelectedLegendChangedEventArgs(object legendItem)
        {
            LegendItem = legendItem;
        }

        public object LegendItem { get; private set; }
    }

    public delegate void SelectedLegendChangedHandler(object sender, SelectedLegendChangedEventArgs e);

    /// <summary>图例板</summary>
    public static class LegendBoardUC
    {
        public static event SelectedLegendChangedHandler SelectedLegendChanged;

        public static object SelectedLegend { get; private set; }

        public static void SelectLegend(object legendItem)
        {
            SelectedLegend = legendItem;
            if (SelectedLegendChanged != null)
            {
                SelectedLegendChanged(null, new SelectedLegendChangedEventArgs(legendItem));
            }
        }
    }

    /// <summary>移动图元对话框：输入偏移</summary>
    public class FrmMoveItem : MapGIS.MapEditor.InputValueForm
    {
        public FrmMoveItem(string strZbdw, Dot dotFrom, Dot dotTo)
        {
            StrZbdw = strZbdw;
            OffsetX = dotTo.X - dotFrom.X;
            OffsetY = dotTo.Y - dotFrom.Y;
        }

        [System.ComponentModel.Category("输入")] public string StrZbdw { get; set; }
        [System.ComponentModel.Category("输入")] public double OffsetX { get; set; }
        [System.ComponentModel.Category("输入")] public double OffsetY { get; set; }
    }
}
