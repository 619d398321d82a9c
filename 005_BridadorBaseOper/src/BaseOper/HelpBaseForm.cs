using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 带帮助的窗口基类：按F1打开配置文件夹Help下以窗口类名命名的帮助文件（有时）
    /// </summary>
    public class HelpBaseForm : XtraForm
    {
        public HelpBaseForm()
        {
            KeyPreview = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.F1)
            {
                return;
            }
            string strDir = Path.Combine(BaseOperate.GetFrameConfigPath(), "Help");
            string strFile = Directory.Exists(strDir) ? Directory.GetFiles(strDir, GetType().Name + ".*").FirstOrDefault() : null;
            if (strFile == null)
            {
                return;
            }
            e.Handled = true;
            try
            {
                Process.Start(strFile);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("打开帮助失败:" + strFile + " " + ex.Message);
            }
        }
    }
}
