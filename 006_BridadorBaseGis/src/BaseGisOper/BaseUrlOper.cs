using System.IO;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 数据地址对应的数据类型
    /// </summary>
    public enum BridadorDataType
    {
        Unknown = 0,
        /// <summary>
        /// 简单要素类 gdbp://服务器/库/sfcls/类名
        /// </summary>
        LDT_Sfcls,
        /// <summary>
        /// 注记类 .../acls/类名
        /// </summary>
        LDT_Acls,
        /// <summary>
        /// 对象类 .../ocls/类名
        /// </summary>
        LDT_Ocls,
        /// <summary>
        /// 地理数据库 gdbp://服务器/库
        /// </summary>
        GeoDatabase,
        /// <summary>
        /// MapGIS 6x 工程及点、线、区文件
        /// </summary>
        Mpj,
        /// <summary>
        /// MapGIS 6x 属性表(.wb)
        /// </summary>
        Wor,
        Shp,
        Dbf,
        Csv,
        Txt,
        Dzt,
        SmlFile,
        FileGdb,
        /// <summary>
        /// ArcGIS 个人库图层(以 m_ArcGISProName 开头)
        /// </summary>
        ArcGisMdb,
        /// <summary>
        /// ShpFile and WpFile are aliases sharing the values of Shp and Mpj, so comparisons cannot
        /// tell them apart.
        /// </summary>
        ShpFile = Shp,
        WpFile = Mpj,
    }

    /// <summary>
    /// 数据地址(URL)解析与按地址建类
    /// </summary>
    public class BaseUrlOper
    {
        /// <summary>
        /// ArcGIS 个人库图层地址前缀：前缀 + mdb路径/图层名
        /// </summary>
        public static string m_ArcGISProName = "ArcGISMdb://";

        /// <summary>
        /// Always compared against lower-cased input, so the prefix matches in any case.
        /// </summary>
        private const string m_strGdbp = "gdbp://";

        /// <summary>
        /// 地址的数据类型
        /// </summary>
        public static BridadorDataType GetDataTypeByUrl(string strUrl)
        {
            if (string.IsNullOrWhiteSpace(strUrl))
            {
                return BridadorDataType.Unknown;
            }
            // Normalises case, surrounding spaces and backslashes once, so every test below sees
            // lower-case text with forward slashes.
            string strLow = strUrl.Trim().ToLower().Replace('\\', '/');
            if (strLow.StartsWith(m_ArcGISProName.ToLower()))
            {
                return BridadorDataType.ArcGisMdb;
            }
            if (strLow.StartsWith(m_strGdbp))
            {
                if (strLow.Contains("/sfcls/"))
                {
                    return BridadorDataType.LDT_Sfcls;
                }
                if (strLow.Contains("/acls/"))
                {
                    return BridadorDataType.LDT_Acls;
                }
                if (strLow.Contains("/ocls/"))
                {
                    return BridadorDataType.LDT_Ocls;
                }
                return BridadorDataType.GeoDatabase;
            }
            // Trailing slashes are removed first, so a folder such as x.gdb/ still yields .gdb.
            // The extensions .mpj, .wt, .wl and .wp all map to Mpj, and unknown or missing
            // extensions give Unknown.
            switch (Path.GetExtension(strLow.TrimEnd('/')))
            {
                case ".mpj":
                case ".wt":
                case ".wl":
                case ".wp":
                    return BridadorDataType.Mpj;
                case ".wb":
                    return BridadorDataType.Wor;
                case ".shp":
                    return BridadorDataType.Shp;
                case ".dbf":
                    return BridadorDataType.Dbf;
                case ".csv":
                    return BridadorDataType.Csv;
                case ".txt":
                    return BridadorDataType.Txt;
                case ".dzt":
                    return BridadorDataType.Dzt;
                case ".sml":
                    return BridadorDataType.SmlFile;
                case ".gdb":
                    return BridadorDataType.FileGdb;
            }
            return BridadorDataType.Unknown;
        }

        /// <summary>
        /// 数据名：地址最后一节(文件取不带扩展名的文件名)
        /// </summary>
        public static string GetDataNameByUrl(string strUrl)
        {
            if (string.IsNullOrWhiteSpace(strUrl))
            {
                return "";
            }
            string strTmp = strUrl.Trim().Replace('\\', '/').TrimEnd('/');
            string strName = strTmp.Substring(strTmp.LastIndexOf('/') + 1);
            return strTmp.ToLower().StartsWith(m_strGdbp) ? strName : Path.GetFileNameWithoutExtension(strName);
        }

        /// <summary>
        /// 类地址所在的地理数据库地址 gdbp://服务器/库
        /// </summary>
        public static string GetGDBUrl(string strUrl)
        {
            string strServer = "", strGdb = "", strDs = "", strTable = "", strField = "";
            if (!AnalyseURL(strUrl, ref strServer, ref strGdb, ref strDs, ref strTable, ref strField))
            {
                return "";
            }
            // The prefix is rebuilt in lower case. Server and database names keep the case of the
            // input, and any dataset, class or field parts are dropped.
            return m_strGdbp + strServer + "/" + strGdb;
        }

        /// <summary>
        /// 分解 gdbp://服务器/库[/ds/数据集]/sfcls|acls|ocls/类名[/fld/字段]
        /// </summary>
        public static bool AnalyseURL(string strUrl, ref string strServer, ref string strGdb, ref string strDataset, ref string strTable, ref string strField)
        {
            if (string.IsNullOrWhiteSpace(strUrl) || !strUrl.Trim().ToLower().StartsWith(m_strGdbp))
            {
                return false;
            }
            // Splits the text after the prefix and rejects fewer than two segments, meaning no
            // database name.
            string[] arySeg = strUrl.Trim().Substring(m_strGdbp.Length).Replace('\\', '/').Split('/');
            if (arySeg.Length < 2)
            {
                return false;
            }
            strServer = arySeg[0];
            strGdb = arySeg[1];
            for (int i = 2; i + 1 < arySeg.Length; i += 2)
            {
                switch (arySeg[i].ToLower())
                {
                    case "ds":
                        strDataset = arySeg[i + 1];
                        break;
                    case "sfcls":
                    case "acls":
                    case "ocls":
                        strTable = arySeg[i + 1];
                        break;
                    case "fld":
                        strField = arySeg[i + 1];
                        break;
                }
            }
            // Succeeds even when only server and database are present, so callers that need a
            // class must check the table themselves.
            return true;
        }

        /// <summary>
        /// 地理数据库的登录用户与密码：本地库无需登录，均为空
        /// </summary>
        public static bool GetLogInfoByGDBUrl(string strUrl, ref string strUser, ref string strPassword)
        {
            strUser = "";
            strPassword = "";
            // Succeeds exactly when the address parses as a geodatabase address.
            return !string.IsNullOrEmpty(GetGDBUrl(strUrl));
        }

        /// <summary>
        /// 按模板类在地址处新建类(已存在且 bOverwrite 则重建)
        /// </summary>
        public static IVectorCls CreateVectCLS(string strUrl, IVectorCls clsModel, bool bOverwrite, ref DataBase db)
        {
            if (clsModel == null)
            {
                return null;
            }
            // The model must be an ObjectCls, AnnotationCls or SFeatureCls; any other IVectorCls
            // reaches the cast and throws. Object classes are passed on as GeomType.Unknown.
            GeomType type = clsModel is ObjectCls ? GeomType.Unknown : (clsModel is AnnotationCls ? GeomType.Ann : ((SFeatureCls)clsModel).GeomType);
            return CreateVectCLS(strUrl, type, clsModel.Fields, bOverwrite, ref db);
        }

        /// <summary>
        /// 在地址处新建类：GeomType.Unknown 建对象类，Ann 建注记类，其余建简单要素类
        /// </summary>
        public static IVectorCls CreateVectCLS(string strUrl, GeomType type, Fields flds, bool bOverwrite, ref DataBase db)
        {
            string strServer = "", strGdb = "", strDs = "", strName = "", strField = "";
            // A class name is required, so an address naming only a geodatabase yields null.
            if (!AnalyseURL(strUrl, ref strServer, ref strGdb, ref strDs, ref strName, ref strField) || string.IsNullOrEmpty(strName))
            {
                return null;
            }
            // db is handed back through ref as soon as it opens, even if class creation fails
            // later, so the caller holds the opened database.
            db = DataBase.OpenByURL(m_strGdbp + strServer + "/" + strGdb);
            if (db == null)
            {
                return null;
            }
            XClsType clsType = type == GeomType.Unknown ? XClsType.OCls : (type == GeomType.Ann ? XClsType.ACls : XClsType.SFCls);
            // A positive ID means a class of this kind and name already exists.
            int iClsID = db.XClsIsExist(clsType, strName);
            if (iClsID > 0 && bOverwrite)
            {
                if (clsType == XClsType.OCls)
                {
                    ObjectCls.Remove(db, iClsID);
                }
                else if (clsType == XClsType.ACls)
                {
                    AnnotationCls.Remove(db, iClsID);
                }
                else
                {
                    SFeatureCls.Remove(db, iClsID);
                }
                // Resetting the ID sends control to the create branch below.
                iClsID = 0;
            }
            if (clsType == XClsType.OCls)
            {
                ObjectCls ocls = new ObjectCls(db);
                // Without bOverwrite, an existing class is opened as it is, so type and flds are
                // not applied to it. A new class counts as created when Create returns a positive
                // value.
                return (iClsID > 0 ? ocls.Open(strName, 0) : ocls.Create(strName, 0, flds) > 0) ? ocls : null;
            }
            if (clsType == XClsType.ACls)
            {
                AnnotationCls acls = new AnnotationCls(db);
                return (iClsID > 0 ? acls.Open(strName, 0) : acls.Create(strName, 0, 0, flds) > 0) ? acls : null;
            }
            SFeatureCls sfcls = new SFeatureCls(db);
            return (iClsID > 0 ? sfcls.Open(strName, 0) : sfcls.Create(strName, type, 0, 0, flds) > 0) ? sfcls : null;
        }
    }
}
