/*
 * Read-only panel that shows three areas in one row, each as a label followed by a text box.
 * Callers set and read the values by EnumAreaType, whose integer value indexes the three boxes in
 * caption order.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 面积展示面板：总面积、陆地面积、海岛面积（一行，如窗口给它的高度）
    /// </summary>
    public class UcClassifyArea : XtraUserControl, IClassifyArea
    {
        private TextEdit[] m_aryTextEdit = new TextEdit[3];

        public UcClassifyArea()
        {
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 6 };
            string[] aryCaption = { "总面积", "陆地面积", "海岛面积" };
            for (int i = 0; i < aryCaption.Length; i++)
            {
                m_aryTextEdit[i] = new TextEdit() { Dock = DockStyle.Fill, ReadOnly = true, EditValue = "0" };
                // The panel has six columns: caption i goes in column 2i and its box in column
                // 2i+1.
                panel.Controls.Add(new Label() { Text = aryCaption[i], AutoSize = true }, 2 * i, 0);
                panel.Controls.Add(m_aryTextEdit[i], 2 * i + 1, 0);
            }
            Controls.Add(panel);
        }

        /// <summary>
        /// 按面积类型显示面积，保留 nDigit 位小数
        /// </summary>
        public void SetTextEditValue(double dArea, EnumAreaType areaType, int nDigit)
        {
            // Rounds half away from zero, then formats with exactly nDigit decimals: 2.5 with
            // nDigit 0 shows "3", and 1.2 with nDigit 2 shows "1.20".
            m_aryTextEdit[(int)areaType].EditValue = Math.Round(dArea, nDigit, MidpointRounding.AwayFromZero).ToString("F" + nDigit);
        }

        /// <summary>
        /// 按面积类型取显示的面积，非数值时为0
        /// </summary>
        public double GetTextEditDoubleValue(EnumAreaType areaType)
        {
            double dArea = 0;
            // TryParse leaves dArea at 0 when the box text is not a number.
            double.TryParse(m_aryTextEdit[(int)areaType].Text, out dArea);
            return dArea;
        }
    }
}
