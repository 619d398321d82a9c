using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.SurveyAlter;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensB =
        {
            "变更窗口:FrmIfExist", "变更窗口:FormAlterDl", "变更窗口:FormHG_TypeChoose", "变更窗口:AttForm_DLTB", "变更窗口:AttForm_CZCDYD", "变更窗口:AttForm_ZD",
            "变更窗口:FormRegionTreeHG", "变更窗口:FormVillTownSetting",
        };

        #region 帮助方法

        /// <summary>
        /// 在新建的样例工作空间上，如启动程序打开功能strJob（“部分:名称”），返回它打开的窗口；c为所用的宿主
        /// </summary>
        private static Form OpenB(string strJob, out StartContext c)
        {
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N")));
            c = new StartContext();
            Program.OpenHost(c);
            StartJob job = JobList.GetAll().First(j => j.Part + ":" + j.Name == strJob);
            object obj = job.Run(c);
            Assert.True(obj is Form, strJob + "：" + obj);
            Form frm = (Form)obj;
            frm.Show();
            Application.DoEvents();
            return frm;
        }

        /// <summary>
        /// 做press（如按窗口的按钮），其间弹出的模态窗口由answer回答（返回false或answer为null时按“确定”）；返回弹出的提示文字
        /// </summary>
        private static List<string> Answered(Action press, Func<Form, bool> answer = null)
        {
            List<string> lstShown = new List<string>();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form frm in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is Bridador.BaseOper.FormProgress)).ToList())
                {
                    // 提示框的文字在 Mono 提示框的 msgbox_text 中，其他窗口取标题
                    FieldInfo fld = frm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    lstShown.Add(fld == null ? frm.Text : (string)fld.GetValue(frm));
                    if (answer == null || !answer(frm))
                    {
                        frm.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try
            {
                press();
                Application.DoEvents();
            }
            finally
            {
                timer.Dispose();
            }
            return lstShown;
        }

        /// <summary>
        /// 窗口frm中名为strName的控件（字段）
        /// </summary>
        private static T Ctl<T>(object frm, string strName)
        {
            return (T)frm.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(frm);
        }

        /// <summary>
        /// 如用户按下控件：引发控件的事件（如 Click、MouseDown），由窗口自己的处理方法处理
        /// </summary>
        private static void Raise(Control ctl, string strEvent, EventArgs e)
        {
            typeof(Control).GetMethod("On" + strEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(ctl, new object[] { e });
        }

        #endregion

        #region 变更中的选择窗口

        [Fact]
        public void AlterChoiceWindowsKeepThePick()
        {
            // 覆盖提示：按“是”记下覆盖，按“否”记下不覆盖
            StartContext c;
            Form frm = OpenB("变更窗口:FrmIfExist", out c);
            Ctl<Button>(frm, "btYES").PerformClick();
            Assert.True(FrmIfExist.bCover);
            Assert.Equal(DialogResult.Yes, frm.DialogResult);
            frm = OpenB("变更窗口:FrmIfExist", out c);
            Ctl<Button>(frm, "btNO").PerformClick();
            Assert.False(FrmIfExist.bCover);
            // 新增图斑的地类选择：按“建设用地”
            frm = OpenB("变更窗口:FormAlterDl", out c);
            Ctl<Button>(frm, "simpleButton2").PerformClick();
            Assert.Equal(Bridador.BaseSurvey.EnumAddDLTBType.JSYD, FormAlterDl.m_AlterType);
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 划归类型：点在第二组（村划归方式）的第二项“村—》村”上；点在项外不选
            frm = OpenB("变更窗口:FormHG_TypeChoose", out c);
            Control gallery = Ctl<Control>(frm, "galleryTypeChoose");
            FormHG_TypeChoose.m_ChooseGHTyp = null;
            Raise(gallery, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 500, 5, 0));
            Assert.Null(FormHG_TypeChoose.m_ChooseGHTyp);
            Raise(gallery, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 160, 200, 0));
            Assert.Equal("Village2Village", FormHG_TypeChoose.m_ChooseGHTyp);
            Assert.Equal("村—》村", FormHG_TypeChoose.m_ChooseTypeName);
        }

        #endregion

        #region 属性窗口

        [Theory]
        [InlineData("AttForm_DLTB", "地类图斑", "描述说明")]
        [InlineData("AttForm_CZCDYD", "城镇村等用地", "城镇村代码")]
        [InlineData("AttForm_ZD", "宗地", "权利人名称")]
        public void AttWindowSavesTheEditedValue(string strForm, string strLyr, string strFld)
        {
            StartContext c;
            Form frm = OpenB("变更窗口:" + strForm, out c);
            Bridador.SurveyAlter.EntityProUserCtrl ctrl = AlterActTests.AllControls(frm).OfType<Bridador.SurveyAlter.EntityProUserCtrl>().First();
            // 如用户：改第一个图元的字段值，按“确定”保存并关闭
            AlterActTests.EditAtt(ctrl, strFld, "窗口中改");
            List<string> lstShown = Answered(() => Ctl<Button>(frm, "btnSave").PerformClick());
            Assert.True(DialogResult.OK == frm.DialogResult, string.Join(" | ", lstShown));
            MapGIS.GeoDataBase.SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strLyr);
            Assert.Equal("窗口中改", sfcls.GetAtt(1).GetFldToStr(strFld));
        }

        #endregion

        #region 行政区划选择窗口

        /// <summary>
        /// 区划树窗口中各节点的区划
        /// </summary>
        private static List<DevExpress.XtraTreeList.Nodes.TreeListNode> RegionNodes(Bridador.BaseOneMap.BaseRegionTreeForm frm)
        {
            List<DevExpress.XtraTreeList.Nodes.TreeListNode> lst = new List<DevExpress.XtraTreeList.Nodes.TreeListNode>();
            Action<DevExpress.XtraTreeList.Nodes.TreeListNodes> add = null;
            add = nodes =>
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
                {
                    lst.Add(node);
                    add(node.Nodes);
                }
            };
            add(frm.CurRegionTree.Nodes);
            return lst;
        }

        private static string RegionCode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            return ((Bridador.BaseOneMap.BaseRegionObject)node.GetValue(Bridador.BaseOneMap.UserControlRegionTree.strColName)).RegionCode;
        }

        /// <summary>
        /// 如用户先在数据中心的行政区划编辑窗口中录入样例的区划（业务库行政区索引表中的代码与名称，年度2023），按“确定”
        /// </summary>
        private static void FillRegionIndex()
        {
            Answered(() => Assert.True(Bridador.DcMainUI.DcPublicUIInvoker.EditRegionTree()), frm =>
            {
                System.Data.DataTable dt = (System.Data.DataTable)AlterActTests.AllControls(frm).OfType<DataGridView>().First().DataSource;
                dt.Rows.Clear();
                foreach (string strLine in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "workspace.txt")).SkipWhile(l => !l.StartsWith("表|BRIDADOR_REGIONINDEX|")).Skip(1).TakeWhile(l => !l.StartsWith("类|")))
                {
                    dt.Rows.Add(strLine.Split('|')[0], strLine.Split('|')[1], "2023");
                }
                return false;
            });
        }

        [Theory]
        [InlineData("FormRegionTreeHG")]
        [InlineData("FormVillTownSetting")]
        public void RegionTreeWindowReturnsTheTickedRegions(string strForm)
        {
            FillRegionIndex();
            StartContext c;
            Bridador.BaseOneMap.BaseRegionTreeForm frm = (Bridador.BaseOneMap.BaseRegionTreeForm)OpenB("变更窗口:" + strForm, out c);
            // 县（根）下两个街道，各街道下的社区
            List<DevExpress.XtraTreeList.Nodes.TreeListNode> lstNode = RegionNodes(frm);
            Assert.Equal(new[] { "330102", "330102001", "330102001001", "330102001002", "330102002", "330102002001" }, lstNode.Select(RegionCode).OrderBy(s => s));
            // 如用户勾选劳动路社区与湖滨街道，按“确定”
            lstNode.First(n => RegionCode(n) == "330102001002").Checked = true;
            lstNode.First(n => RegionCode(n) == "330102002").Checked = true;
            AlterActTests.AllControls(frm).OfType<Button>().First(b => b.Text == "确定").PerformClick();
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(new[] { "330102001002", "330102002" }, frm.ArrCheckedNode.Select(r => r.RegionCode).OrderBy(s => s));
        }

        #endregion
    }
}
