/*
 * Shows a history-restore dialog. Index 0 of the list is the "年初状态" entry, and index i above 0
 * maps to m_lstActID[i-1] in ascending order. Selecting an entry previews the map at that action
 * through GApp.g_alterManageObj. The "选择还原" button passes an id to GApp.g_ctrlAlter.DeleteAct and
 * closes on a positive result, and closing the form calls GoCur.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using MapGIS.GeoDataBase;


namespace Bridador.SurveyAlter
{
    public partial class FormRecordAlterHis : DevExpress.XtraEditors.XtraForm
    {
        private List<long> m_lstActID = null;
        public FormRecordAlterHis(List<long> lstActID)
        {
            // List.Sort reorders the caller's list in place, ascending, so index 0 holds the
            // smallest id.
            m_lstActID = lstActID;
            m_lstActID.Sort();
            InitializeComponent();
        }

        /// <summary>
        /// Returns the smallest action id, or -1 when the list is empty.
        /// </summary>
        public long CurActId()
        {
            if (m_lstActID == null || m_lstActID.Count == 0)
            {
                return -1;
            }
            return m_lstActID[0];
        }

        private void FormRecordAlterHis_Load(object sender, EventArgs e)
        {
            InitActList();
        }

        /// <summary>
        /// 初始化活动列表
        /// </summary>
        private void InitActList()
        {
            listBoxAct.Items.Add("年初状态");
            foreach(long l in m_lstActID)
            {
                listBoxAct.Items.Add(l);
            }
            // Selecting the last entry, the newest action, raises SelectedIndexChanged; with no
            // ids only the start entry exists and nothing is selected.
            if (listBoxAct.ItemCount > 1)
            {
                listBoxAct.SelectedIndex = listBoxAct.ItemCount - 1;
            }

        }

        private void listBoxAct_SelectedIndexChanged(object sender, EventArgs e)
        {
            long actIndex = -1;
            // With ids [5, 8, 9], index 2 gives 8, and index 0, the start entry, gives 0.
            if (listBoxAct.SelectedIndex > 0)
            {
                actIndex = m_lstActID[listBoxAct.SelectedIndex-1];
            }
            else
            {
                actIndex = 0;
            }

            // The newest action has nothing after it to restore, so the button is disabled there.
            if (listBoxAct.SelectedIndex == m_lstActID.Count)
            {
                simpleButton2.Enabled = false;
            }
            else
            {
                simpleButton2.Enabled = true;
            }
            
            // bJump is false only while the view and jump calls run, and is set back to true
            // afterwards.
            GApp.g_alterManageObj.bJump = false;
            GApp.g_alterManageObj.ViewActCur((int)actIndex);
            if (listBoxAct.SelectedIndex > 0)
            {
                GApp.g_alterManageObj.JumpToActAndFlash((int)actIndex, true, false);
            }
            else
            {
                // The start entry jumps to the first, smallest action id.
                GApp.g_alterManageObj.JumpToActAndFlash(m_lstActID[0], true, false);
            }
            
            GApp.g_alterManageObj.bJump = true;
            
            
        }

        private void FormRecordAlterHis_FormClosed(object sender, FormClosedEventArgs e)
        {
            GApp.g_alterManageObj.GoCur();
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            if (listBoxAct.SelectedIndex < 0 || listBoxAct.SelectedIndex > m_lstActID.Count - 1)
            {
                return;
            }
            
            // The id used is m_lstActID[SelectedIndex], the action after the selected one. With
            // ids [5, 8, 9], selecting action 5 (index 1) passes 8, and selecting the start entry
            // passes 5.
            if (GApp.g_ctrlAlter.DeleteAct(m_lstActID[listBoxAct.SelectedIndex]) > 0)
            {
                this.Close();
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
