// Stand-in for MapGIS: environment settings (temporary folder, system options) kept in a settings file of this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace MapGIS.GeoDataBase.Config
{
    /// <summary>系统配置项</summary>
    public enum SysConfigType
    {
        CaseType
    }

    /// <summary>配置值</summary>
    public partial class ConfigOption
    {
        public object Value { get; set; }
    }

    /// <summary>GIS环境目录</summary>
    public partial class GisEnv
    {
        public string Temp
        {
            get
            {
                string strDir = Path.Combine(Path.GetTempPath(), "MapGIS");
                Directory.CreateDirectory(strDir);
                return strDir;
            }
        }
    }

    /// <summary>环境配置：系统配置项读自库目录下的 SysConfig.txt（每行 名称=值）</summary>
    public static partial class EnvConfig
    {
        public static GisEnv GisEnv { get; } = new GisEnv();

        public static ConfigOption GetConfigInfo(SysConfigType type)
        {
            string strFile = Path.Combine(Server.GdbDir, "SysConfig.txt");
            if (!File.Exists(strFile))
            {
                return null;
            }
            foreach (string strLine in File.ReadAllLines(strFile))
            {
                int i = strLine.IndexOf('=');
                if (i > 0 && strLine.Substring(0, i).Trim() == type.ToString())
                {
                    return new ConfigOption { Value = strLine.Substring(i + 1).Trim() };
                }
            }
            return null;
        }
    }

    /// <summary>字段取值函数</summary>
    public static partial class FieldFunctions
    {
        /// <summary>下拉列表字段：值对应的名称（列表中没有时为值本身）</summary>
        public static object GetComboNameByFieldValue(GeoObjects.Att.ExtField ext, object val)
        {
            string strName;
            return ext != null && val != null && ext.ComboItems.TryGetValue(System.Convert.ToString(val), out strName) ? strName : val;
        }
    }
}
