using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void MultiPartParcelIsSplitWithNewCodes()
        {
            // 图斑4由两块组成；“分解”：两块各成一个图斑，标识码与图斑编号由 BaseDistributeNum 新分配（OLE DB）
            StartContext c = NewSample();
            Assert.True(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").UpdateGeometry(4, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt(
                "MULTIPOLYGON(((500400 3300000,500800 3300000,500800 3300100,500400 3300100,500400 3300000)),((500400 3300300,500800 3300300,500800 3300400,500400 3300400,500400 3300300)))")));
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "标识码", "330102100000000001" } });
            FrmResolveDltbMutliPoly frm = OpenScreen<FrmResolveDltbMutliPoly>(c);
            Assert.Equal(new[] { "：分解完成！" }, Press(frm, "btnResolve_Click"));
            // 标识码接图层中最大的（图斑1的）往下编，图斑编号在座落单位中重新从1编，图斑面积按两块的面积分
            Assert.Equal("标识码=330102100000000001,图斑编号=1,座落单位代码=330102001001,图斑面积=40000 | 标识码=330102001000002,图斑编号=2,座落单位代码=330102001001,图斑面积=40000 | "
                + "标识码=330102001000003,图斑编号=3,座落单位代码=330102001002,图斑面积=80000 | 标识码=330102100000000002,图斑编号=1,座落单位代码=330102002001,图斑面积=80000 | "
                + "标识码=330102100000000003,图斑编号=2,座落单位代码=330102002001,图斑面积=80000", Flds("地类图斑", "标识码", "图斑编号", "座落单位代码", "图斑面积"));
        }
    }
}
