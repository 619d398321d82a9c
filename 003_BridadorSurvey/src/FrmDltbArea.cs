/*
 * Recomputes the deducted area and the net parcel area for every feature in the 地类图斑 layer of the
 * open map. The compute button checks that a map and that layer exist, keeps the layer's feature
 * class in a field, then gives a worker thread that runs ThreadFunc to a modal FormProgress
 * dialog. ThreadFunc calls RefreshArea and reports back through the process environment variable
 * ThreadStatus. The button handler seeds that variable before the dialog, reads it after the
 * dialog returns to show the outcome, and then closes the form.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace Bridador.Survey
{
    public partial class FrmDltbArea : Form
    {
        /// <summary>
        /// Set by the button handler before the worker thread is created, and read by ThreadFunc on
        /// that thread, so it must be assigned first.
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;
        const double LAND_EPSINON = 0.000001;

        public FrmDltbArea() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// 计算按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton_Execute_Click(object sender, EventArgs e)
        {
            //【1】检查地图数据是否存在
            Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null)
            {
                XtraMessageBox.Show("请打开地图文档！");
                return;
            }
            //【2】地类图斑地图层存在
            m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (m_sfclsDltb == null)
            {
                XtraMessageBox.Show("未找到地类图斑图层!");
                return;
            }
            Thread tbScan = new Thread(new ParameterizedThreadStart(ThreadFunc));
            FormProgress frmProgress = new FormProgress("面积计算", tbScan, null);
            // ThreadStatus is the only result channel between the threads: it is seeded with a
            // progress message here, overwritten by ThreadFunc, and read once the modal dialog
            // returns.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在计算面积...");
            frmProgress.ShowDialog();
            XtraMessageBox.Show(Environment.GetEnvironmentVariable("ThreadStatus").ToString());
            Close();
        }

        /// <summary>
        /// 线程中执行
        /// </summary>
        /// <param name="obj"></param>
        internal void ThreadFunc(object obj)
        {
            DebugTool.yDebugStrTime("正在进行面积计算...");

            // The outcome is recorded twice: as status text for the message box and through
            // FlowOper as Success or Fail.
            if (RefreshArea(m_sfclsDltb) == true)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "土地利用面积重算完毕!");
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "土地利用面积重算失败!");
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
            DebugTool.yDebugStrTime("面积计算完毕...");
        }

        /// <summary>
        /// 重算地类图斑图面积
        /// </summary>
        /// <param name="sfclsDltb">地类图斑要素空间</param>
        /// <returns>重算面积是否成功</returns>
        public static bool RefreshArea(SFeatureCls sfclsDltb)
        {
            if (sfclsDltb == null)
                return false;

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.QueryKeyFld | SetCursorType.QueryOnlyFixFld | SetCursorType.QueryKeyID;
            RecordSet recordSet = sfclsDltb.Select(qd);
            qd.Dispose();

            // An empty layer counts as a failure, so the user sees the failed message rather than
            // a success with nothing done.
            if (recordSet == null || recordSet.Count <= 0)
            {
                DebugTool.yDebugStrTime("recordSet为空");
                return false;
            }
            MapGIS.GeoObjects.Att.Record rec = null;
            string strVal = "";
            double d1 = 0;
            double b1 = 0;
            double b2 = 0, b3 = 0;
            long oid = 0;


            MapGIS.GeoObjects.Att.Fields flds = sfclsDltb.Fields;
            if (flds == null || flds.Count <= 0)
                return false; 

            int idxFldD1 = flds.IndexOf("扣除地类系数");
            int idxFldB1 = flds.IndexOf("图斑面积");
            int idxFldB2 = flds.IndexOf("扣除地类面积");
            int idxFldB3 = flds.IndexOf("图斑地类面积");  
            if (idxFldD1 < 0 || idxFldB1 < 0 || idxFldB2 < 0 || idxFldB3 < 0)
            {
                DebugTool.yDebugStrTime("缺少重算字段");
                return false;
            }
            // Only the deducted-area and net-area columns are written. Rows are collected by
            // object ID and nothing is stored until FlushBuff.
            UpdateBuffer upData = sfclsDltb.BatUpdateAtt(new short[] { (short)idxFldB2, (short)idxFldB3 });
            recordSet.MoveFirst();
            while (recordSet.IsBOF == false && recordSet.IsEOF == false)
            {
                oid = recordSet.CurrentID;
                rec = recordSet.Att;
                // Records with a non-positive ID or no attributes are skipped and keep their old
                // values.
                if (oid <= 0 || rec == null)
                {
                    recordSet.MoveNext();
                    continue;
                }

                // An empty coefficient means no deduction. Text that does not parse also ends as
                // 0, because TryParse sets d1 to 0 on failure.
                strVal = rec.GetFldToStr(idxFldD1);
                if (string.IsNullOrEmpty(strVal))
                    strVal = "0";
                double.TryParse(strVal, out d1);

                // A feature with an empty parcel area is skipped. Area text that does not parse
                // gives b1 = 0, so both computed areas become 0.
                strVal = rec.GetFldToStr(idxFldB1);
                if (string.IsNullOrEmpty(strVal))
                {
                    recordSet.MoveNext();
                    continue;
                }
                double.TryParse(strVal, out b1);

                // A coefficient above 1 is read as a percentage, so 5 becomes 0.05. Exactly 1 is
                // kept and means a full deduction.
                if (d1 > 1)//率
                    d1 /= 100;
                // Example: area 1000 with coefficient 5 gives b2 = 50 and b3 = 950. b3 is the
                // remainder after the processed b2, not after the raw product.
                b2 = BaseMathOper.KeepPoint(b1 * d1,2);
                b3 = b1 - b2;

                //更新数据
                upData.AddRow(oid, new object[] { b2, b3 });
                recordSet.MoveNext();
            }

            // The method's result is the flush result, so records skipped above never make it
            // fail.
            bool ok = upData.FlushBuff();
            recordSet.Detach();
            recordSet.Dispose();
            upData.Dispose();
            return ok;
        }

        /// <summary>
        /// 退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton_Quit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
