/*
 * Holds a statistics configuration as a tree of plain objects and moves it to and from a file.
 * StatfigSerialize is the root: it owns a Subjects list and one SubjectEx, and its static LoadFrom
 * and SaveTo hand the whole root to CommApi after rejecting a blank path. Each Subject owns its
 * processing sets (BaseExSets down to Base, Flds, Lays and Relations), its TableSets down to
 * BaseExs, its Scales, and its recalculation settings (RecalSet and RecalArea, both ending in
 * ReLays and ReFlds). The typed lists derive from CollectionBase and wrap List.Add, List.Remove
 * and a casting indexer, with Subjects adding two name lookups. All scalar properties are strings,
 * so numbers and flags must be parsed by whatever code reads them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;
using Bridador.BaseStat;

namespace Bridador.StatEngine
{
    /// <summary>
    /// 汇总配置类
    /// </summary>
    [Serializable]
    public class StatfigSerialize
    {
        #region Fields
        /// <summary>
        /// Built with the object, so Subjects is an empty list rather than null on a new instance;
        /// only the setter below can replace it, null included.
        /// </summary>
        private Subjects m_subs = new Subjects();   //专题集
        /// <summary>
        /// Also built eagerly, so SubjectEx can be read and filled without a null check on a new
        /// instance.
        /// </summary>
        private SubjectEx m_strIndex = new SubjectEx();       //专题索引对象
        #endregion
        #region Properties
        ///<summary>
        ///专题集
        /// </summary>
        public Subjects Subjects
        {
            get { return m_subs; }
            // Assigning swaps the whole list; the getter returns the live instance, so items added
            // through it change this configuration in place.
            set { m_subs = value; }
        }
        ///<summary>
        ///专题索引对象
        /// </summary>
        public SubjectEx SubjectEx
        {
            get { return m_strIndex; }
            // Same pattern as Subjects: the getter returns the live object, and assigning replaces
            // it entirely.
            set { m_strIndex = value; }
        }
        #endregion
        #region Methods

        public override string ToString()
        {
            // Returns a fixed caption instead of the type name, so anything that formats this
            // object shows that text.
            return "汇总配置";
        }

        /// <summary>
        /// 从文件中获取整体配置
        /// </summary>
        /// <param name="strPath">配置文件路径</param>
        /// <returns></returns>
        public static StatfigSerialize LoadFrom(string strPath)
        {
            // A null, empty or whitespace-only path returns null at once, so callers get the same
            // null for a bad path as for a failed read and must check for it either way.
            if (string.IsNullOrWhiteSpace(strPath))
                return null;
            // The root type is passed to CommApi, which yields an object or null; the cast below
            // throws InvalidCastException if that object is not a StatfigSerialize.
            object data = CommApi.DeSerialize(typeof(StatfigSerialize), strPath);
            if (data != null)
                return (StatfigSerialize)(data);
            return null;
        }
        /// <summary>
        /// 存储配置到文件路径
        /// </summary>
        /// <param name="statfigSerialize"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static bool SaveTo(StatfigSerialize statfigSerialize, string strPath)
        {
            // Same blank-path guard as LoadFrom: null, empty or whitespace returns false without
            // calling CommApi.
            if (string.IsNullOrWhiteSpace(strPath))
                return false;
            // The boolean comes straight from CommApi.Serialize, and the object is passed on
            // exactly as given.
            return CommApi.Serialize(statfigSerialize, strPath);
        }

        #endregion

    }
    /// <summary>
    /// 专题集
    /// </summary>
    [Serializable]
    public class Subjects
        : System.Collections.CollectionBase
    {
        public Subjects()
        {
        }
        /// <summary>
        /// 专题数据指标URL
        /// </summary>
        public string StrIndexUrl { get; set; }


        #region Methods

        public override string ToString()
        {
            return "专题集";
        }

        /// <summary>
        /// Goes through CollectionBase.List, whose validation throws ArgumentNullException for a
        /// null subject; duplicates are accepted, which is why GetBy and GetByEx can only return
        /// the first match.
        /// </summary>
        public void Add(Subject subject)
        {
            this.List.Add(subject);
        }
        public void Remove(Subject subject){
            // CollectionBase.List.Remove finds the item with Equals, which for Subject is
            // reference identity, removes only the first occurrence, and throws ArgumentException
            // when the subject is not in the list.
            this.List.Remove(subject);
        }
        public Subject this[int nIndex]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException; the cast succeeds
            // for every item that came in through the typed Add or setter.
            get { return (Subject)this.List[nIndex]; }
            // Replacing also runs CollectionBase validation, so assigning null throws instead of
            // leaving a null item that GetBy would dereference.
            set { this.List[nIndex] = value; }
        }
        /// <summary>
        /// 获取第一个匹配的专题对象
        /// </summary>
        /// <param name="strName">专题名称</param>
        /// <returns></returns>
        public Subject GetBy(string strName)
        {
            // Blank input short-circuits to null before the scan, so a subject whose Name is
            // whitespace only can never be found through this method.
            if (string.IsNullOrWhiteSpace(strName))
                return null;
            foreach (Subject sbj in this)
            {
                // String == is an exact ordinal match: "Roads" does not match "roads" or "Roads ".
                // With two subjects both named "Roads", the one added first is returned and the
                // other is never reached here.
                if (sbj.Name == strName)
                    return sbj;
            }
            return null;
        }
        public Subject GetByEx(string strDemo)
        {
            // Same scan as GetBy but on Demo, the text Subject.ToString shows, so a caption picked
            // from a display can be mapped back to its Subject; blank input returns null.
            if (string.IsNullOrWhiteSpace(strDemo))
                return null;
            foreach (Subject sbj in this)
            {
                // Exact, case-sensitive comparison; the first subject in list order with this Demo
                // wins.
                if (sbj.Demo == strDemo)
                    return sbj;
            }
            return null;
        }

        #endregion
    }
    /// <summary>
    /// 专题所以类
    /// </summary>
    [Serializable]
    public class SubjectEx
    {
        
        /// <summary>
        ///数据索引URL
        /// </summary>
        public string StrIndexUrl { get; set; }
        /// <summary>
        /// 过滤层类型（点线面）
        /// </summary>
        public string FilterLayerType { get; set; }
        /// <summary>
        /// 处理流程默认输出打印级别
        /// </summary>
        public string StrDefPrintLvl { get; set; }
        /// <summary>
        /// 专题编写目录
        /// </summary>
        public string tWrite { get; set; }
        /// <summary>
        /// 专题汇总目录
        /// </summary>
        public string tCheck { get; set; }
    }
    /// <summary>
    /// 专题类
    /// </summary>
    [Serializable]
    public class Subject
    {
        #region Constractors

        /// <summary>
        /// Name and Demo stay null, but the field initializers still create every child object, so
        /// the nested sets are never null on a new Subject.
        /// </summary>
        public Subject()
        {
        }
        public Subject(string Name, string Demo)
        {
            // The parameters share the property names, so this. is required; without it each
            // parameter would be assigned to itself and both properties would stay null.
            this.Name = Name;
            this.Demo = Demo;
        }

        #endregion
        #region Fields

        /// <summary>
        /// Each Subject gets its own fresh child objects; nothing is shared between subjects unless
        /// a setter assigns the same instance to two of them.
        /// </summary>
        private BaseExSets m_BaseEx = new BaseExSets();
        private TableSets m_Tblsets = new TableSets();
        private Scales m_Scales = new Scales();
        private RecalSet m_RecalSet = new RecalSet();
        private RecalArea m_RecalArea = new RecalArea();
        #endregion
        #region Properties

        /// <summary>
        /// 专题名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 专题写入时的中文名称
        /// </summary>
        public string FakeName { get; set; }
        /// <summary>
        /// 统计结果放置路径
        /// </summary>
        public string DestDir { get; set; }

        /// <summary>
        /// 图幅出图比例尺分母；
        /// 如果填写，则图幅线填图幅出图比例尺，但是长度单位仍然是米
        /// </summary>
        public string PrintUnit { get; set; }
        /// <summary>
        /// 专题显示名称
        /// </summary>
        public string Demo { get; set; }
        /// <summary>
        /// 2，3，4，5...
        /// 上下边线依次比左右边线大一个毫米，故0，1都代表两条左右边线增加一个毫米，
        /// 以此类推
        /// 详见RectFormat函数
        /// </summary>
        public string StrIsRect { get; set; }
        /// <summary>
        /// 就地处理是是否保留面状数据
        /// </summary>
        public string StrIsRegion { get; set; }
        /// <summary>
        /// 转换类型 1--整图转换    ;2--图线就地删伪叠加图线转换;3--不处理
        /// </summary>
        public string StrOverlayType { get; set; }
        /// <summary>
        /// 重新计算接口DLL名称
        /// </summary>
        public string RecaDllName { get; set; }
        /// <summary>
        ///重新计算接口 类名
        /// </summary>
        public string RecaClassName { get; set; }
        /// <summary>
        /// 重新计算接口 函数名
        /// </summary>
        public string RecaFunName { get; set; }

       
        /// <summary>
        /// 需要披巾操作的原始图层名称列表
        /// </summary>
        public string ClipLays { get; set; }
        /// <summary>
        /// 数据处理集合
        /// </summary>
        public BaseExSets BaseExSets
        {
            get { return m_BaseEx; }
            // Assigning replaces the whole processing tree of this subject; the getter returns the
            // live list for in-place edits.
            set { m_BaseEx = value; }
        }
        /// <summary>
        /// 专题表集
        /// </summary>
        public TableSets TableSets
        {
            get { return m_Tblsets; }
            // Same ownership rule as BaseExSets: the getter returns the live TableSets, and the
            // setter swaps it wholesale.
            set { m_Tblsets = value; }
        }
        /// <summary>
        /// 区域比例尺集合
        /// </summary>
        public Scales Scales
        {
            get { return m_Scales; }
            set { m_Scales = value; }
        }
        /// <summary>
        /// 重新生成处理配置对象
        /// </summary>
        public RecalSet RecalSet
        {
            get { return m_RecalSet; }
            set { m_RecalSet = value; }
        }
        
        /// <summary>
        /// 重新计算流程配置
        /// </summary>
        public RecalArea RecalArea
        {
            get { return m_RecalArea; }
            set { m_RecalArea = value; }
        }
        #endregion
        #region Methods

        public override string ToString()
        {
            // Returns Demo rather than Name, so a subject is shown by its display name, and null
            // when Demo was never set; GetByEx searches on this same value.
            return Demo;
        }

        #endregion
    }
    /// <summary>
    /// 比列尺集合
    /// </summary>
    [Serializable]
    public class Scales
        : System.Collections.CollectionBase
    {
        #region Methods

        /// <summary>
        /// A null Scale throws ArgumentNullException from CollectionBase validation; the same Scale
        /// instance can be added more than once.
        /// </summary>
        public void Add(Scale data)
        {
            this.List.Add(data);
        }
        /// <summary>
        /// Spelled ReMove here, unlike Remove on the other lists, but it behaves the same: first
        /// match by reference, ArgumentException when absent.
        /// </summary>
        public void ReMove(Scale data)
        {
            this.List.Remove(data);
        }
        public Scale this[int nIndex]
        {
            // Out-of-range indexes throw ArgumentOutOfRangeException from the underlying list.
            get { return (Scale)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }
    /// <summary>
    /// One scale entry whose value is kept as text in Name; the second constructor only fills Name.
    /// </summary>
    [Serializable]
    public class Scale
    {

        #region Constractors

        public Scale()
        {

        }
        public Scale(string Name)
        {
            this.Name = Name;

        }

        #endregion
        #region Properties

        /// <summary>
        /// 比例尺
        /// </summary>
        public string Name { get; set; }

        #endregion
    }

    /// <summary>
    /// 方案解析集合集
    /// </summary>
    [Serializable]
    public class BaseExSets
        : System.Collections.CollectionBase
    {

        #region Methods

        /// <summary>
        /// Each BaseExSet pairs a level string and three Process* name strings with its own Bases
        /// list; null items are rejected by CollectionBase.
        /// </summary>
        public void Add(BaseExSet data)
        {
            this.List.Add(data);
        }

        public void Remove(BaseExSet data)
        {
            // Removal is by reference and throws ArgumentException if the set is not present.
            this.List.Remove(data);
        }

        public BaseExSet this[int nIndex]
        {
            get { return (BaseExSet)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 方案解析集合对象
    /// </summary>
    [Serializable]
    public class BaseExSet
    {

        #region Constractors

        public BaseExSet()
        {

        }


        #endregion
        #region Fields

        /// <summary>
        /// Created up front so Bases is an empty list rather than null until items are added or the
        /// setter replaces it.
        /// </summary>
        private Bases m_Bases = new Bases();

        #endregion
        #region Properties

        /// <summary>
        /// 统计级别
        /// </summary>
        public string BaseEx { get; set; }
        /// <summary>
        /// 数据处理流程接口DLL文件路径
        /// </summary>
        public string ProcessDllName { get; set; }

        /// <summary>
        /// 数据处理流程接口DLL类名
        /// </summary>
        public string ProcessClassName { get; set; }

        /// <summary>
        /// 数据处理流程接口DLL函数名
        /// </summary>
        public string ProcessFunName { get; set; }
        /// <summary>
        /// 数据处理配置实体定义
        /// </summary>
        public Bases Bases
        {
            get { return m_Bases; }
            set { m_Bases = value; }
        }

        #endregion
    }

    /// <summary>
    /// 数据处理配置实体定义
    /// </summary>
    [Serializable]
    public class Bases
        : System.Collections.CollectionBase
    {
        /// <summary>
        /// Besides its Base items, this list object carries one string of its own, the Base
        /// property, which belongs to the whole list and not to any single item.
        /// </summary>
        public Bases()
        {


        }
        #region Properties

        /// <summary>
        /// 处理级别
        /// </summary>
        public string Base { get; set; }

        #endregion


        #region Methods

        public void Add(Base data)
        {
            // Null throws ArgumentNullException; duplicates are kept in insertion order.
            this.List.Add(data);
        }

        public void Remove(Base data)
        {
            this.List.Remove(data);
        }

        public Base this[int nIndex]
        {
            // Cast to Base; an index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return (Base)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 数据处理配置实体
    /// </summary>
    [Serializable]
    public class Base
    {

        #region Constractors

        public Base()
        {

        }


        #endregion
        #region Fields

        /// <summary>
        /// Flds and Lays are independent lists of one Base; each Lay in Lays carries its own
        /// Relations list, so relations are kept per layer rather than per Base.
        /// </summary>
        private Flds m_Flds = new Flds();
        private Lays m_Lays = new Lays();

        #endregion
        #region Properties

        /// <summary>
        /// 处理名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 定制库文件
        /// </summary>
        public string LibName { get; set; }

        /// <summary>
        /// 定制类名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 定制函数名
        /// </summary>
        public string FunName { get; set; }

        /// <summary>
        /// 原始字段体集
        /// </summary>
        public Flds Flds
        {
            get { return m_Flds; }
            set { m_Flds = value; }
        }

        /// <summary>
        /// 原始图层集
        /// </summary>
        public Lays Lays
        {
            get { return m_Lays; }
            set { m_Lays = value; }
        }
        #endregion

    }

    /// <summary>
    /// 统计表集合
    /// </summary>
    [Serializable]
    public class TableSets
        : System.Collections.CollectionBase
    {
        /// <summary>
        /// StrBaseEx lives on the list object, so it is one value shared by all TableSet items
        /// inside it.
        /// </summary>
        public TableSets()
        {
        }

        #region Properties

        /// <summary>
        /// 分解区域
        /// </summary>
        public string StrBaseEx { get; set; }


        #endregion

        #region Methods

        public void Add(TableSet data)
        {
            // Null TableSet items are rejected by CollectionBase validation; order of addition is
            // kept.
            this.List.Add(data);
        }

        public void Remove(TableSet data)
        {
            this.List.Remove(data);
        }

        public TableSet this[int nIndex]
        {
            // Cast to TableSet; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (TableSet)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion


    }

    /// <summary>
    /// 统计表配置实体
    /// </summary>
    [Serializable]
    public class TableSet
    {

        #region Constractors

        public TableSet()
        {

        }


        #endregion
        #region Fields

        /// <summary>
        /// Created with the object so BaseExs is an empty list rather than null on a new TableSet.
        /// </summary>
        private BaseExs m_Bases = new BaseExs();

        #endregion
        #region Properties

        /// <summary>
        /// 质检
        /// </summary>
        public string tCheck { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public string bStat { get; set; }

        /// <summary>
        /// 是否必须统计
        /// </summary>
        public string MustStat { get; set; }

        /// <summary>
        /// 分级字段名
        /// </summary>
        public string sGrade { get; set; }

        /// <summary>
        /// 统计表名
        /// </summary>
        public string StatTbl { get; set; }
        /// <summary>
        /// 统计表表名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string Where { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// 是否可见
        /// </summary>
        public string Visible { get; set; }

        /// <summary>
        /// 统计表数据处理DLL路径
        /// </summary>
        public string ProcessDllName { get; set; }

        /// <summary>
        ///统计表数据处理DLL类名
        /// </summary>
        public string ProcessClassName { get; set; }

        /// <summary>
        /// 统计表数据处理DLL函数名
        /// </summary>
        public string ProcessFunName { get; set; }

        /// <summary>
        /// 质检条件接口DLL文件路径
        /// </summary>
        public string CheckPreconditionDllName { get; set; }

        /// <summary>
        /// 质检条件接口DLL类名
        /// </summary>
        public string CheckPreconditionProcessClassName { get; set; }

        /// <summary>
        /// 质检条件接口DLL函数名
        /// </summary>
        public string CheckPreconditionProcessFunName { get; set; }
        /// <summary>
        /// 质检条件接口入口参数
        /// </summary>
        public string CheckPreconditionParams { get; set; }
        /// <summary>
        /// 业务约定语句
        /// </summary>
        public BaseExs BaseExs
        {
            // The getter returns the live BaseExs list of this table; assigning replaces it for
            // this TableSet only.
            get { return m_Bases; }
            set { m_Bases = value; }
        }

        #endregion
    }

   /// <summary>
   /// 业务约定语句集合
   /// </summary> 
    [Serializable]
    public class BaseExs
        : System.Collections.CollectionBase
    {
        /// <summary>
        /// Like Bases, this list also carries one string of its own, BaseEx, beside its items; that
        /// property and the item type share the name BaseEx.
        /// </summary>
        public BaseExs()
        {

        }
        #region Properties

        /// <summary>
        /// 业务约定
        /// </summary>
        public string BaseEx { get; set; }


        #endregion

        #region Methods

        public void Add(BaseEx data)
        {
            // Null throws ArgumentNullException; the same BaseEx may appear more than once.
            this.List.Add(data);
        }

        public void Remove(BaseEx data)
        {
            this.List.Remove(data);
        }


        public BaseEx this[int nIndex]
        {
            // Cast to BaseEx; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (BaseEx)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 业务约定
    /// </summary>
    [Serializable]
    public class BaseEx
    {
        /// <summary>
        /// Name and BaseName start null; the type holds only these two strings and no behavior.
        /// </summary>
        public BaseEx()
        {
        }

        /// <summary>
        /// 关联字段
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 关联集
        /// </summary>
        public string BaseName { get; set; }


    }

    /// <summary>
    /// 数据处理中的字段集合
    /// </summary>
    [Serializable]
    public class Flds
        : System.Collections.CollectionBase
    {
        #region Methods

        public Flds()
        {

        }

        /// <summary>
        /// Null Fld items are rejected; a field name may appear twice because nothing checks Name
        /// for duplicates.
        /// </summary>
        public void Add(Fld data)
        {
            this.List.Add(data);
        }

        public void Remove(Fld data)
        {
            this.List.Remove(data);
        }

        public Fld this[int nIndex]
        {
            // Cast to Fld; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (Fld)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 数据处理中的字段
    /// </summary>
    [Serializable]
    public class Fld
    {
        /// <summary>
        /// Type, tLen and tPointLen are all strings, so a length of 10 with 2 decimals is held as
        /// "10" and "2" and must be parsed by the code that reads them.
        /// </summary>
        public Fld()
        {
        }

        #region Properties

        /// <summary>
        /// 数据处理字段名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 字段中文名称
        /// </summary>
        public string Demo { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public string tLen { get; set; }

        /// <summary>
        /// 小数点位数
        /// </summary>
        public string tPointLen { get; set; }

        #endregion
    }

    /// <summary>
    /// 数据处理原始图层集合
    /// </summary>
    [Serializable]
    public class Lays
        : System.Collections.CollectionBase
    {
        public Lays()
        {
        }

        #region Methods

        /// <summary>
        /// Null Lay items are rejected; duplicates are not checked, by reference or by Name.
        /// </summary>
        public void Add(Lay data)
        {
            this.List.Add(data);
        }

        public void Remove(Lay data)
        {
            this.List.Remove(data);
        }

        public Lay this[int nIndex]
        {
            // Cast to Lay; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (Lay)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }
    /// <summary>
    /// 数据处理的原始图层实体
    /// </summary>
    [Serializable]
    public class Lay
    {

        #region Constractors

        public Lay()
        {

        }


        #endregion
        #region Fields

        /// <summary>
        /// Each Lay owns its Relations list from construction, so relations can be added without a
        /// null check.
        /// </summary>
        private Relations m_Relations = new Relations();

        #endregion
        #region Properties

        /// <summary>
        /// 图层英文名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 图层中文名
        /// </summary>
        public string Demo { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 转换后的图层名
        /// </summary>
        public string SqlName { get; set; }

        /// <summary>
        /// 关系实体集
        /// </summary>
        public Relations Relations
        {
            get { return m_Relations; }
            set { m_Relations = value; }
        }

        #endregion
    }
    /// <summary>
    /// 关系实体集
    /// </summary>
    [Serializable]
    public class Relations
        : System.Collections.CollectionBase
    {

        public Relations()
        {

        }



        #region Methods

        /// <summary>
        /// A Relation holds only FromFldName and ToFldName strings, so this list is plain data with
        /// no lookup of its own.
        /// </summary>
        public void Add(Relation data)
        {
            this.List.Add(data);
        }

        public void Remove(Relation data)
        {
            // Removal is by reference and throws ArgumentException if the relation is not in the
            // list.
            this.List.Remove(data);
        }

        public Relation this[int nIndex]
        {
            get { return (Relation)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }
    /// <summary>
    /// 以字段或区域为关联单位的对象
    /// </summary>
    [Serializable]
    public class Relation
    {
        /// <summary>
        /// 源字段名
        /// </summary>
        public string FromFldName { get; set; }

        /// <summary>
        /// 套叠后字段名
        /// </summary>
        public string ToFldName { get; set; }
    }
    /// <summary>
    /// 重新计算对象
    /// </summary>
    [Serializable]
    public class RecalSet
    {

        #region Constractors

        public RecalSet()
        {

        }


        #endregion

        #region Fields

        /// <summary>
        /// This ReLays is separate from the one inside RecalComm; editing one leaves the other as
        /// is.
        /// </summary>
        private ReLays m_ReLays = new ReLays();       //需要重新计算的图层集合

        #endregion
        #region Properties

        /// <summary>
        /// 需要重新计算的图层集合
        /// </summary>
        public ReLays ReLays
        {
            get { return m_ReLays; }
            set { m_ReLays = value; }
        }

        #endregion

    }

    /// <summary>
    /// 需要重新计算的图层集合
    /// </summary>
    [Serializable]
    public class ReLays
        : System.Collections.CollectionBase
    {
        public ReLays()
        {

        }
        #region Methods

        public void Add(ReLay data)
        {
            // Null ReLay items are rejected by CollectionBase validation; order of addition is
            // kept.
            this.List.Add(data);
        }

        public void Remove(ReLay data)
        {
            this.List.Remove(data);
        }

        public ReLay this[int nIndex]
        {
            // Cast to ReLay; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (ReLay)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 需要重新计算的图层
    /// </summary>
    [Serializable]
    public class ReLay
    {

        #region Constractors

        public ReLay()
        {

        }


        #endregion
        #region Fields

        /// <summary>
        /// Created up front so ReFlds is an empty list rather than null on a new ReLay.
        /// </summary>
        private ReFlds m_ReFlds = new ReFlds();

        #endregion
        #region Properties

        /// <summary>
        /// 图层英文名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 图层中文名
        /// </summary>
        public string Demo { get; set; }

        /// <summary>
        /// 需要重新计算的字段集合
        /// </summary>
        public ReFlds ReFlds
        {
            get { return m_ReFlds; }
            set { m_ReFlds = value; }
        }

        #endregion
    }

    /// <summary>
    /// 需要重新计算的字段集合
    /// </summary>
    [Serializable]
    public class ReFlds
        : System.Collections.CollectionBase
    {
        public ReFlds()
        {

        }
        #region Methods

        public void Add(ReFld data)
        {
            // Null ReFld items are rejected; duplicate field names are not checked.
            this.List.Add(data);
        }

        public void Remove(ReFld data)
        {
            this.List.Remove(data);
        }

        public ReFld this[int nIndex]
        {
            // Cast to ReFld; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (ReFld)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 需要重新计算的字段
    /// </summary>
    [Serializable]
    public class ReFld
    {

        #region Properties

        /// <summary>
        /// 字段名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 计算面积字段
        /// </summary>
        public string MpArea { get; set; }

        #endregion
    }
    /// <summary>
    /// Groups a subject's two recalculation settings, a list of RecalSpecial entries and a single
    /// RecalComm, both created with the object so neither starts null.
    /// </summary>
    [Serializable]
    public class RecalArea
    {
        #region Constractors

        public RecalArea()
        {

        }

        #endregion

        #region Fields

        /// <summary>
        /// List of special-area entries; empty by default.
        /// </summary>
        private RecalSpecials m_ReSpecials = new RecalSpecials();	//特殊区域重新计算配置
        /// <summary>
        /// A single RecalComm instance, not a list; it carries its own ReLays.
        /// </summary>
        private RecalComm m_RecaComms = new RecalComm();            //通用重新计算配置
        #endregion
        #region Properties

        /// <summary>
        /// 特殊区域重新计算配置
        /// </summary>
        public RecalSpecials RecalSpecials
        {
            get { return m_ReSpecials; }
            set { m_ReSpecials = value; }
        }
        /// <summary>
        /// 通用重新计算配置
        /// </summary>
        public RecalComm RecalComm
        {
            get { return m_RecaComms; }
            set { m_RecaComms = value; }
        }
        #endregion
    }

    /// <summary>
    /// 特殊区域重新计算配置
    /// </summary>
    [Serializable]
    public class RecalSpecials
        : System.Collections.CollectionBase
    {
        public RecalSpecials()
        {
        }
        #region Methods

        public void Add(RecalSpecial data)
        {
            // Null RecalSpecial items are rejected by CollectionBase validation.
            this.List.Add(data);
        }

        public void Remove(RecalSpecial data)
        {
            this.List.Remove(data);
        }

        public RecalSpecial this[int nIndex]
        {
            // Cast to RecalSpecial; an out-of-range index throws ArgumentOutOfRangeException.
            get { return (RecalSpecial)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }

    /// <summary>
    /// 特殊区域重新计算
    /// </summary>
    [Serializable]
    public class RecalSpecial
    {
        /// <summary>
        /// Holds only the three Reca name strings, with no layer list of its own, unlike RecalComm.
        /// </summary>
        public RecalSpecial()
        {


        }
        #region Fields

        /// <summary>
        /// 重新计算接口DLL名称
        /// </summary>
        public string RecaDllName { get; set; }
        /// <summary>
        /// 重新计算接口 类名
        /// </summary>
        public string RecaClassName { get; set; }
        /// <summary>
        /// 重新计算接口 函数名
        /// </summary>
        public string RecaFunName { get; set; }
        #endregion
    }
    /// <summary>
    /// 通用重新计算配置
    /// </summary>
    [Serializable]
    public class RecalComms
        : System.Collections.CollectionBase
    {
        #region Methods

        /// <summary>
        /// Same wrapper pattern as the other lists, holding RecalComm items.
        /// </summary>
        public RecalComms()
        {


        }
        public void Add(RecalComm data)
        {
            // Null items are rejected; removal below is by reference and throws ArgumentException
            // when absent.
            this.List.Add(data);
        }

        public void Remove(RecalComm data)
        {
            this.List.Remove(data);
        }

        public RecalComm this[int nIndex]
        {
            get { return (RecalComm)this.List[nIndex]; }
            set { this.List[nIndex] = value; }
        }

        #endregion
    }
    /// <summary>
    /// Carries the same three Reca name strings found on Subject and RecalSpecial, plus its own
    /// list of layers to recalculate.
    /// </summary>
    [Serializable]
    public class RecalComm
    {
        #region Constractors

        public RecalComm()
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Its own ReLays, independent of RecalSet.ReLays; created with the object so it is never
        /// null on a new instance.
        /// </summary>
        private ReLays m_ReLays = new ReLays();                 //需要重新计算的图层集合

        #endregion
        #region Properties

        /// <summary>
        /// 重新计算接口DLL名称
        /// </summary>
        public string RecaDllName { get; set; }
        /// <summary>
        /// 重新计算接口 类名
        /// </summary>
        public string RecaClassName { get; set; }
        /// <summary>
        /// 重新计算接口 函数名
        /// </summary>
        public string RecaFunName { get; set; }
        /// <summary>
        /// 需要重新计算的图层集合
        /// </summary>
        public ReLays ReLays
        {
            get { return m_ReLays; }
            // Assigning replaces this layer list only; the getter returns the live list for
            // in-place edits.
            set { m_ReLays = value; }
        }

        #endregion

    }



}
