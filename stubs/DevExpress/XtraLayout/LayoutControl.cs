// Stand-in for DevExpress: layout namespaces that callers import; a layout control is a plain panel.
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class LayoutControl : Panel
    {
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}

namespace DevExpress.XtraLayout.Customization
{
    public enum CustomizationModes { Default, Quick }
}

namespace DevExpress.XtraDataLayout
{
    public class DataLayoutControl : XtraLayout.LayoutControl
    {
        public object DataSource { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>View showing each row as a card.</summary>
    public class LayoutView : Base.ColumnView
    {
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>An item of a context menu.</summary>
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string strCaption) { Caption = strCaption; }
        public string Caption { get; set; } = "";
    }
}

namespace DevExpress.Data.Filtering
{
    public enum FunctionOperatorType { None, Like, StartsWith, EndsWith, Contains }
}

namespace DevExpress.XtraTreeList.Data
{
    public enum TreeListUnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Error marks next to controls (an ErrorProvider).</summary>
    public class DXErrorProvider : System.Windows.Forms.ErrorProvider
    {
        public DXErrorProvider() { }
        public DXErrorProvider(System.ComponentModel.IContainer container) : base(container) { }
    }
}
