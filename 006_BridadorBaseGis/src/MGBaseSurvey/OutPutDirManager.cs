/*
 * Builds output folder and file paths for result data from a root, an administrative code, a year
 * and a scale, and creates folders along the way. Root builds the base path, and Combine joins
 * parts with backslashes. Each public method then adds a category folder, and for vector data also
 * the sheet code held in StrSheetCode. StrSheetCode is static and shared by all calls, so while it
 * is non-empty every vector path gets that extra level.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapGIS.GeoDataBase;
using Bridador.BaseSurvey;

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 成果输出目录：根目录\行政区代码\年度\比例尺\分类文件夹[\图幅号]；根目录为空时用当前成果目录
    /// </summary>
    public class OutPutDirManager
    {
        /// <summary>
        /// 成果的分类文件夹
        /// </summary>
        private static readonly string[] s_arrDir = { "矢量数据", "栅格数据", "汇总表格", "文字报告", "图件", "元数据", "其它数据" };

        /// <summary>
        /// 按图幅输出时的图幅号(空为不分幅)
        /// </summary>
        public static string StrSheetCode { get; set; }

        /// <summary>
        /// 成果目录；比例尺给字母（I）或带比例尺的全称（I,1:2000，如窗口的比例尺框所列）时都按字母命名文件夹
        /// </summary>
        private static string Root(string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            // An empty root falls back to the current result catalog path.
            string strRoot = string.IsNullOrEmpty(strRootDir) ? AchieveCatalog.CurAchieveCatalogPath : strRootDir;
            // Only the part before the first comma is kept. "I,1:2000" becomes "I", and "I" stays
            // "I".
            string strScaleChar = string.IsNullOrEmpty(strScale) ? strScale : strScale.Split(',')[0].Trim();
            // Levels are added in the order code, year, scale, and empty ones are skipped. With
            // code A, no year and scale I, the result is root\A\I.
            foreach (string strPart in new string[] { strXzqdm, strYear, strScaleChar })
            {
                if (!string.IsNullOrEmpty(strPart))
                {
                    strRoot = Combine(strRoot, strPart);
                }
            }
            return strRoot;
        }

        /// <summary>
        /// 以反斜杠连接各段(如 Windows 的路径，调用者按最后一个反斜杠分出文件夹)，空段略去
        /// </summary>
        private static string Combine(params string[] arrPart)
        {
            // Empty parts are dropped, so a null mark, sheet code or file name adds no level.
            return string.Join("\\", arrPart.Where(s => !string.IsNullOrEmpty(s)));
        }

        private static string Ensure(string strDir)
        {
            // CreateDirectory creates any missing parent folders and does nothing when the folder
            // already exists.
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        /// <summary>
        /// 建成果目录及各分类文件夹，返回成果目录
        /// </summary>
        public static string CreateDataResultFolder(string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            string strRoot = Ensure(Root(strYear, strScale, strXzqdm, strRootDir));
            foreach (string strDir in s_arrDir)
            {
                // All seven category folders are created on every call.
                Ensure(Combine(strRoot, strDir));
            }
            return strRoot;
        }

        public static string GetFolderPath(string strDirName, string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            // A null folder name gives the result root itself, which is created if missing.
            return Ensure(Combine(Root(strYear, strScale, strXzqdm, strRootDir), strDirName ?? ""));
        }

        /// <summary>
        /// 矢量数据下按数据标识(如 SHP、GDB)分的文件夹，分幅时再分图幅号；不建它：输出建之(GDB不存在时新建为文件地理数据库，已有时按它打开)
        /// </summary>
        public static string GetFolderpathByMark(string strMark, string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            // Only builds the path. No folder is created here.
            string strDir = Combine(Root(strYear, strScale, strXzqdm, strRootDir), s_arrDir[0], strMark ?? "");
            return string.IsNullOrEmpty(StrSheetCode) ? strDir : Combine(strDir, StrSheetCode);
        }

        /// <summary>
        /// 文件按扩展名归入分类文件夹后的全路径
        /// </summary>
        public static string GetFilePathbyFileName(string strFileName, string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            string strDir = Combine(Root(strYear, strScale, strXzqdm, strRootDir), DirOfFile(strFileName));
            // The sheet level is added only for files that land in the vector folder.
            if (!string.IsNullOrEmpty(StrSheetCode) && DirOfFile(strFileName) == s_arrDir[0])
            {
                strDir = Combine(strDir, StrSheetCode);
            }
            // Only the folder is created, not the file.
            return Combine(Ensure(strDir), strFileName ?? "");
        }

        public static string GetFilePathbyFileName(string strFileName, string strYear, string strScale, string strRootDir)
        {
            return GetFilePathbyFileName(strFileName, strYear, strScale, null, strRootDir);
        }

        private static string DirOfFile(string strFileName)
        {
            // The extension is compared without regard to case. Files with no extension or an
            // unlisted one go to the last folder.
            switch (Path.GetExtension(strFileName ?? "").ToLowerInvariant())
            {
                case ".shp":
                case ".mdb":
                case ".gdb":
                case ".vct":
                case ".hdf":
                    return s_arrDir[0];
                case ".tif":
                case ".img":
                    return s_arrDir[1];
                case ".xls":
                case ".xlsx":
                    return s_arrDir[2];
                case ".doc":
                case ".docx":
                    return s_arrDir[3];
                case ".xml":
                    return s_arrDir[5];
                default:
                    return s_arrDir[6];
            }
        }

        /// <summary>
        /// 文件夹中的文件名
        /// </summary>
        public static List<string> GetFileNameInFolder(string strDirName, string strYear, string strScale, string strXzqdm, string strRootDir)
        {
            string strDir = GetFolderPath(strDirName, strYear, strScale, strXzqdm, strRootDir);
            // GetFolderPath creates the folder if it is missing, so a new folder yields an empty
            // list.
            return Directory.GetFiles(strDir).Select(f => Path.GetFileName(f)).ToList();
        }

        public static object GetFirstValueNotNull(SFeatureCls sfcls, string strFld)
        {
            return SurveyAttOper.GetFirstValueNotNull(sfcls, strFld);
        }
    }
}
