/*
 * Provides a DevExpress XtraForm base that records which function opened it and opens a help file
 * on F1. The help file is the first file in the Help folder under the frame config path whose name
 * matches the function class name, with any extension. When no class name was recorded, the form's
 * runtime type name is used instead. Launch failures are only logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.BaseOper
{
    /// <summary>功能的图标类型</summary>
    public enum EnumIconType
    {
        MapEditer
    }

    /// <summary>
    /// 带帮助的窗口基类：按F1打开配置文件夹Help下以窗口类名命名的帮助文件（有时）
    /// </summary>
    public class HelpBaseForm : XtraForm
    {
        public HelpBaseForm()
        {
            // KeyPreview lets the form see key presses before the focused control, so F1 works
            // wherever focus is.
            KeyPreview = true;
        }

        /// <summary>打开本窗口的功能：名称、类别、类名、图标类型</summary>
        public string FunctionCaption { get; private set; }
        public string FunctionCategory { get; private set; }
        public string FunctionClassName { get; private set; }
        public EnumIconType? FunctionIconType { get; private set; }

        /// <summary>记下打开本窗口的功能；名称作窗口标题，帮助按功能类名查找</summary>
        public void InitFunctionInfo(string strCaption, string strCategory, string strClassName)
        {
            FunctionCaption = strCaption;
            FunctionCategory = strCategory;
            FunctionClassName = strClassName;
            // A null or empty caption leaves the current window title unchanged.
            if (!string.IsNullOrEmpty(strCaption))
            {
                Text = strCaption;
            }
        }

        public void InitFunctionInfo(string strCaption, string strCategory, string strClassName, EnumIconType iconType)
        {
            InitFunctionInfo(strCaption, strCategory, strClassName);
            // The icon type is set only through this overload; otherwise it stays null.
            FunctionIconType = iconType;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.F1)
            {
                return;
            }
            string strDir = Path.Combine(BaseOperate.GetFrameConfigPath(), "Help");
            string strName = string.IsNullOrEmpty(FunctionClassName) ? GetType().Name : FunctionClassName;
            // The pattern matches any extension, e.g. FormX.chm or FormX.pdf. If several files
            // match, the first one returned by GetFiles is used.
            string strFile = Directory.Exists(strDir) ? Directory.GetFiles(strDir, strName + ".*").FirstOrDefault() : null;
            if (strFile == null)
            {
                return;
            }
            // Handled is set only when a help file exists, so otherwise F1 stays available to
            // other handlers.
            e.Handled = true;
            try
            {
                // Starting a document path opens it with the program associated with its
                // extension.
                Process.Start(strFile);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("打开帮助失败:" + strFile + " " + ex.Message);
            }
        }
    }
}
