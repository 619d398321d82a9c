/*
 * Checks that the property panel's land code dropdown lists only the current subject's dictionary
 * codes, in dictionary order. A code belonging to another subject is inserted into the business
 * database dictionary first. The static dictionary query object is then reset so it reconnects to
 * this sample. Finally the land code row's value cell is clicked so the combo gets built.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void PropertyPanelDropDownListsTheSubjectsDictionaryCodesInOrder()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:UcPropertyEdit", out c);
            Bridador.Survey.UcPropertyEdit ctrl = AlterActTests.AllControls(frm).OfType<Bridador.Survey.UcPropertyEdit>().Single();
            // 属性面板显示一起打开的判绘查询所选的图斑
            // 业务库字典中另一专题的地类代码不列出
            Bridador.Start.SurveyOperJobs.ExecDic(true, "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 专题描述, 排序) VALUES (@p0, @p1, @p2, @p3, @p4)", "地类代码", "0201", "果园", "Cns", "0");
            // 字典查询对象在程序中只建一次，连着其时的业务库：这里如新启动的程序，连到本测试的样例
            typeof(Bridador.Survey.MetaInfoMdbOper).GetField("m_MetaInfoMdbOper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // 如用户点地类编码一行的值（配置中为字典“地类代码”的下拉）
            DevExpress.XtraGrid.GridControl grid = Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridCtrlProperty");
            // The row index is looked up by property name in the grid's DataTable; a result of -1
            // would make the click land outside any row.
            int n = ((System.Data.DataTable)grid.DataSource).Rows.Cast<System.Data.DataRow>().ToList().FindIndex(r => r["属性"].ToString() == "地类编码");
            DataGridView dgv = grid.Controls.OfType<DataGridView>().Single();
            // The click goes 5 pixels inside the corner of the value cell in column 1.
            Click(dgv, dgv.GetCellDisplayRectangle(1, n, false).Location + new Size(5, 5));
            DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbo = Assert.IsType<DevExpress.XtraEditors.Repository.RepositoryItemComboBox>(
                Member<DevExpress.XtraGrid.Views.Grid.GridView>(ctrl, "gridViewProperty").Columns[1].ColumnEdit);
            // The 0201 code added for the other subject is absent from the expected list.
            Assert.Equal(new[] { "0101", "0102", "0103", "0301", "0601", "0702", "1006", "1101" }, cbo.Items.Cast<object>().Select(o => o.ToString()));
        }
    }
}
