// Stand-in for DevExpress: layout controls (plain panels) and the layout enums.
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
