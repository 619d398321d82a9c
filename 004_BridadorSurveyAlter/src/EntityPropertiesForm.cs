/*
 * Dialog that hosts an EntityProUserCtrl for viewing and editing feature attributes. The
 * constructor only stores the layer parameters and builds the bottom button bar. The property
 * control itself is created at Load, so subclasses can still change m_bEditable in their
 * constructors. "统赋" forwards to the control's SetTfInfo. "确定" passes the must-modify flag, calls
 * ModifyAtt, and closes with OK only if saving succeeds. "取消" closes with Cancel through the
 * button's DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 图元属性编辑窗口：承载EntityProUserCtrl，确定时保存属性并返回OK，取消返回Cancel
    /// </summary>
    public class EntityPropertiesForm : XtraForm
    {
        /// <summary>
        /// Layer parameters, passed unchanged to the property control at Load.
        /// </summary>
        private List<LyrParm> m_parmList = null;
        /// <summary>
        /// Passed unchanged to EntityProUserCtrl; defaults to true.
        /// </summary>
        private bool m_bJumptoRcd = true;
        /// <summary>
        /// Optional OID list for the control; null is passed through as is.
        /// </summary>
        private List<long> m_listOid = null;
        /// <summary>
        /// Null until Load runs, which is why both button handlers check it.
        /// </summary>
        private EntityProUserCtrl entityCtrl = null;
        /// <summary>
        /// 属性是否可编辑
        /// </summary>
        protected bool m_bEditable = true;
        /// <summary>
        /// Kept on the form and copied to the control only at save time, so it may be set at any
        /// point before the user presses OK.
        /// </summary>
        private bool m_bModifyPro = false;

        public EntityPropertiesForm(List<LyrParm> parmList, bool bJumptoRcd = true, List<long> listOid = null)
        {
            m_parmList = parmList;
            m_bJumptoRcd = bJumptoRcd;
            m_listOid = listOid;

            this.Text = "属性";
            this.ClientSize = new Size(508, 610);
            this.StartPosition = FormStartPosition.CenterScreen;
            PanelControl panelButtons = new PanelControl();
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 34;
            SimpleButton btnTF = new SimpleButton();
            btnTF.Text = "统赋";
            btnTF.Bounds = new Rectangle(12, 6, 59, 22);
            // The button bar exists before the control is built, so a click before Load would
            // otherwise dereference null.
            btnTF.Click += (s, e) => { if (entityCtrl != null) entityCtrl.SetTfInfo(); };
            SimpleButton btnSave = new SimpleButton();
            btnSave.Text = "确定";
            btnSave.Bounds = new Rectangle(368, 6, 59, 22);
            btnSave.Click += btnSave_Click;
            SimpleButton btnCancel = new SimpleButton();
            btnCancel.Text = "取消";
            btnCancel.Bounds = new Rectangle(433, 6, 59, 22);
            // Setting DialogResult on the button closes a modal dialog with Cancel without any
            // handler.
            btnCancel.DialogResult = DialogResult.Cancel;
            panelButtons.Controls.Add(btnTF);
            panelButtons.Controls.Add(btnSave);
            panelButtons.Controls.Add(btnCancel);
            this.Controls.Add(panelButtons);
            this.Load += EntityPropertiesForm_Load;
        }

        private void EntityPropertiesForm_Load(object sender, EventArgs e)
        {
            // The control is built here rather than in the constructor, so it sees the final
            // m_bEditable value set by a derived constructor.
            this.entityCtrl = new EntityProUserCtrl(m_parmList, m_bJumptoRcd, m_bEditable, m_listOid);
            this.entityCtrl.Dock = DockStyle.Fill;
            this.Controls.Add(this.entityCtrl);
            // With docking, controls are laid out from the back of the z-order. Bringing the Fill
            // control to the front makes it take only the space the bottom panel leaves.
            this.entityCtrl.BringToFront();
            // InitData runs after the control is docked and added.
            this.entityCtrl.InitData();
        }

        /// <summary>
        /// 设为true时，保存前没有修改的属性即视为失败（保存时交给属性控件）
        /// </summary>
        public void SetIsModifyPro(bool bModifyPro)
        {
            m_bModifyPro = bModifyPro;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.entityCtrl == null)
            {
                return;
            }
            // The flag is pushed just before saving, so the latest SetIsModifyPro value always
            // applies.
            this.entityCtrl.SetIsModifyPro(m_bModifyPro);
            // 保存失败时窗口保持打开
            if (!this.entityCtrl.ModifyAtt())
            {
                return;
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
