using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseDC;

namespace Bridador.BaseSurvey
{
    /// <summary>
    /// 成果目录
    /// </summary>
    public class AchieveCatalog
    {
        /// <summary>
        /// 当前成果目录：当前成果的图层在文件夹中时为该文件夹，否则为用户目录下的"成果"
        /// </summary>
        public static string CurAchieveCatalogPath
        {
            get
            {
                PrjInfo prjInfo = BridadorDocOperator.CurSelectPrjInfo;
                LayerNodeInfo lyr = prjInfo == null ? null : prjInfo.LyrInfos().FirstOrDefault(l => !string.IsNullOrEmpty(l.StrUrl) && Path.IsPathRooted(l.StrUrl));
                if (lyr != null)
                {
                    return Path.GetDirectoryName(lyr.StrUrl);
                }
                string strDir = Path.Combine(BridadorFrame.HistoryTree.GetUserDir(), "成果");
                Directory.CreateDirectory(strDir);
                return strDir;
            }
        }
    }

    /// <summary>
    /// 提示
    /// </summary>
    public class MessageUtil
    {
        public static void ShowError(string strMsg)
        {
            MessageBox.Show(strMsg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// 线状地物转图斑等转换的公共参数
    /// </summary>
    public class CvtCfgBasePara
    {
    }

    /// <summary>
    /// 线状地物转换的图层配置
    /// </summary>
    public class S_XWOPCFG
    {
    }
}
