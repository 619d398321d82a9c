using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 注记设置界面的基类：各图层的注记设置控件由它派生，生成注记窗口按类型切换
    /// </summary>
    public abstract class AnnBaseControl : XtraUserControl
    {
        /// <summary>
        /// 获取所有注记设置：键为注记位置，值为该位置的注记项
        /// </summary>
        public abstract Dictionary<string, List<AnnParamer>> GetAnnSetting();

        /// <summary>
        /// 保存设置到配置文件
        /// </summary>
        /// <param name="bMsg">是否需要显示信息</param>
        public abstract void SaveCfgInfo(string strPath, bool bMsg);
    }
}
