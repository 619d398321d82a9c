/*
 * Installs one of three interactive MapGIS editing tools on a map control. Each method returns
 * without effect when the control is null. Otherwise it builds the tool bound to that control and
 * passes it to SetBasTool.
 */
using MapGIS.GISControl;

namespace Bridador.Survey
{
    public class EditRegArcOper
    {
        /// <summary>
        /// 优化弧段
        /// </summary>
        /// <param name="mapControl"></param>
        public void ExcuteEditRegArc(MapControl mapControl)
        {
            if (null == mapControl) return;
            AdjustArcByDrawLineEx adjustEditor = new AdjustArcByDrawLineEx(mapControl, null);
            mapControl.SetBasTool(adjustEditor);
        }
        /// <summary>
        /// 手动加线成面
        /// </summary>
        /// <param name="mapControl"></param>
        public void ExcuteAddInReg(MapControl mapControl)
        {
            if (null == mapControl) return;
            // Only this tool also gets a line type, the arc type; the other two take just the
            // control and a null.
            InputRegByLine inputRegOper = new InputRegByLine(mapControl, null, MapGIS.MapEditor.LinType.lngArcT);
            mapControl.SetBasTool(inputRegOper);
        }
        /// <summary>
        /// 手工建立地块
        /// </summary>
        /// <param name="mapControl"></param>
        public void CreateGap2Poly(MapControl mapControl)
        {
            if (null == mapControl) return;
            InputRegByGap inputRegOper = new InputRegByGap(mapControl, null);
            mapControl.SetBasTool(inputRegOper);
        }
    }
}
