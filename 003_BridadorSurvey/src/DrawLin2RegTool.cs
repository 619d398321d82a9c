/*
 * Keeps one shared instance that links a double-line drawing tool, a width form and the map
 * application. A width typed in the form is stored in the static m_dWidth and passed to the tool,
 * and the tool's own width changes are written back into the form. When input finishes, regions
 * are built on the active region layer from the tool's two captured node sets at the current
 * width.
 */
using MapGIS.GeoObjects;
using MapGIS.MapEditor;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 线划分成面工具
    /// </summary>
    public class DrawLin2RegTool
    {
        /// <summary>
        /// 窗口
        /// </summary>
        public FormSetLinWidth formSetLinWidth;
        /// <summary>
        /// 全局唯一实例
        /// </summary>
        private static DrawLin2RegTool m_DrawLin2RegTool;

        /// <summary>
        /// 获得全局的实例。
        /// </summary>
        /// <returns></returns>
        public static DrawLin2RegTool GetSingleInstance()
        {
            // The instance is created lazily on first use and then reused.
            if (m_DrawLin2RegTool == null)
            {
                m_DrawLin2RegTool = new DrawLin2RegTool();
            }
            // Every call resets formCloseType to 1, whatever an earlier caller set.
            m_DrawLin2RegTool.formCloseType = 1;
            return m_DrawLin2RegTool;
        }

        /// <summary>
        /// 窗口关闭的方式,默认为单例
        /// </summary>
        private int formCloseType = 1;

        /// <summary>
        /// 双线转条件是否使用插件
        /// </summary>
        public bool bIA = true;

        /// <summary>
        /// 画线的对象
        /// </summary>
        public InputLin2 m_tool;

        /// <summary>
        /// 地图对象
        /// </summary>
        public IApplication m_app;

        /// <summary>
        /// 双线宽度
        /// </summary>
        public static double m_dWidth = 5;
  
        /// <summary>
        /// 设置双线宽度
        /// </summary>
        /// <param name="dWidth">宽度</param>
        void m_tool_doubleLinWidthChange(double dWidth)
        {
            // This assumes formSetLinWidth has been assigned; the handler writes the tool's width
            // into the form's editor.
            this.formSetLinWidth.textEditWidth.EditValue = dWidth;
        }

        private void textEditWidth_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (e.NewValue == null)
                return;
            double dWidth;
            // Null and non-numeric input is ignored. A parsed value, including zero or a negative
            // number, becomes the new static width and is passed straight to the tool.
            if (double.TryParse(e.NewValue.ToString(), out dWidth))
            {
                m_dWidth = dWidth;
                m_tool.SetDBLineParams(m_dWidth,false);
            }
        }

        /// <summary>
        /// 输入完成事件
        /// </summary>
        private void Tool_InputFinished(object sender, InputFinishedEventArgs e)
        {
            //获得当前地图上选中的区域图层
            MapLayer regionLayer = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.GeomRegion);
            // Without an active region layer the input is dropped without any message.
            if (regionLayer == null)
            {
                return;
            }
            //双线面加宽
            DrawRegOper drawRegOper = new DrawRegOper();
            drawRegOper.m_mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            drawRegOper.m_map = BaseGlobalOper.bridadorGetCurMap(null);
            drawRegOper.SetRegLyr(regionLayer);

            // BXzqSplit is taken from the form only when a form exists; otherwise DrawRegOper
            // keeps its own setting.
            if( formSetLinWidth != null)
            {
                drawRegOper.BXzqSplit = formSetLinWidth.BXzqSplit;
            }
            // bIA chooses between AppendRegByDoubleLinIA and AppendRegByDoubleLin. Both receive
            // skNode1, skNode2 and the shared m_dWidth.
            if (bIA)
            {
                drawRegOper.AppendRegByDoubleLinIA(m_tool.skNode1, m_tool.skNode2, m_dWidth);
            }
            else
            {
                drawRegOper.AppendRegByDoubleLin(m_tool.skNode1, m_tool.skNode2, m_dWidth);
            }
        }
    }
}
