/*
 * Lets the UI preview a VCT file before importing it. GetVctBasicInfo reads only the header
 * sections through VctReader. It turns each layer into a VctLayerBasicInfo with the class name
 * that an import without a configuration and without a prefix would use.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BridadorBaseClrCls;

namespace Bridador.BaseArcFileGDB
{
    /// <summary>
    /// VCT中一个图层的基本信息
    /// </summary>
    public class VctLayerBasicInfo
    {
        /// <summary>VCT表名</summary>
        public string TableName { get; set; }
        /// <summary>要素代码</summary>
        public string FeatureCode { get; set; }
        /// <summary>Point/Line/Polygon/Annotation</summary>
        public string GeometryType { get; set; }
        /// <summary>导入后的类名</summary>
        public string SFeatureClsName { get; set; }
    }

    /// <summary>
    /// VCT导入前的查看
    /// </summary>
    public class ImportData
    {
        private readonly bool m_bNoMsgBox;

        /// <param name="bNoMsgBox">读文件失败时不弹提示</param>
        public ImportData(bool bNoMsgBox)
        {
            // The flag only controls the message box; the null result on a read failure is the
            // same either way.
            m_bNoMsgBox = bNoMsgBox;
        }

        /// <summary>
        /// VCT各图层的表名、要素代码、几何类型和批量导入(VctToMapGis2：无前缀、按表名)后的类名；读不出为null
        /// </summary>
        public List<VctLayerBasicInfo> GetVctBasicInfo(string strVctPath)
        {
            // Zone stripping is off and only the Head, FeatureCode and TableStructure sections are
            // read, so objects and attribute rows are never parsed.
            VctReader reader = VctReader.Read(strVctPath, false, true);
            if (reader == null)
            {
                if (!m_bNoMsgBox)
                {
                    MessageBox.Show(string.Format("读VCT文件{0}失败", strVctPath));
                }
                return null;
            }
            List<VctLayerBasicInfo> lstInfo = new List<VctLayerBasicInfo>();
            foreach (VctLayer lyr in reader.lstLayer)
            {
                // With no configuration and an empty prefix, ClsName gives back the table name.
                // GeometryType is null for a layer that appears only in the table structure, and
                // empty when its feature-code line has fewer than three fields.
                lstInfo.Add(new VctLayerBasicInfo
                {
                    TableName = lyr.strTableName,
                    FeatureCode = lyr.strCode,
                    GeometryType = lyr.strKind,
                    SFeatureClsName = VctReader.ClsName(lyr, null, "")
                });
            }
            return lstInfo;
        }
    }
}
