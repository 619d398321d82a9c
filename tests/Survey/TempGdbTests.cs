using System;
using System.IO;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 临时库（Temp_*.hdf，建在工作空间的地理数据库文件夹中）：代码释放了的，经启动程序试运行的功能结束后不留下
    /// </summary>
    public class TempGdbTests
    {
        /// <summary>
        /// 在新建的样例工作空间上试运行功能strJob，返回其后地理数据库文件夹中的临时库
        /// </summary>
        private static string[] TempGdbsAfter(string strJob)
        {
            string strDir = Path.Combine(Path.GetTempPath(), "bridador_tmp_" + Guid.NewGuid().ToString("N"));
            string strOutput;
            Assert.True(SurveyJobTests.Try(strJob, strDir, out strOutput) == 0, strOutput);
            return Directory.GetFiles(strDir, "Temp_*.hdf");
        }

        [Fact]
        public void TempClassCopiesGoWithTheirClasses()
        {
            // 待套合地类图斑拷入的临时类（BaseClsOper.bridadorGetTempClsFromCls）：调用方只得到类，其临时库随类关闭（或程序退出）删去
            Assert.Empty(TempGdbsAfter("调查操作:DealWithXfClass.DealWithLogicOfFrm"));
        }
    }
}
