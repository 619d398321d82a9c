/*
 * Collects a centre point and separate horizontal and vertical zoom factors in a fixed dialog
 * closed by OK or Cancel. The constructors fill the mode list and centre fields through InitUI,
 * then UpdateUI loads default zoom values for the selected mode. Mode 0 edits the factors as
 * percentages; mode 1 is offered only when an envelope rectangle is passed, and edits a target
 * width and height instead. While the proportion box is checked, the edit handlers keep X and Y in
 * step, using ratio in mode 1. Callers read CenterDot, ZoomX and ZoomY afterwards, which turn the
 * edited values back into plain factors.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Geometry;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;

namespace Bridador.Survey
{
    /// <summary>
    /// 改造系统相关参数窗口
    /// </summary>
    public partial class ChangeLineParamForm : DevExpress.XtraEditors.XtraForm
    {
        #region 构造函数
        [Obsolete("请使用 ChangeLineParamForm(Dot dot, Rect rect)")]
        public ChangeLineParamForm(Dot dot)
        {
            InitializeComponent();
            InitUI(dot, null);
            //更新窗口
            UpdateUI();
        }

        /// <summary>
        /// InitUI must run before UpdateUI, because UpdateUI reads the selected mode and
        /// envelopeRect, which InitUI sets.
        /// </summary>
        public ChangeLineParamForm(Dot dot, Rect rect)
        {
            InitializeComponent();
            InitUI(dot, rect);
            //更新窗口
            UpdateUI();
        }


        #endregion

        /// <summary>
        /// Stays null when the form is built with the single-argument constructor. Then only the
        /// percentage mode is added, so the width-based branches below cannot be selected.
        /// </summary>
        private Rect envelopeRect = null;

        [Obsolete("请使用 CenterDot")]
        public Dot dtCenter 
        {
            get
            {
                return new Dot(Convert.ToDouble(textEdit_CenterX.EditValue), Convert.ToDouble(textEdit_CenterY.EditValue));
            }
        }

        public Dot CenterDot
        {
            get
            {
                return new Dot(Convert.ToDouble(textEdit_CenterX.EditValue), Convert.ToDouble(textEdit_CenterY.EditValue));
            }
        }

        /// <summary>
        /// Same as ZoomX but multiplied by 100, so a factor of 1.5 reads as 150.
        /// </summary>
        [Obsolete("请使用 ZoomX")]
        public double ZoomScaleX 
        {
            get
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    return Convert.ToDouble(textEdit_ZoomX.EditValue) * 100;
                else
                    return Convert.ToDouble(textEdit_ZoomX.EditValue) / (envelopeRect.XMax - envelopeRect.XMin) * 100;
            }
        }

        [Obsolete("请使用 ZoomY")]
        public double ZoomScaleY
        {
            get
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    return Convert.ToDouble(textEdit_ZoomY.EditValue) * 100;
                else
                    return Convert.ToDouble(textEdit_ZoomY.EditValue) / (envelopeRect.YMax - envelopeRect.YMin) * 100;
            }
        }

        /// <summary>
        /// In mode 1 the entered width is divided by the envelope width. For example, a rectangle
        /// 200 wide with 400 entered gives a factor of 2.
        /// </summary>
        public double ZoomX
        {
            get
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    return Convert.ToDouble(textEdit_ZoomX.EditValue);
                else
                    return Convert.ToDouble(textEdit_ZoomX.EditValue) / (envelopeRect.XMax - envelopeRect.XMin);
            }
        }

        public double ZoomY
        {
            get
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    return Convert.ToDouble(textEdit_ZoomY.EditValue);
                else
                    return Convert.ToDouble(textEdit_ZoomY.EditValue) / (envelopeRect.YMax - envelopeRect.YMin);
            }
        }

        /// <summary>
        /// Envelope height divided by width, and set only when a rectangle is given. A 200 by 100
        /// rectangle gives 0.5, so entering a width of 400 sets the height to 200.
        /// </summary>
        double ratio = 0;

        void InitUI(Dot dot, Rect rect)
        {
            envelopeRect = rect;

            comboBoxEdit_ZoomMode.Properties.Items.Add("百分比");
            if (rect != null)
            {
                comboBoxEdit_ZoomMode.Properties.Items.Add("外包络矩形");
                ratio = (envelopeRect.YMax - envelopeRect.YMin) / (envelopeRect.XMax - envelopeRect.XMin);
            }
            // Percentage is the starting mode, whether or not a rectangle was passed.
            comboBoxEdit_ZoomMode.SelectedIndex = 0;

            textEdit_ZoomX.Properties.Mask.MaskType = MaskType.Numeric;
            textEdit_ZoomX.Properties.Mask.UseMaskAsDisplayFormat = true;
            textEdit_ZoomY.Properties.Mask.MaskType = MaskType.Numeric;
            textEdit_ZoomY.Properties.Mask.UseMaskAsDisplayFormat = true;

            checkEdit_ConstrainProportion.Checked = true;
            labelControl_ConstrainProportion.Visible = true;

            textEdit_CenterX.EditValue = dot.X;
            textEdit_CenterY.EditValue = dot.Y;
        }

        void UpdateUI()
        {
            if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
            {
                // The percent sign displays the stored factor multiplied by 100, so the value 1
                // appears as 100%.
                textEdit_ZoomX.Properties.Mask.EditMask = "####.0000%";
                textEdit_ZoomX.EditValue = 1d;
                textEdit_ZoomY.Properties.Mask.EditMask = "####.0000%";
                textEdit_ZoomY.EditValue = 1d;
            }
            else if (comboBoxEdit_ZoomMode.SelectedIndex == 1)
            {
                // Mode 1 clears the percent mask and starts from the envelope's own size, which
                // means a factor of 1. Switching mode in the combo box resets both fields, so
                // earlier entries are lost.
                textEdit_ZoomX.Properties.Mask.EditMask = "";
                textEdit_ZoomX.EditValue = envelopeRect.XMax - envelopeRect.XMin;
                textEdit_ZoomY.Properties.Mask.EditMask = "";
                textEdit_ZoomY.EditValue = envelopeRect.YMax - envelopeRect.YMin;
            }
        }

        private void comboBoxEdit_ZoomMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void textEdit_ZoomX_EditValueChanged(object sender, EventArgs e)
        {
            // Editing X overwrites Y only while the proportion box is checked. In mode 0 the same
            // factor is copied; in mode 1 the width is multiplied by ratio.
            if (checkEdit_ConstrainProportion.Checked)
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    textEdit_ZoomY.EditValue = textEdit_ZoomX.EditValue;
                else if (comboBoxEdit_ZoomMode.SelectedIndex == 1)
                    textEdit_ZoomY.EditValue = Convert.ToDouble(textEdit_ZoomX.EditValue) * ratio;
            }
        }

        private void textEdit_ZoomY_EditValueChanged(object sender, EventArgs e)
        {
            // This is the inverse of the X handler: in mode 1 the height is divided by ratio to
            // get the matching width.
            if (checkEdit_ConstrainProportion.Checked)
            {
                if (comboBoxEdit_ZoomMode.SelectedIndex == 0)
                    textEdit_ZoomX.EditValue = textEdit_ZoomY.EditValue;
                else if (comboBoxEdit_ZoomMode.SelectedIndex == 1)
                    textEdit_ZoomX.EditValue = Convert.ToDouble(textEdit_ZoomY.EditValue) / ratio;
            }
        }

        private void checkEdit_ConstrainProportion_CheckedChanged(object sender, EventArgs e)
        {
            labelControl_ConstrainProportion.Visible = checkEdit_ConstrainProportion.Checked;
            // The X handler does not read its arguments, so nulls are passed. Checking the box
            // again makes Y match the current X straight away.
            textEdit_ZoomX_EditValueChanged(null, null);
        }


    }
}
