/*
 * Holds one node's properties in memory with the same string fields as Activitie, but with one
 * Color in place of three channel integers and a dictionary of check items.
 */
using Bridador.DataCheck;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Bridador.Survey
{
    /// <summary>
    /// 节点属性
    /// </summary>
    public class NodeAttribute
    {
        public string Id { get; set; }

        //节点名字
        public string Name { get; set; }


        //节点类型
        public string Type { get; set; }

        //动态库名称
        public string LibName { get; set; }

        //类名
        public string ClassName { get; set; }

        //方法名
        public string FunName { get; set; }

        //渐变颜色
        public System.Drawing.Color GradientColor { get; set; }

        //是否存在父节点
        public int ExistsParentNode { get; set; }

        //是否存在子节点
        public int ExistsChildNode { get; set; }

        /// <summary>
        /// Starts empty for each instance; calling Add with a key already present throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<string, string> DicCheckItem = new Dictionary<string, string>();
    }
}
