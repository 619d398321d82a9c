// Stand-in for FastReport (report engine): its localisation resources. The stand-in shows no
// text of its own, so a locale file is only checked and remembered.
using System.IO;

namespace FastReport.Utils
{
    public static class Res
    {
        public static string LocaleFolder { get; set; }

        /// <summary>
        /// 当前语言文件
        /// </summary>
        internal static string LocaleFile { get; private set; }

        /// <summary>
        /// 载入语言文件，文件不存在时抛出异常
        /// </summary>
        public static void LoadLocale(string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                throw new FileNotFoundException("locale file not found", strFileName);
            }
            LocaleFile = strFileName;
        }
    }
}
