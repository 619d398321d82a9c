/*
 * Holds annotation settings in a plain object and edits them in a form whose PropertyGrid is bound
 * directly to that object. setAnnParamerInfo swaps in a copy of the caller's settings. Grid edits
 * therefore land only in _info, and the caller's own object is never changed.
 */
using System;
using System.Windows.Forms;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 注记参数(配置中子元素名与属性名相同)；开关项 0 为开
    /// </summary>
    public class AnnParamerInfo
    {
        public float height { get; set; } = 5;
        public float wdith { get; set; } = 5;
        public float Space { get; set; }
        public float Angle { get; set; }
        public int fntID { get; set; }
        public string fnt { get; set; } = "宋体";
        public string strFntShape { get; set; } = "正体";
        public int Color { get; set; } = 1;
        public int IsHzpl { get; set; } = 0;
        public int Bold { get; set; } = 1;
        public int Hollow { get; set; } = 1;
        public int StrikeOut { get; set; } = 1;
        public int UnderLine { get; set; } = 1;

        public AnnParamerInfo Clone()
        {
            // MemberwiseClone is enough because every property is a number or an immutable string,
            // so the copy shares nothing editable with its source.
            return (AnnParamerInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 注记参数设置窗
    /// </summary>
    public class FrmParaSetting : Form
    {
        private PropertyGrid m_grid = new PropertyGrid();

        /// <summary>
        /// 设置结果(确定后有效)
        /// </summary>
        public AnnParamerInfo _info = new AnnParamerInfo();

        public FrmParaSetting()
        {
            Text = "注记参数设置";
            StartPosition = FormStartPosition.CenterParent;
            m_grid.Dock = DockStyle.Fill;
            m_grid.SelectedObject = _info;
            // The button's DialogResult ends a modal ShowDialog with OK. The grid writes edits
            // into _info as they are made, whichever way the form closes.
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The grid is added before the button, so the later, bottom-docked button takes its
            // strip first and the filled grid gets only the space left over.
            Controls.Add(m_grid);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }

        public void setAnnParamerInfo(AnnParamerInfo info)
        {
            // A null argument resets to default settings; otherwise a copy is edited, not the
            // argument.
            _info = info == null ? new AnnParamerInfo() : info.Clone();
            // Rebinding is needed because the grid still points at the object _info held before.
            m_grid.SelectedObject = _info;
        }
    }
}
