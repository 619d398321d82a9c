/*
 * Wraps one string list, which stays null in a default instance.
 */
using System.Collections.Generic;

namespace Bridador.BaseStat
{
    public struct TblLayRelation
    {
        public List<string> TblReLay;
    }
}
