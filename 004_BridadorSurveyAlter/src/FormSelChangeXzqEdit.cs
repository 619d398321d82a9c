/*
 * Dialog for reassigning administrative regions: the user picks one or more source regions and one
 * destination region. The required code lengths of both come from the reassignment type via
 * AlterCommonOper.GetHGNewOldCodeLen. Source regions can only be chosen through the region picker,
 * and picks whose code length is wrong are dropped with a message. The destination code can be
 * typed or picked; a pick fills in the name as well. OK validates in a fixed order and, on
 * success, publishes listStuOriCode2Name and stuDesCode2Name and closes with OK. The public
 * results stay unset when the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Bridador.BaseOneMap;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 行政区划归：选择划出的行政区(可多个)与划入的行政区。代码长度按划归类型检查
    /// </summary>
    public class FormSelChangeXzqEdit : XtraForm
    {
        /// <summary>
        /// 划出的行政区(代码、名称)
        /// </summary>
        public List<sutCodeName> listStuOriCode2Name = null;

        /// <summary>
        /// 划入的行政区(代码、名称)
        /// </summary>
        public sutCodeName stuDesCode2Name;

        /// <summary>
        /// Required source code length; zero or less turns the length filter off.
        /// </summary>
        private int m_nOriLen = 0;
        /// <summary>
        /// Required destination code length; zero or less skips the length check on OK.
        /// </summary>
        private int m_nDesLen = 0;
        private List<string> m_lstCodeCan = null;
        /// <summary>
        /// Starts empty rather than null, so OK reports a missing selection instead of failing.
        /// </summary>
        private List<sutCodeName> m_lstOriSel = new List<sutCodeName>();

        private ButtonEdit buttonEditOri;
        private ButtonEdit buttonEditDesCode;
        private TextEdit textEditDesName;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strHgType">划归类型(HGOperType)</param>
        /// <param name="lstCodeCan">可选的行政区代码，null 为不限</param>
        public FormSelChangeXzqEdit(string strHgType, List<string> lstCodeCan)
        {
            // Element 0 is the source length and element 1 the destination length.
            int[] arrLen = AlterCommonOper.GetHGNewOldCodeLen(strHgType);
            m_nOriLen = arrLen[0];
            m_nDesLen = arrLen[1];
            m_lstCodeCan = lstCodeCan;
            InitializeComponent();
        }

        private void buttonEditOri_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // A null result means the picker returned nothing and the current selection is kept.
            List<BaseRegionObject> lstReg = PublicInvokerHG.SelectRegion(null, 4, true, m_lstCodeCan, false, "");
            if (lstReg == null)
                return;
            // Each pick replaces the whole selection. Regions without a code are dropped, and so
            // are codes of the wrong length: with m_nOriLen 6, picks of lengths 6, 6 and 9 keep
            // the first two.
            m_lstOriSel = lstReg.Where(x => x.RegionCode != null && (m_nOriLen <= 0 || x.RegionCode.Length == m_nOriLen))
                .Select(x => new sutCodeName { strCode = x.RegionCode, strName = x.RegionName }).ToList();
            // Any shortfall means something was filtered out. The message quotes m_nOriLen even
            // when the drop was for a null code.
            if (m_lstOriSel.Count < lstReg.Count)
            {
                XtraMessageBox.Show(string.Format("只能选择代码为{0}位的行政区,其余已略去", m_nOriLen));
            }
            // Shows the selection as name(code), joined with "、".
            buttonEditOri.Text = string.Join("、", m_lstOriSel.Select(x => x.strName + "(" + x.strCode + ")"));
        }

        private void buttonEditDesCode_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The typed code is passed as the last argument; only the first returned region is
            // used.
            List<BaseRegionObject> lstReg = PublicInvokerHG.SelectRegion(null, 4, false, null, false, buttonEditDesCode.Text.Trim());
            if (lstReg == null || lstReg.Count == 0)
                return;
            buttonEditDesCode.Text = lstReg[0].RegionCode;
            textEditDesName.Text = lstReg[0].RegionName;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string strDesCode = buttonEditDesCode.Text.Trim();
            string strDesName = textEditDesName.Text.Trim();
            string strErr = null;
            // Checks run in order and only the first failure is shown: no source region, then
            // empty destination code or name, then destination code length, then destination equal
            // to one of the sources.
            if (m_lstOriSel.Count == 0)
            {
                strErr = "请选择划出的行政区";
            }
            else if (strDesCode == "" || strDesName == "")
            {
                strErr = "请选择或输入划入行政区的代码和名称";
            }
            else if (m_nDesLen > 0 && strDesCode.Length != m_nDesLen)
            {
                strErr = string.Format("划入行政区的代码应为{0}位", m_nDesLen);
            }
            else if (m_lstOriSel.Any(x => x.strCode == strDesCode))
            {
                strErr = "划入的行政区不能是划出的行政区";
            }
            if (strErr != null)
            {
                XtraMessageBox.Show(strErr);
                return;
            }
            // Published as a new list, separate from the internal selection.
            listStuOriCode2Name = new List<sutCodeName>(m_lstOriSel);
            stuDesCode2Name = new sutCodeName { strCode = strDesCode, strName = strDesName };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The source box is read-only, so sources only come through its picker. The destination
        /// code box is editable, so a code can be typed. CancelButton lets Esc close the dialog
        /// with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            LabelControl labelOri = new LabelControl() { Text = "划出行政区:", Location = new Point(12, 18) };
            LabelControl labelDesCode = new LabelControl() { Text = "划入行政区代码:", Location = new Point(12, 52) };
            LabelControl labelDesName = new LabelControl() { Text = "划入行政区名称:", Location = new Point(12, 86) };
            buttonEditOri = new ButtonEdit() { Location = new Point(110, 15), Size = new Size(300, 21) };
            buttonEditOri.Properties.ReadOnly = true;
            buttonEditOri.Properties.Buttons.Add(new EditorButton());
            buttonEditOri.ButtonClick += buttonEditOri_ButtonClick;
            buttonEditDesCode = new ButtonEdit() { Location = new Point(110, 49), Size = new Size(300, 21) };
            buttonEditDesCode.Properties.Buttons.Add(new EditorButton());
            buttonEditDesCode.ButtonClick += buttonEditDesCode_ButtonClick;
            textEditDesName = new TextEdit() { Location = new Point(110, 83), Size = new Size(300, 21) };
            SimpleButton buttonOK = new SimpleButton() { Text = "确定", Location = new Point(230, 120), Size = new Size(80, 25) };
            buttonOK.Click += buttonOK_Click;
            SimpleButton buttonCancel = new SimpleButton() { Text = "取消", Location = new Point(330, 120), Size = new Size(80, 25), DialogResult = DialogResult.Cancel };

            this.Controls.AddRange(new Control[] { labelOri, labelDesCode, labelDesName, buttonEditOri, buttonEditDesCode, textEditDesName, buttonOK, buttonCancel });
            this.CancelButton = buttonCancel;
            this.ClientSize = new Size(425, 160);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "行政区划归";
        }
    }
}
