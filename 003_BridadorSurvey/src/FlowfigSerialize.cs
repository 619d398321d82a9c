/*
 * Defines a serializable flow configuration whose root object holds an id counter, an edit value,
 * a collection of nodes and a collection of transitions. Each node also carries its own collection
 * of check items. Every collection is a typed wrapper over CollectionBase, and its indexer casts
 * the stored object back to the element type. LoadFrom and SaveTo hand the whole tree to
 * SurveyCommonOper to read it from a path or write it to one, and both refuse a blank path before
 * making that call. Transition names its endpoints by string ids, the same type as a node's Id,
 * while its own Id is an int.
 */
using System;
using System.Collections.Generic;
using Bridador.MGBaseSurvey;
using System.Xml.Serialization;

namespace Bridador.Survey
{
    /// <summary>
    /// Root of the configuration; field initializers create both collections, so a new instance
    /// starts with two empty collections rather than null.
    /// </summary>
    [Serializable]
    public class FlowfigSerialize
    {
        /// <summary>
        /// ID号，便于子节点追踪父节点
        /// </summary>
        public int MaxId { get; set; }

        public int Edit { get; set; }

        /// <summary>
        /// 节点的集合
        /// </summary>
        public Activities Activities
        {
            get { return m_activities; }
            // The setter stores whatever it gets, including null, which replaces the initial empty
            // collection.
            set { m_activities = value; }
        }

        /// <summary>
        /// 图形间的关系
        /// </summary>
        public Transitions Transitions
        {
            get { return m_transitions; }
            set { m_transitions = value; }
        }

        public override string ToString()
        {
            return "主建库流程配置";
        }

        #region 反序列化和序列化

        /// <summary>
        /// Returns null without reading for a null, empty or whitespace path, and also when
        /// DeSerialize gives back null; a non-null result of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static FlowfigSerialize LoadFrom(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                return null;
            }
            object objValue = SurveyCommonOper.DeSerialize(typeof(FlowfigSerialize), strPath);
            if (objValue != null)
            {
                return (FlowfigSerialize)objValue;
            }
            return null;
        }

        /// <summary>
        /// A blank path yields false without calling Serialize; otherwise the result of Serialize
        /// is returned unchanged, and a null configuration is passed through as it is.
        /// </summary>
        public static bool SaveTo(FlowfigSerialize statfigSerialize, string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                return false;
            }

            return SurveyCommonOper.Serialize(statfigSerialize, strPath);
        }

        #endregion

        private Activities m_activities = new Activities();

        private Transitions m_transitions = new Transitions();
    }
    /// <summary>
    /// 控件的集合
    /// </summary>
    [Serializable]
    public class Activities : System.Collections.CollectionBase
    {
        public override string ToString()
        {
            return "流程节点集合";
        }
        #region 方法集

        /// <summary>
        /// CollectionBase keeps duplicates, so adding the same node twice stores it twice; it
        /// rejects null with ArgumentNullException.
        /// </summary>
        public void Add(Activitie activitie)
        {
            List.Add(activitie);
        }

        public void Remove(Activitie activitie)
        {
            // Matching uses Equals, which Activitie does not override, so only the same instance
            // is removed, first occurrence only; CollectionBase throws ArgumentException when the
            // item is absent.
            List.Remove(activitie);
        }

        #endregion

        #region 索引器

        public Activitie this[int nIndex]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            get { return (Activitie)List[nIndex]; }
            set { List[nIndex] = value; }
        }
        #endregion
    }
    /// <summary>
    /// 实际控件描述
    /// </summary>
    [Serializable]
    public class Activitie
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

        //是否存在父节点
        public int ExistsParentNode { get; set; }

        //是否存在子节点
        public int ExistsChildNode { get; set; }

        //R
        public int nRColor { get; set; }
        //G
        public int nGColor { get; set; }
        //B
        public int nBColor { get; set; }

        public double xpos { get; set; }

        public double ypos { get; set; }

        public CheckItems CheckItems
        {
            get { return m_checkItems; }
            set { m_checkItems = value; }
        }
        /// <summary>
        /// Initialized here so a freshly created node has an empty check-item list rather than
        /// null.
        /// </summary>
        private CheckItems m_checkItems = new CheckItems();
    }

    /// <summary>
    /// 检查项集合
    /// </summary>
    [Serializable]
    public class CheckItems : System.Collections.CollectionBase
    {
        public override string ToString()
        {
            return "检查项";
        }
        #region 方法集

        public void Add(CheckItem checkItem)
        {
            List.Add(checkItem);
        }

        public void Remove(CheckItem checkItem)
        {
            List.Remove(checkItem);
        }

        #endregion

        #region 索引器

        public CheckItem this[int nIndex]
        {
            get { return (CheckItem)List[nIndex]; }
            set { List[nIndex] = value; }
        }
        #endregion
    }
    /// <summary>
    /// One check item; CheckName and CheckCode are independent strings with no link enforced here.
    /// </summary>
    [Serializable]
    public class CheckItem
    {
        public string CheckName { get; set; }

        public string CheckCode { get; set; }
    }

    /// <summary>
    /// 序列化集合
    /// </summary>
    [Serializable]
    public class Transitions : System.Collections.CollectionBase
    {
        public override string ToString()
        {
            return "流程流向关系";
        }
        #region 方法集

        /// <summary>
        /// Same rules as the other collections: duplicates are kept, null is rejected and removal
        /// is by reference.
        /// </summary>
        public void Add(Transition transition)
        {
            List.Add(transition);
        }

        public void Remove(Transition transition)
        {
            List.Remove(transition);
        }

        #endregion

        #region 索引器

        public Transition this[int nIndex]
        {
            get { return (Transition)List[nIndex]; }
            set { List[nIndex] = value; }
        }
        #endregion
    }
    /// <summary>
    ///序列化类型
    /// </summary>
    [Serializable]
    public class Transition
    {
        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 开始
        /// </summary>
        public string FromId { get; set; }

        /// <summary>
        /// 结束
        /// </summary>
        public string ToId { get; set; }

        /// <summary>
        /// 箭头方向
        /// </summary>
        public string Type { get; set; }

        //R
        public int nRColor { get; set; }
        //G
        public int nGColor { get; set; }
        //B
        public int nBColor { get; set; }

    }
}
