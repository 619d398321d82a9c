/*
 * Collects the options for turning the line features in sfclsXZDW into land-class polygons and
 * packs them into a CvtXw2TbPara. The caller sets sfclsXZDW and strDefaultSaveURl before showing
 * the form. The Load handler copies the default path into the save box, and the two edit buttons
 * fill the save path and the SQL filter from their own dialogs. Clicking OK checks the path and
 * each numeric box whose option is ticked, then builds para. It sets DialogResult.OK only after
 * every check passes, so the caller should read para and strURL only on that result.
 */
using Bridador.BaseOper;
using System;
using System.Windows.Forms;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using DevExpress.XtraEditors;
using MapGIS.UI.Controls;
using DevExpress.XtraEditors.Controls;


namespace Bridador.Survey
{
    /// <summary>
    /// 线状地物转地类图斑
    /// </summary>
    public partial class FormXzdw2Dltb_Beta : HelpBaseForm
    {
        /// <summary>
        /// Source features for the filter dialog; while null, the filter button does nothing.
        /// </summary>
        public SFeatureCls sfclsXZDW = null;       //线状地物
        /// <summary>
        /// Read only in the Load handler, so it must be assigned before the form is shown; later
        /// changes never reach the save box.
        /// </summary>
        public String strDefaultSaveURl = "";      //默认的保存URL
        /// <summary>
        /// Replaced by a new object on every OK click, before validation runs; it is complete only
        /// when the dialog returns OK.
        /// </summary>
        public CvtXw2TbPara para = null;        //相关参数
        /// <summary>
        /// 保存URL
        /// </summary>
        public string strURL = "";
        

        public FormXzdw2Dltb_Beta()
        {
            InitializeComponent();  
            // Setting both limits to the designed size makes the dialog non-resizable.
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            strURL =  buttonEditSaveURL.Text;
            // Only an empty path is rejected; a path of spaces passes through.
            if (strURL == "") {
                XtraMessageBox.Show("请设置结果保存路径");
                return;
            }

            para = new CvtXw2TbPara();

            try {
                para.dMinArea = Convert.ToDouble(textEditMinArea.Text);
            }
            catch(Exception ex) {
                DebugTool.yDebugStr(ex.Message);
                XtraMessageBox.Show("最小面积必须为数字");
                return;
            }

            try {
                para.dMinWidth = Convert.ToDouble(textEditMinWidth.Text);
            }
            catch (Exception ex) {
                DebugTool.yDebugStr(ex.Message);
                XtraMessageBox.Show("最小宽度必须为数字");
                return;
            }           


            para.bIsTopoRebuild = checkEditTopoRebuild.Checked;         //是否拓扑重建

            para.bSorbEnd = checkEditSorbEndAngle.Checked;
            // The angle is parsed and checked only when its option is ticked; the range is
            // inclusive, so 0 and 90 pass while 90.5 fails. When unticked, dSorbEndAngle is not
            // set here.
            if (para.bSorbEnd) {
                try {
                    double dValue = Convert.ToDouble(textEditSorbEndAngle.Text);
                    if (dValue > 90 || dValue < 0) {
                        XtraMessageBox.Show("吸附夹角容差必须在0-90度之间");
                        return;
                    }
                    para.dSorbEndAngle = dValue;
                }
                catch {
                    XtraMessageBox.Show("吸附夹角容差必须为数字");
                    return;
                }
            }


            para.bDelShortLine =  checkEditDelShortLine.Checked;        //是否清除断头微短线
            if (para.bDelShortLine) {
                try {
                    para.dDelShortLineTole = Convert.ToDouble(textEditShortLineTole.Text);
                }
                catch {
                    XtraMessageBox.Show("微短线容差必须为数字");
                    return;
                }
            }

            para.bUnionSmallReg =  checkEditUninSmallReg.Checked;             //合并小区
            if (para.bUnionSmallReg)
            {
                try
                {
                    para.dSmallRegArea = Convert.ToDouble(textEditSmallRegArea.Text);
                }
                catch
                {
                    XtraMessageBox.Show("合并碎区容差必须为数字");
                    return;
                }
            }
            // Both tolerance boxes use the same error text, so the message alone does not say
            // which box failed.
            para.bOverLayXZQ = checkEditOverlayXZQ.Checked;
            if (para.bOverLayXZQ)
            {
                try
                {
                    para.dOverLayXZQAreaTolo = Convert.ToDouble(textEditOverLayXZQAreaTolo.Text);
                }
                catch
                {
                    XtraMessageBox.Show("合并碎区容差必须为数字");
                    return;
                }
            }
            para.bOutputOverlapReg = checkEditOutputOverlapReg.Checked;
            if (para.bOutputOverlapReg)
            {
                try
                {
                    para.dOverlapRegArea = Convert.ToDouble(textEditOverlapRegArea.Text);
                }
                catch
                {
                    XtraMessageBox.Show("重叠区面积容差必须为数字");
                    return;
                }
            }
            para.bUnionReg = checkEditUnionReg.Checked;                     //区条件合并


            // Index 0 selects class priority; any other index, including -1 when nothing is
            // selected, selects the largest feature.
            para.overlapAttType = radioOverlapAttType.SelectedIndex == 0 ? OverlapAttType.优先继承类准 : OverlapAttType.优先继承最大面;      //属性继承规则


            para.bAddToMap =  checkEditAddToMap.Checked;                    //是否将结果添加到当前地图文档

            
            para.bSorbBetweenXZDW = checkEditSorbBetweenXZDW.Checked;       //地物间相互吸附

            para.bTwoSideBufAll = checkEditTwoSideBufAll.Checked;       //线物采用双边等距离缓冲

            
            para.bWriteLog = checkEditWriteLog.Checked;         //输出运行日志

            para.bClsInfoModify = checkEditClsInfoModify.Checked;  //图例参数统改

            para.bSaveAsSFCls = checkEditSaveAsSfcls.Checked;   //另存中间要素

            para.bDetailDebug = checkEditDetailDebug.Checked;   //输出详细日志

            para.bEvaXXTBKD = checkEditEvaXXTBKD.Checked;       //宽度不相等的地物图元不合并

            para.strFilter = buttonEditFilter.Text;             //过滤条件

            // Setting DialogResult before Close lets the caller of ShowDialog tell a confirmed run
            // from a cancel.
            this.DialogResult = DialogResult.OK;

            this.Close();

        }

        private void buttonEditSaveURL_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            GDBSaveFileDialog saveFileDlg = new GDBSaveFileDialog();

            // The filter limits the save dialog to the simple feature class type.
            saveFileDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            saveFileDlg.Title = "请选择缓冲结果的保存路径";
           
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                buttonEditSaveURL.Text = saveFileDlg.FileName;
            }
        }

        private void FormXzdw2Dltb_Beta_Load(object sender, EventArgs e)
        {
            buttonEditSaveURL.Text = strDefaultSaveURl;
        }

        /// <summary>
        /// SQL查询编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonEditFilter_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (sfclsXZDW == null) {
                return;
            }

            // The current filter text is passed in so that the query editor opens on the existing
            // expression. The box changes only if that dialog returns OK.
            AttQueryDlg AttQueryDlg = new AttQueryDlg(buttonEditFilter.Text, sfclsXZDW);

            if (AttQueryDlg.ShowDialog() == DialogResult.OK) {
                buttonEditFilter.Text = AttQueryDlg.SQLexpress;
            }
        }
    }
}
