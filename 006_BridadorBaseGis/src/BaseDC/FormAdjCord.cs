/*
 * Modal dialog for editing an old point and a new point as four numbers. The constructor fills
 * four text boxes from the given points. The OK handler writes the parsed values into the shared
 * static fields only when all four parse. Callers read those fields after ShowDialog returns OK.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 调整一对坐标(原点、新点)：确定后结果在静态字段中
    /// </summary>
    public class FormAdjCord : XtraForm
    {
        /// <summary>
        /// These fields are static, so the values are shared by every instance and kept between
        /// dialogs; a cancelled dialog leaves the last accepted values in place.
        /// </summary>
        public static double m_dotOldX;
        public static double m_dotOldY;
        public static double m_dotNewX;
        public static double m_dotNewY;

        private TextBox[] m_arrTxt = new TextBox[4];

        public FormAdjCord(Dot dotOld, Dot dotNew)
        {
            Text = "调整坐标";
            Size = new Size(320, 220);
            StartPosition = FormStartPosition.CenterParent;
            string[] arrLabel = { "原点X", "原点Y", "新点X", "新点Y" };
            // A null point is shown as 0, 0.
            double[] arrVal = { dotOld == null ? 0 : dotOld.X, dotOld == null ? 0 : dotOld.Y, dotNew == null ? 0 : dotNew.X, dotNew == null ? 0 : dotNew.Y };
            TableLayoutPanel pnl = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
            for (int i = 0; i < 4; i++)
            {
                // Invariant formatting matches the invariant parse on OK, so a value round-trips
                // whatever the regional decimal separator is.
                m_arrTxt[i] = new TextBox() { Text = arrVal[i].ToString(CultureInfo.InvariantCulture), Dock = DockStyle.Fill };
                pnl.Controls.Add(new Label() { Text = arrLabel[i] }, 0, i);
                pnl.Controls.Add(m_arrTxt[i], 1, i);
            }
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) =>
            {
                double[] arr = new double[4];
                for (int i = 0; i < 4; i++)
                {
                    if (!double.TryParse(m_arrTxt[i].Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out arr[i]))
                    {
                        XtraMessageBox.Show(arrLabel[i] + "不是数值");
                        // Returning without setting DialogResult keeps the dialog open and leaves
                        // the static fields unchanged.
                        return;
                    }
                }
                m_dotOldX = arr[0];
                m_dotOldY = arr[1];
                m_dotNewX = arr[2];
                m_dotNewY = arr[3];
                DialogResult = DialogResult.OK;
            };
            Button btnCancel = new Button() { Text = "取消", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(pnl);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            // CancelButton lets Esc close the dialog with a Cancel result.
            CancelButton = btnCancel;
        }
    }
}
