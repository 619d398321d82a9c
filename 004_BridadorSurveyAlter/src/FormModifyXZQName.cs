/*
 * Records a region name change. The user picks an original township or village region, its code is
 * copied as the destination code, and the destination name is chosen or typed. On confirmation,
 * the original and destination code/name pairs are left in the public stuOriCode2Name and
 * stuDesCode2Name fields for the caller. The constructor reads the change type before the controls
 * exist, and that type decides through isChangeCode whether the destination comes from the region
 * selector or is typed in. Init then applies that mode to the controls.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridador.DcMainUI;
using Bridador.BaseOneMap;

namespace Bridador.SurveyAlter
{
    public partial class FormModifyXZQName : XtraForm
    {
        /// <summary>
        /// Leading and trailing code lengths for the change type, taken from elements 0 and 1 of
        /// AlterCommonOper.GetHGNewOldCodeLen in GetHGType.
        /// </summary>
        private int m_nPerLen = 0;

        private int m_nPostLen = 0;

        public sutCodeName stuOriCode2Name;

        public sutCodeName stuDesCode2Name;

        /// <summary>
        /// True for the group, village and town code change types. It must be set before Init runs,
        /// because Init and the mouse handler both read it.
        /// </summary>
        private bool isChangeCode = false;

        public FormModifyXZQName(string strHgType)
        {
            if (strHgType != null)
            {
                // GetHGType runs before InitializeComponent, so it can set fields but must not
                // touch any control.
                bool flag = !this.GetHGType(strHgType);
                if (flag)
                {
                    base.DialogResult = DialogResult.Cancel;
                    return;
                }
            }
            this.InitializeComponent();
            this.Init();
        }

        private void Init()
        {
            this.stuDesCode2Name = default(sutCodeName);
            // Equal minimum and maximum sizes lock the dialog at its designed size.
            base.MaximumSize = (base.MinimumSize = base.Size);
            bool flag = this.isChangeCode;
            // In code change mode the region editor button is hidden and the destination name
            // becomes typeable instead of coming from the selector.
            if (flag)
            {
                this.btnEditRegion.Visible = false;
                this.textEditDesName.Properties.ReadOnly = false;
            }
        }

        private void textEditName_MouseDown(object sender, MouseEventArgs e)
        {
            bool flag = this.isChangeCode;
            if (!flag)
            {
                // The selector result replaces the destination code and name. When several regions
                // come back, the loop leaves the last one's values. An empty list clears only the
                // code and keeps the old name.
                List<BaseRegionObject> list = PublicInvokerHG.SelectRegion(null, 4, false, null, false, "");
                bool flag2 = list == null;
                if (!flag2)
                {
                    this.textEditNewOid.Text = "";
                    foreach (BaseRegionObject current in list)
                    {
                        this.textEditNewOid.Text = current.RegionCode;
                        this.textEditDesName.Text = current.RegionName;
                    }
                }
            }
        }

        private bool GetHGType(string hgType)
        {
            int[] hGNewOldCodeLen = AlterCommonOper.GetHGNewOldCodeLen(hgType);
            this.m_nPerLen = hGNewOldCodeLen[0];
            this.m_nPostLen = hGNewOldCodeLen[1];
            // Only these three change types switch the dialog to code change mode. Any other type,
            // or a null type that skips this method, leaves isChangeCode false.
            bool flag = hgType == "GroupCodeChange" || hgType == "VillageCodeChange" || hgType == "TownCodeChange";
            if (flag)
            {
                this.isChangeCode = true;
            }
            return true;
        }
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            bool flag = this.DataProgress();
            if (flag)
            {
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
            else
            {
                DialogResult dialogResult = MessageBox.Show("数据不符合要求，是否取消变更？", "提示", MessageBoxButtons.YesNo);
                if (dialogResult == DialogResult.Yes)
                {
                    base.DialogResult = DialogResult.Cancel;
                    base.Close();
                }
            }
        }
        private bool DataProgress()
        {
            this.stuOriCode2Name.strCode = this.textEditOldOid.Text.Trim();
            this.stuOriCode2Name.strName = this.textEditSrcName.Text.Trim();
            this.stuDesCode2Name.strCode = this.textEditNewOid.Text.Trim();
            // Destination codes shorter than 19 characters are right-padded with '0'. For example,
            // the 9-character "420101001" gains ten zeros to reach 19. Longer codes, and the
            // original code, are stored only trimmed.
            bool flag = this.stuDesCode2Name.strCode.Length < 19;
            if (flag)
            {
                this.stuDesCode2Name.strCode = this.stuDesCode2Name.strCode.PadRight(19, '0');
            }
            this.stuDesCode2Name.strName = this.textEditDesName.Text.Trim();
            return true;
        }
        private void btnEditRegion_Click(object sender, System.EventArgs e)
        {
            DcPublicUIInvoker.EditRegionTree();
        }

        /// <summary>
        /// Both ButtonEdits on the original side share this handler, so clicking either one
        /// reselects the whole original region.
        /// </summary>
        private void textEditOldOid_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            List<string> list = null;
            // In the village/town alter mode the selector is limited to the configured code list.
            // Otherwise list stays null and no limit is passed.
            bool flag = AlterModeCfg.GetAlterMode() == EnumAlterMode.VillTown;
            if (flag)
            {
                list = AlterModeCfg.GetAlterCodelst();
            }
            List<BaseRegionObject> list2 = PublicInvokerHG.SelectRegion(null, 4, false, list, false, "");
            bool flag2 = list2 == null || list2.Count == 0;
            if (!flag2)
            {
                BaseRegionObject baseRegionObject = list2[0];
                // Only the first selected region is used, and only a 9- or 12-character code is
                // accepted. Any other length, or a null code, shows a warning and leaves the
                // fields unchanged.
                bool flag3 = baseRegionObject.RegionCode == null || (baseRegionObject.RegionCode.Length != 9 && baseRegionObject.RegionCode.Length != 12);
                if (flag3)
                {
                    XtraMessageBox.Show("行政区名称变更只能用于乡镇和村!");
                }
                else
                {
                    this.textEditOldOid.Text = baseRegionObject.RegionCode;
                    this.textEditSrcName.Text = baseRegionObject.RegionName;
                    // The destination code starts equal to the original one, so a pure name change
                    // carries the same code into DataProgress.
                    this.textEditNewOid.Text = baseRegionObject.RegionCode;
                }
            }
        }
    }
}
