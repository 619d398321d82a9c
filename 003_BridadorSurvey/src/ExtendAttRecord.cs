using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    /// <summary>
    /// 一个图元在某扩展属性表中的记录
    /// </summary>
    public class ExtendAttRecord
    {
        /// <summary>扩展属性表(对象类)名</summary>
        public string strObjName = null;

        /// <summary>记录在扩展属性表中的OID，0 为尚未写入</summary>
        public long objOID = 0;

        /// <summary>保存时追加、更新或不动</summary>
        public EnumAttAppendOrUpdate enumAttAppendOrUpdate = EnumAttAppendOrUpdate.None;

        /// <summary>属性记录</summary>
        public Record record = null;
    }
}
