/*
 * Dialog that lets the user pick an old and a new year from the years found in the survey project
 * data, and hands back the PrjInfo for each year. On load, GetAllYear builds a year-to-PrjInfo
 * map, and its keys fill both combo boxes. OK checks the chosen or typed years against that map.
 * Only when both years are found does it set DialogResult to OK, so the caller can then read
 * iOldYear, iNewYear, prjInfoOld and prjInfoNew.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data.SQLite;
using Bridador.BaseRightManage;
using Bridador.BaseDC;
namespace Bridador.Survey
{
    public partial class FormRegionCompareSelYear : XtraForm
    {
        /// <summary>
        /// Filled on Load; btnOK_Click reads it and needs it to be set before the user can click.
        /// </summary>
        private Dictionary<int,PrjInfo> m_dicYear_prj=null;
        public FormRegionCompareSelYear()
        {
            InitializeComponent();  
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            iOldYear = 0;
            iNewYear = 0;
            // On any failure the message is shown and DialogResult is left unset, so the dialog
            // stays open for another try.
            bool isPass = int.TryParse(this.comboBoxEditOldYear.Text, out iOldYear);
            if (!isPass)
            {
                XtraMessageBox.Show("年度必须为数字");
                return;
            }
            isPass = int.TryParse(this.comboBoxEditNewYear.Text, out iNewYear);
            if (!isPass)
            {
                XtraMessageBox.Show("年度必须为数字");
                return;
            }

            // A failed lookup also sets prjInfoOld to null.
            if(!this.m_dicYear_prj.TryGetValue(this.iOldYear,out prjInfoOld))
            {
                XtraMessageBox.Show(string.Format("根据年度[{0}]获取图件失败!",this.iOldYear));
                return;
            }
            if (!this.m_dicYear_prj.TryGetValue(this.iNewYear, out prjInfoNew))
            {
                XtraMessageBox.Show(string.Format("根据年度[{0}]获取图件失败!", this.iNewYear));
                return;
            }


            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void FormRegionCompareSelYear_Load(object sender, EventArgs e)
        {
            this.m_dicYear_prj = GetAllYear();
            foreach (KeyValuePair<int, PrjInfo> kvp in m_dicYear_prj)
            {
                this.comboBoxEditNewYear.Properties.Items.Add(kvp.Key);
                this.comboBoxEditOldYear.Properties.Items.Add(kvp.Key);
            }
        }
        private Dictionary<int, PrjInfo> GetAllYear()
        {
            string sql1 = "SELECT distinct 行政区划代码,行政区划代码标注,专题,专题标注,年度,比例尺,比例尺标注";
            DataSet ds1 = new DataSet();
            DataTable dtRaw = new DataTable();
            UserData.GetUserData(User.GetCurLoginUser(),"DC.SurveyManager.cmdSurveyPrj_LU",sql1,1,ref dtRaw);
            ds1.Tables.Add(dtRaw);

            DataSet ds2 = new DataSet();
            DataTable dtTemplate = new DataTable();
            UserData.GetUserData(User.GetCurLoginUser(), "DC.SurveyManager.cmdSurveyPrj_LU", "select *", 1, ref dtTemplate);
            ds2.Tables.Add(dtTemplate);

            DataTable dtTableTem = ds2.Tables["1"];//重点工作调查区划下发模板

            Dictionary<int, PrjInfo> dicYear_prj = new Dictionary<int, PrjInfo>();
            #region 填充字典表
            // Rows with a null or non-integer 年度 are skipped; a DBNull cell turns into an empty
            // string, which fails the parse. When a year appears in several rows, only the first
            // row builds a PrjInfo, so two rows with the same year give one entry.
            for (int r = 0; r < dtRaw.Rows.Count; r++)
            {
                object value = dtRaw.Rows[r]["年度"];
                if (value == null)
                {
                    continue;
                }

                int curYear=0;
                if(!int.TryParse(value.ToString(),out curYear))
                {
                    continue;
                }

                if(!dicYear_prj.ContainsKey(curYear))
                {
                    // Each PrjInfo is built from its source row, the value 1 and the template
                    // table looked up by the name "1".
                    PrjInfo prjInfo = new PrjInfo(dtRaw.Rows[r],1, dtTableTem);
                    dicYear_prj.Add(curYear, prjInfo);
                }
                else
                {
                    continue;
                }
            }
            #endregion

            return dicYear_prj;


        }

    }
}
