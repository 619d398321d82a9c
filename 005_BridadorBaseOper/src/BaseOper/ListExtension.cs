/*
 * Adds an extension method that treats a null collection and a collection whose Count is zero the
 * same way, so callers need only one check.
 */
using System.Collections.Generic;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 集合的扩展方法
    /// </summary>
    public static class ListExtension
    {
        /// <summary>
        /// 集合为null或没有元素
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> lst)
        {
            return lst == null || lst.Count == 0;
        }
    }
}
