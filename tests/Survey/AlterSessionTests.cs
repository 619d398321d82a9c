/*
 * Runs change jobs one after another on the same sample, as a user would in one session, and
 * checks that an earlier job neither blocks nor rewrites a later one. OnSample, RunJob, Acts and
 * Values come from AlterCommandTestsBatchAndUnion through the static using. LastAct takes the
 * final recorded action as the one the latest job committed.
 */
using System.Linq;
using Bridador.BaseAlter;
using Xunit;
using static Bridador.Tests.Survey.AlterCommandTestsBatchAndUnion;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 一次会话中先后运行的变更功能（如用户在主窗口中一项接一项）：前一项留下的不妨碍后一项，后一项不改前一项的历史
    /// </summary>
    public class AlterSessionTests
    {
        private static AlterAct LastAct()
        {
            // Last throws when no action has been recorded, which fails the test.
            return Acts().Last();
        }

        [Fact]
        public void MenuChangeAfterTheDataCentresRunTakesTheMapsLayers()
        {
            // 数据中心执行动作（图层取自其入库表，执行后撤去登记）之后，菜单的变更仍取地图中的图层：行政区按地类图斑重建为三个村
            OnSample(c =>
            {
                RunJob(c, "MG_AO_Driver.ExcuteActOnline");
                string strResult = RunJob(c, "GApp.RunMulAlter");
                // The job's result text serves as the failure message when the last action is not
                // the combined update.
                Assert.True(LastAct().strActName == "按地类图斑更新行政区;城镇村等用地更新", strResult);
                Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, Values("行政区", "FROM_STATEID=0", "行政区代码"));
            });
        }

        [Fact]
        public void SecondUpdateLeavesTheFirstUpdatesHistory()
        {
            // 第二次按地类图斑更新：第一次成为历史的两个街道与城镇村等用地仍结束于第一次的动作，现状的三个村不再重复加入，城镇村等用地现状只一块
            OnSample(c =>
            {
                RunJob(c, "GApp.RunMulAlter");
                long lFirst = LastAct().lActID;
                string strResult = RunJob(c, "GApp.RunMulAlter");
                // A larger action ID shows that the second run committed an action of its own.
                Assert.True(LastAct().lActID > lFirst, strResult);
                Assert.Equal(new[] { "330102001", "330102002" }, Values("行政区", "FROM_STATEID=" + lFirst, "行政区代码"));
                Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, Values("行政区", "FROM_STATEID=0", "行政区代码"));
                // Exactly one value is expected in each query; a second run that added again would
                // repeat "203" or the village codes.
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "FROM_STATEID=" + lFirst + " and TO_STATEID=100000000", "城镇村等用地类型"));
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "FROM_STATEID=0", "城镇村等用地类型"));
            });
        }
    }
}
