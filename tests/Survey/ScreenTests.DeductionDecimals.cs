/*
 * Checks that the attribute control keeps two decimals when it shows a parcel's deduction
 * coefficient. It opens the control in a form, focuses parcel 2 in the entity tree and reads the
 * value row from the table bound to the grid.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void AttControlShowsTheDeductionCoefficientWithItsDecimals()
        {
            StartContext c;
            Form frm = OpenForm("调查控件:EntityProUserCtrl", out c);
            EntityProUserCtrl ctrl = (EntityProUserCtrl)frm.Controls[0];
            // 图斑2（旱地）的扣除地类系数0.08：样例的字段带两位小数
            ctrl.entityTree.FocusedNode = ctrl.entityTree.Nodes[0].Nodes[1];
            DataTable dt = (DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl").DataSource;
            // The value is compared as text, so a value shown as 0.080 or rounded to 0.1 fails.
            Assert.Equal("0.08", dt.Rows.Cast<DataRow>().Single(r => r["属性字段名"].ToString() == "扣除地类系数")["属性值"].ToString());
            frm.Close();
        }
    }
}
