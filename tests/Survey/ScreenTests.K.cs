using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensK = { "调查界面:FormLayerBetweenAtt" };

        [Fact]
        public void AttributesAreTakenByTheShareOfOverlappingArea()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "根据面积占比属性赋值.xml");
            string strOld = File.Exists(strCfg) ? File.ReadAllText(strCfg) : null;
            File.Delete(strCfg);
            try
            {
                // 没有配置时窗口写出默认的一行：地类图斑的要素代码取自行政区的要素代码（行政区没有此字段）
                StartContext c;
                FormLayerBetweenAtt frm = OpenScreen<FormLayerBetweenAtt>(out c);
                DataRow dr = Member<DataTable>(frm, "m_dtItems").Rows.Cast<DataRow>().Single();
                Assert.Equal("True,地类图斑,区,要素代码,行政区,区,要素代码,0.5,一级", string.Join(",", dr.ItemArray.Take(9)));
                Assert.Equal(new[] { "提示：请重新选择赋值字段或提取字段!" }, Press(frm, "btnExecute_Click"));
                // 座落单位名称取自调整后行政区（界线在500500）的行政区名称，不按一级地类核对
                dr["赋值字段"] = "座落单位名称";
                dr["提取图层"] = "调整后行政区";
                dr["提取字段"] = "行政区名称";
                dr["地类级别"] = "无";
                Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "btnExecute_Click"));
                Assert.Equal("座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | 座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | 座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | "
                    + "座落单位名称=湖滨街道,座落单位名称_all=湖滨街道;清波街道,MJBFB=75%;25%", Flds("地类图斑", "座落单位名称", "座落单位名称_all", "MJBFB"));
                Assert.Contains("tCorName=\"调整后行政区\" tCorFld=\"行政区名称\"", File.ReadAllText(strCfg));
            }
            finally
            {
                File.Delete(strCfg);
                if (strOld != null)
                {
                    File.WriteAllText(strCfg, strOld);
                }
            }
        }
    }
}
