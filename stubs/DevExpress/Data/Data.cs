// Stand-in for DevExpress: enums of DevExpress.Data (sort order, unbound column type) and the filtering namespace.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.Data.Filtering
{
    public enum FunctionOperatorType { None, Like, StartsWith, EndsWith, Contains }
}
