// Stand-in for MapGIS: the editor's small input dialogs; each shows its values in a property grid.
using System.ComponentModel;
using System.Windows.Forms;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.MapEditor
{
    /// <summary>输入对话框基类：类别为“输入”的属性可编辑</summary>
    public class InputValueForm : Form
    {
        public InputValueForm()
        {
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = this };
            grid.BrowsableAttributes = new AttributeCollection(new CategoryAttribute("输入"));
            Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            StartPosition = FormStartPosition.CenterParent;
        }
    }

    /// <summary>输入点坐标</summary>
    public class InputLocationForm : InputValueForm
    {
        public InputLocationForm(double x, double y)
            : this("输入坐标", x, y)
        {
        }

        public InputLocationForm(string strTitle, double x, double y)
        {
            Text = strTitle;
            X = x;
            Y = y;
            Dot1 = new Dot(x, y);
            Dot2 = new Dot(x, y);
        }

        [Category("输入")] public double X { get; set; }
        [Category("输入")] public double Y { get; set; }
        [Category("输入")] public Dot Dot1 { get; set; }
        [Category("输入")] public Dot Dot2 { get; set; }
        public Dot Dot { get { return new Dot(X, Y); } }
    }

    /// <summary>输入矩形两角点</summary>
    public class InputRectLocationForm : InputValueForm
    {
        public InputRectLocationForm(double x, double y)
        {
            Dot1 = new Dot(x, y);
            Dot2 = new Dot(x, y);
        }

        [Category("输入")] public Dot Dot1 { get; set; }
        [Category("输入")] public Dot Dot2 { get; set; }
    }

    /// <summary>输入平行四边形点</summary>
    public class InputParalleDotForm : InputValueForm
    {
        public InputParalleDotForm(double x, double y)
        {
            Dot1 = new Dot(x, y);
            Dot2 = new Dot(x, y);
            Dot3 = new Dot(x, y);
            Dot4 = new Dot(x, y);
        }

        [Category("输入")] public Dot Dot1 { get; set; }
        [Category("输入")] public Dot Dot2 { get; set; }
        [Category("输入")] public Dot Dot3 { get; set; }
        [Category("输入")] public Dot Dot4 { get; set; }
        [Category("输入")] public int Index { get; set; }
    }

    /// <summary>输入垂直矩形</summary>
    public class InputVertRectForm : InputValueForm
    {
        public InputVertRectForm(double x, double y, double dWidth, double dHeight)
        {
            DotX = x;
            DotY = y;
            VerRectWidth = dWidth;
            VerRectHeight = dHeight;
        }

        [Category("输入")] public double DotX { get; set; }
        [Category("输入")] public double DotY { get; set; }
        [Category("输入")] public double VerRectWidth { get; set; }
        [Category("输入")] public double VerRectHeight { get; set; }
        [Category("输入")] public double VerRectAngle { get; set; }
    }

    /// <summary>输入圆心和半径</summary>
    public class InputCircleCenterForm : InputValueForm
    {
        public InputCircleCenterForm(double x, double y)
        {
            X = x;
            Y = y;
        }

        [Category("输入")] public double X { get; set; }
        [Category("输入")] public double Y { get; set; }
        [Category("输入")] public double R { get; set; }
    }

    /// <summary>输入圆弧</summary>
    public class ArcCenterForm : InputValueForm
    {
        public ArcCenterForm(double x, double y)
        {
            CenterDot = new Dot(x, y);
        }

        [Category("输入")] public Dot CenterDot { get; set; }
        [Category("输入")] public double Radius { get; set; }
        [Category("输入")] public double StartAngle { get; set; }
        [Category("输入")] public double EndAngle { get; set; }
    }

    /// <summary>输入椭圆</summary>
    public class AnalyEllipForm : InputValueForm
    {
        public AnalyEllipForm(double x, double y)
        {
            X = x;
            Y = y;
        }

        [Category("输入")] public double X { get; set; }
        [Category("输入")] public double Y { get; set; }
        [Category("输入")] public double Ra { get; set; }
        [Category("输入")] public double Rb { get; set; }
        [Category("输入")] public double Angle { get; set; }
    }

    /// <summary>视图中图元的显示属性</summary>
    public static class ViewItemAttr
    {
        /// <summary>节点显示刷新次数</summary>
        public static int RefreshCount { get; private set; }

        public static void RefreshDots()
        {
            RefreshCount++;
        }
    }
}
