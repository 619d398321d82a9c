/*
 * Names the VCT version read from a file header, with NotFind as zero.
 */
namespace Bridador.BaseArcFileGDB
{
    /// <summary>
    /// VCT文件的版本(按文件头判断)
    /// </summary>
    public enum EnumVCTVersion
    {
        /// <summary>不是VCT文件或未判断出版本</summary>
        NotFind = 0,
        V200,
        V300
    }
}
