/*
 * Builds region features on the active region layer from a set of drawn center-line nodes. Each
 * segment becomes a band whose width is taken from the InputLines tool's width list. One shared
 * instance is handed out through GetSingleInstance.
 */
using System;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.MapEditor;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 通过中线绘制区域图层的图元功能
    /// </summary>
    public class Lines2RegsTool
    {
        public FormDrawLinesSet formDrawLinesSet;
        public InputLines m_tool;
        private int formCloseType = 1;
        public IApplication m_app = null;
        /// <summary>
        /// Shared instance created lazily by GetSingleInstance.
        /// </summary>
        private static Lines2RegsTool m_DrawLines2RegTool;



        public static Lines2RegsTool GetSingleInstance()
        {
            if (m_DrawLines2RegTool == null)
            {
                m_DrawLines2RegTool = new Lines2RegsTool();
            }
            // formCloseType is reset to 1 on every request for the instance.
            m_DrawLines2RegTool.formCloseType = 1;
            return m_DrawLines2RegTool;
        }

        //线工具绘制完毕
        void Tool_InputFinished(object sender, InputFinishedEventArgs e)
        {
            // The handler returns without drawing when no region layer is active.
            MapLayer curLayer = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.Region);
            if (curLayer == null)
            {
                return;
            }
            DrawRegTool opertor = new DrawRegTool(BaseGlobalOper.bridadorGetCurMapCtrl(null), BaseGlobalOper.bridadorGetCurMap(null));
            // The region layer has to be set on the operator before any AppendRegBy2Line call.
            opertor.SetCurRegLayer(curLayer);                            //开启编辑
            // Segments along skNodes2 take widths from the upper half of allWidth. With 6 widths,
            // segment i uses allWidth[4+i].
            for (int i = 0; i < m_tool.skNodes2.Count - 1; i++)
            {
                double width = m_tool.allWidth[m_tool.allWidth.Count / 2 + i + 1];
                opertor.AppendRegBy2Line(m_tool.skNodes2[i], m_tool.skNodes2[i + 1], width, true);
            }
            //绘制中间区域
            if (m_tool.isMidLine)
            {
                opertor.AppendRegBy2Line(m_tool.skNodes3[m_tool.skNodes3.Count - 1], m_tool.skNode, m_tool.allWidth[m_tool.allWidth.Count / 2 - 1], true);
                opertor.AppendRegBy2Line(m_tool.skNode, m_tool.skNodes2[0], m_tool.allWidth[m_tool.allWidth.Count / 2], true);
            }
            else
            {
                opertor.AppendRegBy2Line(m_tool.skNodes3[m_tool.skNodes3.Count - 1], m_tool.skNodes2[0], m_tool.allWidth[m_tool.allWidth.Count / 2], true);
            }
            // Segments along skNodes3 take widths from the start of allWidth, so segment i uses
            // allWidth[i].
            for (int i = 0; i < m_tool.skNodes3.Count - 1; i++)
            {
                opertor.AppendRegBy2Line(m_tool.skNodes3[i], m_tool.skNodes3[i + 1], m_tool.allWidth[i], true);
            }
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (mapCtrl != null)
            {
                // The map is refreshed so the new regions become visible.
                mapCtrl.TryRefresh();
            }
        }


        static String lineWidths = "200;200;200";
        static int regCount = 3;

    }
}
