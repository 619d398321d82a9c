// Stand-in for MapGIS: the licence manager. No licence key exists here: every check answers "not licensed".
namespace MapGIS.Core.LicUtility
{
    public static class LicenseManager
    {
        /// <summary>主模块与子模块是否已授权：总是未授权</summary>
        public static bool CheckLicense(uint uMainCode, uint uSubCode)
        {
            return false;
        }

        /// <summary>子系统的授权数据：没有授权，返回null</summary>
        public static string GetLicenseData(string strSysName)
        {
            return null;
        }
    }
}
