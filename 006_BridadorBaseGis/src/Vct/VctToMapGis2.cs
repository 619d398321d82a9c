/*
 * Imports one VCT file into a geodatabase on the calling thread, for batch use. The caller sets
 * the public fields, then calls StartCvt2. StartCvt2 reads the version from the file header when
 * none was given and builds the conversion structure. It then splits the target URL into server,
 * database and dataset, adds the login from the same URL, and passes everything to the 3.0 or 2.0
 * native routine. A failure is logged and, unless suppressed at construction, shown in a message
 * box.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using BridadorBaseClrCls;

namespace Bridador.BaseArcFileGDB
{
    /// <summary>
    /// VCT文件导入地理数据库(不开进度窗，在调用的线程中转换)，批量导入时用。各表按表名建类，即标准的图层名(DLTB、XZQ、DLTBGX等，
    /// 多镇底板与增量合并的转换按这些名称找类)，不按转换配置改为图层的中文名
    /// </summary>
    public class VctToMapGis2
    {
        /// <summary>VCT数据路径</summary>
        public string StrVCTPath = null;
        /// <summary>要素类名前缀</summary>
        public string StrPreFix = "";
        /// <summary>是否去掉X坐标的带号</summary>
        public bool bDelDH = false;
        /// <summary>目标库(或要素数据集)的URL</summary>
        public string StrDesUrl = null;
        /// <summary>VCT版本；NotFind时按文件头判断</summary>
        public EnumVCTVersion vctVersion = EnumVCTVersion.NotFind;

        private readonly bool m_bNoMsgBox;

        /// <param name="bNoMsgBox">转换失败时不弹提示</param>
        public VctToMapGis2(bool bNoMsgBox)
        {
            m_bNoMsgBox = bNoMsgBox;
        }

        /// <summary>
        /// 文件头前10行中VERSION行的版本
        /// </summary>
        internal static EnumVCTVersion ReadVersion(string strPath)
        {
            // A missing file is treated like an unknown version, so StartCvt2 then skips the
            // import and reports failure.
            if (!File.Exists(strPath))
            {
                return EnumVCTVersion.NotFind;
            }
            using (StreamReader sr = new StreamReader(strPath, Encoding.Default))
            {
                string strLine;
                // Only the first ten lines are scanned, and the first line containing VERSION
                // decides, even when it names neither version.
                for (int i = 0; i < 10 && (strLine = sr.ReadLine()) != null; i++)
                {
                    string strUpper = strLine.ToUpper();
                    if (strUpper.Contains("VERSION"))
                    {
                        // "3.0" is tested before "2.0", so a line naming both counts as 3.0.
                        return strUpper.Contains("3.0") ? EnumVCTVersion.V300 : (strUpper.Contains("2.0") ? EnumVCTVersion.V200 : EnumVCTVersion.NotFind);
                    }
                }
            }
            return EnumVCTVersion.NotFind;
        }

        /// <summary>
        /// 开始转换：成功为true
        /// </summary>
        public bool StartCvt2()
        {
            if (vctVersion == EnumVCTVersion.NotFind)
            {
                vctVersion = ReadVersion(StrVCTPath);
            }
            StruVCT2MAPGIS stru = new StruVCT2MAPGIS();
            stru.strPrefix = StrPreFix;
            // The flags travel as 0 or 1 bytes; for example, bDelDH true gives nZoneMode 1.
            stru.nZoneMode = Convert.ToSByte(bDelDH);
            stru.nNoMsgBox = Convert.ToSByte(m_bNoMsgBox);
            stru.nSrID = -1;
            // 不用转换配置：类名为表名
            stru.strFilePath = "";
            stru.strCategory = "";

            string strServer = null, strGdb = null, strDataset = null, strTable = null, strField = null, strUser = null, strPwd = null;
            bool bConvert = false;
            // With an unknown version or a URL that cannot be parsed, bConvert stays false and no
            // native call is made.
            if (vctVersion != EnumVCTVersion.NotFind && BaseUrlOper.AnalyseURL(StrDesUrl, ref strServer, ref strGdb, ref strDataset, ref strTable, ref strField))
            {
                BaseUrlOper.GetLogInfoByGDBUrl(StrDesUrl, ref strUser, ref strPwd);
                // Any version other than V300 here is V200, since NotFind was excluded above.
                bConvert = vctVersion == EnumVCTVersion.V300
                    ? BaseFun.CLR_VctConvVctToGis3_0(StrVCTPath, strServer, strUser, strPwd, strGdb, strDataset, ref stru)
                    : BaseFun.CLR_VctConvVctToGis(StrVCTPath, strServer, strUser, strPwd, strGdb, strDataset, ref stru);
            }
            if (!bConvert)
            {
                string strMsg = string.Format("VCT文件{0}导入{1}失败", StrVCTPath, StrDesUrl);
                DebugTool.yDebugStrTime(strMsg);
                if (!m_bNoMsgBox)
                {
                    MessageBox.Show(strMsg);
                }
            }
            return bConvert;
        }
    }
}
