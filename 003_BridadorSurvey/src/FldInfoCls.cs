/*
 * A plain data holder with four read/write properties (code, name, code dictionary type and a
 * flag), each backed by a private field with no checks, so values go in and come out exactly as
 * they were set.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseClrCls;
using Bridador.BaseDC;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// 地类赋值字段
    /// </summary>
    public class FldInfoCls
    {
        //编码
        private string strCode;
        //名称
        private string strName;
        //编码字典类型
        private string strCodeType;
        //0:代表更新;1代表添加字段;2代表添加表头
        private int nflg = 0;
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get
            {
                return strCode;
            }
            set
            {
                strCode = value;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return strName;
            }
            set
            {
                strName = value;
            }
        }
        /// <summary>
        /// 编码字典类型
        /// </summary>
        public string CodeType
        {
            get
            {
                return strCodeType;
            }
            set
            {
                strCodeType = value;
            }
        }
        /// <summary>
        /// 0:代表更新;1代表添加字段;2代表添加表头
        /// </summary>
        public int Flg
        {
            get
            {
                return nflg;
            }
            set
            {
                // No range check is made: any int, including values other than the 0, 1 and 2
                // described above, is stored as given, and a new instance reads 0 until it is set.
                nflg = value;
            }
        }
    }
}
