/*
 * Pairs two string lists, and both stay null in a default instance.
 */
using System.Collections.Generic;

namespace Bridador.BaseStat
{
    //外部与外部表的关联关系
    public struct BaseExRelatioOut
    {
        public List<string> BaseExTableList;
        public List<string> BaseTableList;
    }

}
