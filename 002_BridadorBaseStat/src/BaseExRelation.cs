/*
 * Wraps one string list, which stays null in a default instance.
 */
using System.Collections.Generic;

namespace Bridador.BaseStat
{
    //专项关联表
    public struct BaseExRelation
    {
        public List<string> BaseExBase;
    }

}
