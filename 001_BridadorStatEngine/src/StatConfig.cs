/*
 * Loads the deserialized Stat.xml configuration and answers lookups over it: subjects, their table
 * sets, smart-table (BaseEx) sets, bases, layers, fields and recalculation settings. A constructor
 * or SetStatConfig reads the file through CommApi.DeSerialize into m_StatfigSeri. The static
 * m_statCfg holds the instance that GetStatCfg hands out, and GetStatCfg builds it lazily from the
 * frame config path when it is null. The path constructors, once they find the file, and the
 * StatfigSerialize constructor store themselves in m_statCfg, so the latest such instance becomes
 * the shared one. Most queries take a Subject found by a GetSubject variant and fill
 * caller-supplied ref lists or dictionaries. Their bool result mostly reports bad arguments rather
 * than whether anything matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseStat;
using Bridador.ServerDebugOper;
using System.Collections;
using Bridador.BaseOper;




namespace Bridador.StatEngine
{
    /// <summary>
    /// Stat.xml的反序列化的配置类的实例的类
    /// </summary>
    public class StatConfig
    {
        /// <summary>
        /// Stat.xml的反序列化的配置类的实例
        /// </summary>
        public StatfigSerialize m_StatfigSeri;

        /*--------------------------------------------------
        Purpose:	构造函数 
        Returns:	配置类的一个实例 

        --------------------------------------------------*/
        /// <summary>
        /// 构造函数 
        /// </summary>
        public StatConfig()
        {
      
        }

        /*--------------------------------------------------
        Purpose:	构造函数 
        Params:	strMainConfigPath(string)：配置文件路径 
        Returns:	配置类的一个实例 

        --------------------------------------------------*/
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="strMainConfigPath">配置文件路径 </param>
         public StatConfig(string strMainConfigPath)
        {
            // A blank or null path is only logged. m_StatfigSeri stays null and the shared
            // instance is left as it was, so later queries that test m_StatfigSeri return false.
            if (string.IsNullOrWhiteSpace(strMainConfigPath))
            {
                BaseServerDebug.yDebugStrTime("主配置文件路径错误：" + strMainConfigPath);
            }
            else
            {
                string strCfgFile = "";

                // The file is looked up in the _secondfun_ subfolder of the main path with a
                // hard-coded backslash separator. For example, "D:\cfg" becomes
                // "D:\cfg\_secondfun_\Stat.xml"; a trailing backslash on the input gives a doubled
                // separator.
                strCfgFile = strMainConfigPath + @"\_secondfun_\Stat.xml";
               
                // File.Exists returns false both for a missing file and for a path it cannot
                // check. In either case only a log line is written, no exception escapes, and the
                // instance stays unloaded.
                if (!System.IO.File.Exists(strCfgFile))
                {
                    BaseServerDebug.yDebugStrTime("没有找到路径：" + strCfgFile);
                }
                else
                {
                    // The 'as' cast yields null if the deserializer returns another type. The
                    // instance is still published as the shared configuration on the next line,
                    // with a null m_StatfigSeri.
                    m_StatfigSeri = CommApi.DeSerialize(typeof(StatfigSerialize), strCfgFile) as StatfigSerialize;
                    // Publishing here means that constructing another StatConfig from any path
                    // replaces what GetStatCfg returns for all later callers, not just for the
                    // code that built it.
                    m_statCfg = this;
                }
            }
        }

        /*--------------------------------------------------
        Purpose:	构造函数 
        Params:	strMainConfigPath(string)：配置文件路径 ,statXmlPath(string)：配置文件绝对路径，如果不为空，则先解析该路径下的配置文件：
                如果配置文件不存在，则解析strMainConfigPath路径下的配置文件
        Returns:	配置类的一个实例 

        --------------------------------------------------*/
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="strMainConfigPath">配置文件路径 </param>
        /// <param name="statXmlPath">配置文件绝对路径，如果不为空，则先解析该路径下的配置文件：
        /// 如果配置文件不存在，则解析strMainConfigPath路径下的配置文件</param>
        public StatConfig(string strMainConfigPath, string statXmlPath)
        {
            // The constructor gives up at once only when both paths are blank; one usable path is
            // enough to go on.
            if (string.IsNullOrWhiteSpace(strMainConfigPath) && string.IsNullOrWhiteSpace(statXmlPath))
            {
                BaseServerDebug.yDebugStrTime("主配置文件路径错误：" + strMainConfigPath);
            }
            else
            {
                string strCfgFile = "";
                // statXmlPath wins when it names an existing file; otherwise the main path's
                // _secondfun_ location is used. Example: a blank statXmlPath with main "D:\cfg"
                // gives "D:\cfg\_secondfun_\Stat.xml". A blank main path with a missing
                // statXmlPath gives just "\_secondfun_\Stat.xml", which then goes to the not-found
                // branch unless such a file exists.
                if (!string.IsNullOrWhiteSpace(statXmlPath) && System.IO.File.Exists(statXmlPath))
                {
                    strCfgFile = statXmlPath;
                }
                else
                {
                    strCfgFile = strMainConfigPath + @"\_secondfun_\Stat.xml";
                }

                // The existence check is repeated because the fallback path built above has not
                // been tested yet.
                if (!System.IO.File.Exists(strCfgFile))
                {
                    BaseServerDebug.yDebugStrTime("没有找到路径：" + strCfgFile);
                }
                else
                {
                    // Same deserialize-and-publish step as the single-path constructor. A type
                    // mismatch still publishes the instance with a null m_StatfigSeri.
                    m_StatfigSeri = CommApi.DeSerialize(typeof(StatfigSerialize), strCfgFile) as StatfigSerialize;
                    m_statCfg = this;
                }
            }
        }

        /*--------------------------------------------------
        Purpose:	构造函数 
        Params:	StatfigSeri(StatfigSerialize)：反序列化的配置类实例 
        Returns:	配置类的一个实例 

        --------------------------------------------------*/
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="StatfigSeri">反序列化的配置类实例 </param>
        public StatConfig(StatfigSerialize StatfigSeri)
        {
            // Wraps an already deserialized configuration without touching the file system. A null
            // argument is stored as it is, and the instance still becomes the shared one.
            m_StatfigSeri = StatfigSeri;
            m_statCfg = this;
        }

        /*--------------------------------------------------
        Purpose:	通过配置文件路径设置配置类实例 
        Params:	strStatCfgPath(string)：配置文件路径 
        Returns:	

        --------------------------------------------------*/
        /// <summary>
        /// 配置文件路径 
        /// </summary>
        /// <param name="strStatCfgPath"></param>
        public static void SetStatConfig(string strStatCfgPath)
        {
            // A null, empty or missing path clears the shared instance, so the next GetStatCfg
            // call rebuilds it from the frame config path instead.
            if (string.IsNullOrEmpty(strStatCfgPath) || !System.IO.File.Exists(strStatCfgPath))
            {
                m_statCfg = null;
            }
            else
            {
                // Deserialization uses the same CommApi call as the constructors. The new
                // StatConfig's constructor already sets m_statCfg, and the assignment below stores
                // that same object again.
                StatfigSerialize statfigSeri = CommApi.DeSerialize(typeof(StatfigSerialize), strStatCfgPath) as StatfigSerialize;
                               
                m_statCfg = new StatConfig(statfigSeri);
            }
        }

        /// <summary>
        /// 通过直接配置文件构造配置类
        /// </summary>
        /// <returns>返回配置类实例</returns>
        public static StatConfig GetStatCfg()
        {
            // The frame config path is requested only when nothing has been set. If that load
            // fails, the new instance is still stored, with m_StatfigSeri null. It then stays
            // cached, and later calls do not retry until SetStatConfig clears it.
            if (m_statCfg == null)
            {
                m_statCfg = new StatConfig(BaseOperate.GetFrameConfigPath());
            }
            return m_statCfg;
        }


        /*--------------------------------------------------
        Purpose:	getsubject() 得到subject
        Params:	listSubject(List<Subject>)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 得到subject 
        /// </summary>
        /// <param name="listSubject">主题列表：传入一个定义好的listSubject的泛型，以接受配置类返回的数据</param>
        /// <returns>是否成功</returns>
        public bool GetSubject(ref List<Subject> listSubject)
        {
            #region//

            // Entries are appended to the caller's list without clearing it, so calling twice with
            // the same list duplicates every subject.
            if (m_StatfigSeri == null || listSubject == null)
            {

                return false;
            }

            Subject t      = null;
            
            // A missing Subjects node counts as failure, while an empty one returns true with
            // nothing added.
            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }
            // The count is read once before the loop. Subjects are then read by index from
            // m_StatfigSeri.Subjects in file order.
            int nsubCount   = ts.Count;                        //写配置文件的时候可能出错，导致读取的时候，出现No Value问题
            for (int i = 0; i < nsubCount; i++)
            {
                t = m_StatfigSeri.Subjects[i];  
                listSubject.Add(t);
            }

            return true;
            #endregion//
        }
       
        /// <summary>
        /// 获取主题Demo与名称的对应表
        /// </summary>
        /// <param name="ht">Demo-名称 表</param>
        /// <returns>是否成功</returns>
        public bool GetSubDemoAndName(ref Hashtable ht)
        {
            #region//

            // Builds a Demo-to-Name table over all subjects, adding to whatever the caller's
            // Hashtable already holds.
            if (m_StatfigSeri == null || ht == null)
            {

                return false;
            }

            string strValue        = "";
            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }
            int nsubCount = ts.Count;                        //写配置文件的时候可能出错，导致读取的时候，出现No Value问题
            for (int i = 0; i < nsubCount; i++)
            {
                strValue = m_StatfigSeri.Subjects[i].Demo;
                // Subjects with a blank Demo are skipped. For a repeated Demo, the first subject's
                // Name is kept, and so is any key already in the table. Example: Demo "A" on
                // subjects named X and then Y maps "A" to X.
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    continue;
                }

                if (ht.Contains(strValue))
                {
                    continue;
                }

                ht.Add(strValue, m_StatfigSeri.Subjects[i].Name);
            }

            return true;

            #endregion//
        }


        /// <summary>
        /// 获取读写主表和检查表
        /// </summary>
        /// <param name="strWrite">[out]写主表名称</param>
        /// <param name="strCheck">[out]检查表名称</param>
        /// <returns>指示获取结果</returns>
        public bool GetWriteAndCheck(ref string strWrite, ref string strCheck)
        {
            if (m_StatfigSeri == null)
            {

                return false;
            }

            // Both values come from the single SubjectEx node. If that node is missing, false is
            // returned and both refs keep their incoming values.
            SubjectEx subjectex = m_StatfigSeri.SubjectEx;
            if (subjectex == null)
            {
                return false;
            }

            strWrite        = subjectex.tWrite;
            strCheck        = subjectex.tCheck;

            return true;
        }

        /// <summary>
        /// 获取智能表IndexURL配置信息
        /// </summary>
        /// <param name="strUrl">[out]IndexURL</param>
        /// <returns>指示获取结果</returns>
        public bool GetIndexUrl(ref string strUrl)
        {
            if (m_StatfigSeri == null)
            {

                return false;
            }

            // Reads StrIndexUrl from the same SubjectEx node; when that node is absent, strUrl is
            // left untouched and false is returned.
            SubjectEx subjectex = m_StatfigSeri.SubjectEx;
            if (subjectex == null)
            {
                return false;
            }

            strUrl = subjectex.StrIndexUrl;
            return true;
        }


        /// <summary>
        /// 根据Demo获取主题
        /// </summary>
        /// <param name="strDemo"></param>
        /// <param name="subject"></param>
        /// <returns></returns>
        public bool GetSubject(string strDemo, ref Subject subject)
        {
            #region//

            // Searches by Demo with an exact, case-sensitive comparison and takes the first match.
            // It returns true even when no subject matches, leaving the ref as passed in. Callers
            // should therefore pass null and test the ref rather than the bool.
            if (string.IsNullOrEmpty(strDemo))
            {

                return false;
            }

            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }
            int nsubCount = ts.Count;  //写配置文件的时候可能出错，导致读取的时候，出现No Value问题
            string strValue      = "";
            for (int i = 0; i < nsubCount; i++)
            {
                strValue = m_StatfigSeri.Subjects[i].Demo;
                if (strDemo == strValue)
                {
                    subject = m_StatfigSeri.Subjects[i];

                    break;
                }
            }

            return true;

            #endregion//
        }

        /// <summary>
        /// 根据名称获取主题（不区分大小写）
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="subject"></param>
        /// <returns></returns>
        public bool GetSubject1(string Name, ref Subject subject)
        {
            #region//

            // Same scan as the Demo lookup but on Name, ignoring case, so "Roads" finds a subject
            // named "ROADS". The first match wins; no match still returns true with the ref
            // unchanged.
            if (string.IsNullOrEmpty(Name))
            {

                return false;
            }

            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }
            int nsubCount = ts.Count;                        //写配置文件的时候可能出错，导致读取的时候，出现No Value问题
            string strName   = "";
            for (int i = 0; i < nsubCount; i++)
            {
                strName = m_StatfigSeri.Subjects[i].Name;

                if (string.Compare(Name, strName, true) == 0)
                {
                    subject = m_StatfigSeri.Subjects[i];
                    break;
                }
            }

            return true;
            #endregion//
        }


        /// <summary>
        ///               配置文件添加同名不同展示称要去读取应用定义的版本号
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="FakeName"></param>
        /// <param name="subject"></param>
        /// <returns></returns>
        public bool GetSubject2(string Name,string FakeName, ref Subject subject)
        {
            #region//

            if (string.IsNullOrEmpty(Name))
            {

                return false;
            }

            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }
            int nsubCount = ts.Count;  
            string strName = "";
            for (int i = 0; i < nsubCount; i++)
            {
                strName = m_StatfigSeri.Subjects[i].Name;
                string strFakeName = m_StatfigSeri.Subjects[i].FakeName;
                // A missing FakeName in the file is treated as empty, so the comparison below
                // never sees null.
                strFakeName = strFakeName == null ? "":strFakeName;
         
                  // With no FakeName requested, only Name is compared, so the first subject of
                  // that name is returned whatever its FakeName. With one requested, Name and
                  // FakeName must both match, ignoring case. For two subjects named "Stat" with
                  // FakeNames "A" and "B", asking for ("stat", "b") returns the second.
                  if (string.IsNullOrWhiteSpace(FakeName))
                  {
                      if (string.Compare(Name, strName, true) == 0)
                      {
                          subject = m_StatfigSeri.Subjects[i];
                  
                          break;
                      }
                  }
                  else
                  {
                      if (string.Compare(Name, strName, true) == 0
                         && string.Compare(FakeName, strFakeName, true) == 0)
                      {
                         subject = m_StatfigSeri.Subjects[i];
                         break;
                      }
                  }
            }

            return true;
            #endregion//
        }

        /// <summary>
        /// 获取主题的重算方法
        /// </summary>
        /// <param name="subject"></param>
        /// <returns></returns>
        public bool GetRecalFun(Subject subject, ref string strRecalDll, ref string strClassName, ref string strFunName)
        {
            #region//

            if (subject == null)
            {

                return false;
            }

            // Copies the three Reca* strings straight from the subject. Values absent from the
            // file pass through as null, and the bool only reports whether a subject was given.
            strRecalDll     = subject.RecaDllName;
            strClassName    = subject.RecaClassName;
            strFunName      = subject.RecaFunName;

            return true;
            #endregion//
        }

        /// <summary>
        /// 根据主题名称获取重算方法
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public bool GetRecalFun(string strName, ref string strRecalDll, ref string strClassName, ref string strFunName)
        {
            #region//

            // Matches Name exactly and case-sensitively; the first match fills the three refs and
            // returns true. If no subject matches, the method still returns true, and the refs
            // keep the caller's values.
            if (string.IsNullOrWhiteSpace(strName))
            {

                return false;
            }

            // The Subject created here is only a placeholder that a match overwrites.
            Subject subjt = new Subject();

            Subjects ts = m_StatfigSeri.Subjects;
            if (ts == null)
            {
                return false;
            }

            int nsubCount = ts.Count; 
            for (int i = 0; i < nsubCount; i++)
            {
                if (strName == m_StatfigSeri.Subjects[i].Name)
                {
                    subjt = m_StatfigSeri.Subjects[i];
                    if (subjt == null)
                    {
                        return false;
                    }

                    strRecalDll     = subjt.RecaDllName;
                    strClassName    = subjt.RecaClassName;
                    strFunName      = subjt.RecaFunName;
                    return true;
                }
            }

            return true;
            #endregion//
        }

        /// <summary>
        /// 获取主题的叠加类型
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="nOverlayType"></param>
        /// <returns></returns>
         public bool GetOverlayType(string strName, ref int nOverlayType)
         {
             #region//

             if (m_StatfigSeri == null || string.IsNullOrEmpty(strName))
             {

                 return false;
             }

             try
             {
                 // The subject is found by name through Subjects.GetBy. When no subject comes
                 // back, nOverlayType is left unchanged and true is returned.
                 Subject subjt = m_StatfigSeri.Subjects.GetBy(strName);
                 if (subjt != null)
                 {
                     string tmp = subjt.StrOverlayType;
                     // A blank StrOverlayType defaults to 3; otherwise the text must parse as an
                     // int, so "2" gives 2.
                     if (string.IsNullOrWhiteSpace(tmp))
                     {
                         nOverlayType = 3;
                     }
                     else
                     {
                         // A non-numeric value makes int.Parse throw. The catch below logs the
                         // message, nOverlayType keeps the caller's value, and the method still
                         // returns true.
                         nOverlayType = int.Parse(subjt.StrOverlayType);
                     }
                 }
                     
             }
             catch (System.Exception e)
             {
                 BaseServerDebug.yDebugStrTime(e.Message);
             }

             return true;
             #endregion//
         }


         /// <summary>
         /// 获取主题的IsRect配置
         /// </summary>
         /// <param name="subject">subject(Subject)</param>
         /// <param name="strIsRect"></param>
         /// <returns>successful(bool) 是否获取到数据</returns>
         public bool GetIsRect(Subject subject, ref string strIsRect)
         {
             if (subject == null)
             {

                 return false;
             }

             // StrIsRect is passed back as raw text; any conversion is left to the caller.
             strIsRect = subject.StrIsRect;

             return true;
         }

         /// <summary>
         /// Looks the subject up by name through Subjects.GetBy and copies its StrIsRect. An
         /// unknown name leaves the ref unchanged and still returns true, as does an exception,
         /// which is only logged.
         /// </summary>
         public bool GetIsRect(string strName, ref string strIsRect)
         {
             #region//

             if (m_StatfigSeri == null || string.IsNullOrEmpty(strName))
             {

                 return false;
             }

             try
             {
                 Subject subjt = m_StatfigSeri.Subjects.GetBy(strName);
                 if (subjt != null)
                 {
                     strIsRect = subjt.StrIsRect;
                 }

             }
             catch (System.Exception e)
             {
                 BaseServerDebug.yDebugStrTime(e.Message);
             }

             return true;
             #endregion//
         }

        /// <summary>
        /// 判断主题是否按区域处理
        /// </summary>
        /// <param name="strName">主题名称</param>
        /// <returns></returns>
        public bool GetIsRegoin(string strName)
        {
            #region//
            
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }
            string strIsRegion = "";
            try
            {
                Subject subjt = m_StatfigSeri.Subjects.GetBy(strName);
                if (subjt != null)
                {
                    // The region flag is read as text from the subject found through
                    // Subjects.GetBy.
                    strIsRegion = subjt.StrIsRegion;

                    // Only the exact text "0" means false. Null, empty or any other value, such as
                    // "1" or "no", yields true.
                    if (strIsRegion == "0")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // An unknown subject name returns false.
                    return false;
                }
               

            }
            catch (System.Exception e)
            {
                // After a logged exception, for example a NullReferenceException from a null
                // m_StatfigSeri, control falls through to return true.
                BaseServerDebug.yDebugStrTime(e.Message);
            }

            return true;
            #endregion//
        }


        /*--------------------------------------------------
        Purpose:	GetScale() 获取规模
        Params:	subject(Subject)：
                   listScale(List<string>)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 获取规模
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listScale">listScale(List<string>)：</param>
        /// <returns>successful(bool) 是否获取到数据</returns>
        public bool GetScale(Subject subject, ref List<string> listScale)
        {
            #region//

            if (subject == null || listScale == null)
            {

                return false;
            }

            string strValue = "";
            Scales scales     = new Scales();
            Scale scale     = new Scale();

            // The Scales and Scale objects created above are replaced at once; names come from
            // subject.Scales in file order.
            scales = subject.Scales;
            int nCount = scales.Count;
            for (int i = 0; i < nCount; i++)
            {
                scale = scales[i];
                strValue = scale.Name;
                // Blank names are dropped, and each name is added once, including a check against
                // entries already in the caller's list. Scales "S", "", "S", "M" added to an empty
                // list give ["S", "M"].
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    continue;
                }

                if (listScale.Contains(strValue))
                {
                    continue;
                }
                listScale.Add(scale.Name);

            }

            return true;
            #endregion//
        }

        /*--------------------------------------------------
        Purpose:	GetAllTable() 获取所有的主表
        Params:	subject(Subject)：
                   listTbl(List<string>)：
                   listName(List<string>)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 获取所有的主表
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listTbl">listTbl(List<string>)：</param>
        /// <param name="listName">listName(List<string>)：</param>
        /// <returns></returns>
        public bool GetAllTable(Subject subject, ref List<string> listTbl, ref List<string> listName)
        {
            #region//

            if (subject == null)
            {

                return false;
            }

            // Null output lists are replaced with new ones, which the caller sees through ref.
            // Several methods further down reject null lists instead.
            if (listTbl == null)
            {
                listTbl = new List<string>();
            }

            if (listName == null)
            {
                listName = new List<string>();
            }

            TableSets tablesets = new TableSets();
            TableSet tableset   = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            // Every table set is taken without filtering or de-duplication. listTbl and listName
            // stay index-aligned, each position holding the StatTbl and Name of the same set.
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                listTbl.Add(tableset.StatTbl);
                listName.Add(tableset.Name);
            }

            return true;
            #endregion//
        }


        /*--------------------------------------------------
         Purpose:	GetAllStatTable() 获取所有的主表
         Params:	subject(Subject)：
                    listTbl(List<string>)：
                    listName(List<string>)：
         Returns:	successful(bool) 

         --------------------------------------------------*/
        /// <summary>
        /// 获取所有的主表
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listTbl">listTbl(List<string>)：</param>
        /// <param name="listName">listName(List<string>)：</param>
        /// <returns></returns>
        public bool GetAllStatTable(Subject subject, ref List<string> listTbl, ref List<string> listName)
        {
            #region//

            if (subject == null)
            {

                return false;
            }

            if (listTbl == null)
            {
                listTbl = new List<string>();
            }

            if (listName == null)
            {
                listName = new List<string>();
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount      = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.bStat;

                // Table sets whose bStat is null, empty, "0" or "2" are included; "1", "3" and any
                // other value are skipped. For bStat values "0", "1", "2", the result holds the
                // first and third sets.
                if (string.IsNullOrEmpty(strValue) || strValue == "0" || strValue =="2")
                {
                    listTbl.Add(tableset.StatTbl);
                    listName.Add(tableset.Name);
                }
                
            }

            return true;
            #endregion//
        }

        /*--------------------------------------------------
        Purpose:	GetAllStatTableAndState() 获取所有的主表和状态值
        Params:	subject(Subject)：
                   listTbl(List<string>)：
                   listName(List<string>)：
                   listState(List<string>)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 获取所有的主表和状态值
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listTbl">listTbl(List<string>)：</param>
        /// <param name="listName">listName(List<string>)：</param>
        /// <param name="listState">listState(List<string>)：</param>
        /// <returns></returns>
        public bool GetAllStatTableAndState(Subject subject, ref List<string> listTbl, ref List<string> listName, ref List<string> listState)
        {
            #region//

            if (subject == null)
            {

                return false;
            }

            if (listTbl == null)
            {
                listTbl = new List<string>();
            }

            if (listName == null)
            {
                listName = new List<string>();
            }

            if (listState == null)
            {
                listState = new List<string>();
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.bStat;

                // Uses the same bStat filter as GetAllStatTable, so listTbl and listName match
                // that method's output.
                if (string.IsNullOrEmpty(strValue) || strValue == "0" || strValue == "2")
                {
                    listTbl.Add(tableset.StatTbl);
                    listName.Add(tableset.Name);
                    // listState gets exactly one entry per included table and stays aligned with
                    // listTbl. The entry is "true" only when tCheck is exactly "1"; "TRUE", blank
                    // and anything else give "false".
                    if (!string.IsNullOrEmpty(tableset.tCheck) && tableset.tCheck == "1")
                    {
                        listState.Add("true");
                    }
                    else
                    {
                        listState.Add("false");
                    }
                }

            }

            return true;
            #endregion//
        }

        /*--------------------------------------------------
        Purpose:	GetStatGrade() 获取主表统计级别
        Params:	subject(Subject)：
                   strTbl(string)：
                   strGrade(string)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 获取主表统计级别
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="strTbl">主表</param>
        /// <param name="strGrade">统计级别</param>
        /// <returns></returns>
        public bool GetStatGrade(Subject subject, string strTbl,ref string strGrade)
        {
            #region//

            if (subject == null || string.IsNullOrWhiteSpace(strTbl))
            {

                return false;
            }


            TableSets tablesets = new TableSets();
            TableSet tableset   = new TableSet();

            tablesets = subject.TableSets;

            int nCount      = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                // The first table set whose StatTbl equals strTbl exactly supplies sGrade. With no
                // match, strGrade is left as passed and true is still returned.
                strValue = tableset.StatTbl;

                if (strValue != strTbl)
                {
                    continue;
                }

                strGrade = tableset.sGrade;
                break;
            }

            return true;
            #endregion//
        }


        /*--------------------------------------------------
        Purpose:	GetAllAnasisTable() 获取所有的主表
        Params:	subject(Subject)：
                   listTbl(List<string>)：
                   listName(List<string>)：
        Returns:	successful(bool) 

        --------------------------------------------------*/
        /// <summary>
        /// 获取所有的主表
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listTbl">listTbl(List<string>)：</param>
        /// <param name="listName">listName(List<string>)：</param>
        /// <returns></returns>
        public bool GetAllAnasisTable(Subject subject, ref List<string> listTbl, ref List<string> listName, ref List<string> listOrder)
        {
            #region//

            // Output lists must already exist here; unlike GetAllTable, this method returns false
            // instead of creating them.
            if (subject == null || listTbl== null || listName == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset   = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.bStat;

                // The analysis filter keeps bStat null, empty, "1" or "2", so a table marked "2"
                // appears both here and in GetAllStatTable.
                if (string.IsNullOrEmpty(strValue) || strValue == "1" || strValue =="2")
                {
                    #region 检查主表是否满足分析的前置条件,如果不满足的话就不进行分析
                    string strDllName = tableset.CheckPreconditionDllName;
                    string strClassName = tableset.CheckPreconditionProcessClassName;
                    string strProcessName = tableset.CheckPreconditionProcessFunName;
                    string strParams = tableset.CheckPreconditionParams;

                    // Each candidate's precondition is run by reflection. Its
                    // CheckPreconditionParams string is the single string argument, and the dll,
                    // class and method names come from the same table set.
                    object objRet = ReflectionHelper.ExecuteMethodByReflection(strDllName, strClassName, strProcessName, new Type[] {typeof(string) }, new object[] { strParams });
                    // Only a boolean false result excludes the table. Any result that is not a
                    // bool, null included, lets the table through.
                    if (objRet is bool)
                    {
                        if (!((bool)objRet))
                        {

                            DebugTool.yDebugStrTime(string.Format("当前表[{0}]绘制的前置条件不满足!", tableset.Name)); 
                            continue;
                        }
                    }
                    #endregion//
                    // The three output lists stay aligned; listOrder receives the raw Order text
                    // of each kept table.
                    listTbl.Add(tableset.StatTbl);
                    listName.Add(tableset.Name);
                    listOrder.Add(tableset.Order);
                }

            }

            return true;
            #endregion//
        }

        /*--------------------------------------------------
        Purpose:	GetAllAnasisTable() 获取所有的主表
        Params:	subject(Subject)：
                   listTbl(List<string>)：
                   listName(List<string>)：
        Returns:	successful(bool) 
        --------------------------------------------------*/
        /// <summary>
        /// 获取所有的主表
        /// </summary>
        /// <param name="subject">subject(Subject)</param>
        /// <param name="listTbl">listTbl(List<string>)：</param>
        /// <param name="listName">listName(List<string>)：</param>
        /// <returns></returns>
        public bool GetAllAnasisTable(Subject subject, ref List<string> listTbl, ref List<string> listName, ref List<string> listOrder, ref List<string> listDefChk)
        {
            #region//

            if (subject == null || listTbl == null || listName == null || listDefChk == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.bStat;

                // Same bStat filter as the overload above, but no reflection precondition is run
                // in this variant.
                if (string.IsNullOrEmpty(strValue) || strValue == "1" || strValue == "2")
                {
                    listTbl.Add(tableset.StatTbl);
                    listName.Add(tableset.Name);
                    listOrder.Add(tableset.Order);
                }

                // listDefChk gets an entry for every table set, not only the kept ones, so it
                // aligns with subject.TableSets rather than with listTbl. Example: bStat "0" then
                // "1" gives one listTbl entry but two listDefChk entries.
                if (!string.IsNullOrWhiteSpace(tableset.tCheck))
                {
                    // "1", or "true" in any casing, maps to "1". Any other non-blank text maps to
                    // "0", and blank or null gives a null entry.
                    if (tableset.tCheck == "1" || tableset.tCheck.ToUpper() == "TRUE")
                    {
                        listDefChk.Add("1");
                    }
                    else
                    {
                        listDefChk.Add("0");
                    }
                }
                else
                {
                    listDefChk.Add(null);
                }
            }

            return true;
            #endregion//
        }


        /// <summary>
        /// 得到底图类型的表信息
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="listTbl"></param>
        /// <param name="listName"></param>
        /// <returns></returns>
        public bool GetAllMapTable(Subject subject, ref List<string> listTbl, ref List<string> listName)
        {
            #region//

            // Output lists must already exist; null ones make the method return false instead of
            // being created.
            if (subject == null || listTbl == null || listName == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            string strValue = "";
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.bStat;

                // Only bStat exactly "3" qualifies; every other value, blank included, is left
                // out.
                if (strValue == "3")
                {
                    listTbl.Add(tableset.StatTbl);
                    listName.Add(tableset.Name);
                }

            }

            return true;
            #endregion//
        }
  

        /// <summary>
        /// 获取所有类型的表，用来校验区域统计图表的
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="listTbl"></param>
        /// <param name="listKey"></param>
        /// <returns></returns>
        public bool GetAllTable1(Subject subject, ref List<string> listTbl, ref List<string> listKey)
        {
            #region//

            if (subject == null || listTbl == null || listKey == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset   = new TableSet();

            tablesets   = subject.TableSets;

            int nCount  = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                // Every table set contributes its StatTbl and its Where text at matching
                // positions, with no filtering or de-duplication.
                listTbl.Add(tableset.StatTbl);
                listKey.Add(tableset.Where);
            }

            return true;
            #endregion//
        }


        /// <summary>
        /// 获取所有类型的表，用来校验区域统计图表的
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="listTbl"></param>
        /// <param name="listKey"></param>
        /// <returns></returns>
        public bool GetAllTable1(Subject subject, List<string> listTbl, ref List<string> listKey)
        {
            #region//

            // listTbl is only read in this overload. Keys are appended in TableSets order, not in
            // listTbl order, and a StatTbl that occurs in several table sets adds one Where per
            // occurrence.
            if (subject == null || listTbl == null || listKey == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];

                if (!listTbl.Contains(tableset.StatTbl))
                {
                    continue;
                }

                listKey.Add(tableset.Where);
            }

            return true;
            #endregion//
        }



        /// <summary>
        /// 获取所有表的表名、选取条件、排序
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="listTblInfor"></param>
        /// <returns></returns>
        public bool GetAllTblInfor(Subject subject, ref List<TblInfor> listTblInfor,bool bSkipAnaly = true)
        {
            #region//

            if (subject == null || listTblInfor == null)
            {

                return false;
            }

            TableSets tablesets   = new TableSets();
          
            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                 TblInfor tblInfor = new TblInfor();

                TableSet tableset = tablesets[i];
               
                // Null entries in the table-set collection are skipped rather than turned into
                // empty TblInfor records.
                if (tableset == null)
                {
                    continue;
                }
                //还得判断bStat是否为分析表，为非分析表的不提供用户选择
                if (bSkipAnaly  && (tableset.bStat == "1"  || tableset.bStat == "3" || tableset.bStat == "4"))
                {
                    continue;
                }
                // Each TblInfor is a fresh object carrying the table-set values plus the owning
                // subject's Name and Demo, so entries from several subjects can share one list.
                tblInfor.strtCheck = tableset.tCheck;
                tblInfor.strbStat = tableset.bStat;
                tblInfor.strStatTbl = tableset.StatTbl;
                tblInfor.strSubName = subject.Name;
                tblInfor.strSubDemo = subject.Demo;
                tblInfor.strTableName = tableset.Name;

                tblInfor.strWhere = tableset.Where; 
              
                tblInfor.strOrder = tableset.Order;

                tblInfor.strVisible = tableset.Visible;
               
                listTblInfor.Add(tblInfor);
            }

            return true;
            #endregion//
        }
        


        /// <summary>
        /// 返回属于该主题的主表（2013-1-14）
        /// </summary>
        /// <param name="list">与系统表相关的主题的相关的主表集合（命名规则含RL和NE；非分析统计的主表）</param>
        /// <param name="listTbl">属于该主题的并且满足权限要求下的主表集合</param>
        /// <returns>是否成功</returns>
        public bool GetMyTbl(Subject subject, List<string> list, ref List<string> listTbl)
        {
            #region//

            if (subject == null || list == null || listTbl == null)
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                // Keeps only the StatTbl values present in list, each added once and in TableSets
                // order. Values already in listTbl are not added again.
                if (list.Contains(tableset.StatTbl))
                {
                    if (!listTbl.Contains(tableset.StatTbl))
                    {
                        listTbl.Add(tableset.StatTbl);
                    }
                }

            }

            return true;
            #endregion//
        }
        
        
        /// <summary>
        /// 判断给定的主题里主表有没有给定的配置文件主表
        /// </summary>
        /// <param name="subjt"></param>
        /// <param name="strTblName"></param>
        /// <returns></returns>
        public bool IsExistProfe(Subject subjt,string strTblName)
        {
            #region//

            if (subjt == null || string.IsNullOrEmpty(strTblName))
            {

                return false;
            }

            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();

            tablesets = subjt.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tableset = tablesets[i];
                // Exact, case-sensitive comparison against StatTbl that returns at the first
                // match; a null subject or empty name gives false.
                if (strTblName == tableset.StatTbl)
                {
                    return true;
                }

            }

            return false;
            #endregion//
        }


        
        /// <summary>
        /// 返回某个主题类某个主表的配置文件类
        /// </summary>
        /// <param name="subject">某个主题类</param>
        /// <param name="strTbl">某个主表（需指定主题类下面的）</param>
        /// <param name="tableset">主表配置文件类</param>
        /// <returns>是否成功--传出主表配置文件类</returns>
        public bool GetTableSet(Subject subject, string strTbl, ref TableSet tableset)
        {
            #region//

            if (subject == null || string.IsNullOrWhiteSpace(strTbl))
            {

                return false;
            }


            TableSets tablesets = new TableSets();
            TableSet tsTmp = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tsTmp = tablesets[i];
                // Matches on the table set's Name, not its StatTbl. True is returned whether or
                // not a set matched, and without a match the ref keeps its incoming value, so
                // callers can pass null and test it.
                if (strTbl == tsTmp.Name)
                {
                    tableset = tablesets[i];

                    return true;
                }

            }

            return true;
            #endregion//
        }


        /// <summary>
        /// 根据表名，返回某个主题类某个主表的配置文件类
        /// </summary>
        /// <param name="subject">某个主题类</param>
        /// <param name="strTbl">某个主表（需指定主题类下面的）</param>
        /// <param name="tableset">主表配置文件类</param>
        /// <returns>是否成功--传出主表配置文件类</returns>
        public bool GetTableSetByStatTbl(Subject subject, string strTbl, ref TableSet tableset)
        {
            #region//

            if (subject == null || string.IsNullOrWhiteSpace(strTbl))
            {

                return false;
            }


            TableSets tablesets = new TableSets();
            TableSet tsTmp = new TableSet();

            tablesets = subject.TableSets;

            int nCount = tablesets.Count;
            for (int i = 0; i < nCount; i++)
            {
                tsTmp = tablesets[i];
                // Same search keyed on StatTbl. It also returns true with the ref unchanged when
                // nothing matches.
                if (strTbl == tsTmp.StatTbl)
                {
                    tableset = tablesets[i];

                    return true;
                }

            }

            return true;
            #endregion//
        }

      



        /// <summary>
        /// 返回智能表（某个主题类底下的某个智能表）配置文件类
        /// </summary>
        /// <param name="subject">某个主题类</param>
        /// <param name="strBaseEx">某个智能表（需指定主题类下面的）</param>
        /// <param name="baseexset">智能表配置文件类</param>
        /// <returns>是否成功--传出智能表配置文件类</returns>
        public bool GetBaseExSet(Subject subject, string strBaseEx, ref BaseExSet baseexset)
        {
            #region//

            if (subject == null || string.IsNullOrEmpty(strBaseEx))
            {

                return false;
            }

            BaseExSets baseexsets   = new BaseExSets();
            BaseExSet baseexset1    = new BaseExSet();
            Bases bases = new Bases();
            Base bsebtmp = new Base();
            Lays lays = new Lays();
            Lay laytmp = new Lay();

            string strValue = "";

            baseexsets = subject.BaseExSets;
            // A subject without a BaseExSets node returns false.
            if (baseexsets == null)
            {
                return false;
            }

            int nCount = baseexsets.Count;
            for (int i = 0; i < nCount; i++)
            {
                baseexset1 = baseexsets[i];
                strValue = baseexset1.BaseEx;
                // Exact, case-sensitive comparison on the BaseEx name; the first matching set is
                // returned.
                if (strBaseEx != strValue)
                {
                    continue;
                }

                baseexset = baseexset1;

                return true;
            }

            // Unlike the table-set lookups, a smart-table name that is not found returns false.
            return false;
            #endregion//
        }



        /// <summary>
        /// 获取表对应的图层
        /// </summary>
        /// <param name="subject">主体</param>
        /// <param name="listTbl">某个主表（需指定主题类下面的）</param>
        /// <param name="listLays">图层</param>
        /// <returns>是否成功</returns>
        public bool GetLaysBySubAndTbl(Subject subject, List<string> listTbl, ref List<string> listLays)
        {
            #region//

            if (subject == null || listTbl == null)
            {

                return false;
            }

            if (listLays == null)
            {
                listLays = new List<string>();
            }


            //如果主表集合为空，直接返回--2013-1-14
            long nTblCount = 0;
            nTblCount = listTbl.LongCount();

            // An empty table list returns false before anything is gathered, leaving listLays as
            // it was or as just created.
            if (nTblCount <= 0)
            {
                return false;
            }


            string strValue             = "";
            string strBaseEx            = "";
            List<string> listBaseEx     = new List<string>();
            TableSets tablesets         = new TableSets();
            TableSet tableset           = new TableSet();
            BaseExs baseexs             = new BaseExs();
            BaseEx baseex               = new BaseEx();

            tablesets = subject.TableSets;

            int nTblSCount = tablesets.Count;

            int nCount = 0;
            for (int i = 0; i < nTblSCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.StatTbl;
                if (!listTbl.Contains(strValue))
                {
                    continue;
                }

                baseexs = tableset.BaseExs;
                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    // A non-empty BaseEx Name is taken as it is, without a duplicate check. Only
                    // when Name is empty does BaseName stand in, and then blank or already listed
                    // values are skipped. The collected list can therefore mix BaseEx names and
                    // base names.
                    strBaseEx = baseex.Name;   //表名要求并行；2013-1-14
                    if (string.IsNullOrEmpty(strBaseEx))
                    {
                        strBaseEx = baseex.BaseName;
                        if (string.IsNullOrEmpty(strBaseEx) || listBaseEx.Contains(strBaseEx))
                        {
                            continue;
                        }
                    }
                  
                    listBaseEx.Add(strBaseEx);
                }
            }

            // The subject's ClipLays value goes into listLays before the layers found by
            // GetAllLays, so it comes first; GetAllLays does not add it twice.
            if (!string.IsNullOrEmpty(subject.ClipLays))
            {
                listLays.Add(subject.ClipLays);
            }


            // GetAllLays accepts both kinds of name: a BaseEx name pulls in the layers of all its
            // bases, and a base name pulls in only that base's layers.
            if (!GetAllLays(subject, listBaseEx, ref listLays))
            {
                return false;
            }

            return true;
            #endregion//
        }


        //根据表获取主表和图层
        public bool GetMyTblAndLaysByAllTbl(Subject subject, List<string> lstTblIn,ref List<string> listTbl,ref List<string> listLays)
        {
            #region//

            if (subject == null || lstTblIn == null)
            {

                return false;
            }

            //如果主表集合为空，直接返回--2013-1-14
            long nTblCount = 0;
            nTblCount = lstTblIn.LongCount();

            if (nTblCount <= 0)
            {
                return false;
            }


            string strValue = "";
            string strBaseEx = "";
            List<string> listBaseEx = new List<string>();
            TableSets tablesets = new TableSets();
            TableSet tableset = new TableSet();
            BaseExs baseexs = new BaseExs();
            BaseEx baseex = new BaseEx();

            tablesets = subject.TableSets;

            int nTblSCount = tablesets.Count;

            int nCount = 0;
            for (int i = 0; i < nTblSCount; i++)
            {
                tableset = tablesets[i];
                strValue = tableset.StatTbl;
                if (!lstTblIn.Contains(strValue))
                {
                    continue;
                }

                // listTbl receives every input table found in the subject, in TableSets order, and
                // each one is logged.
                listTbl.Add(strValue);
                BaseServerDebug.yDebugStrTime(strValue);

                baseexs = tableset.BaseExs;
                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    // Only BaseEx Name is used here, with no fallback to BaseName. Each distinct
                    // value, null included, is collected once.
                    strBaseEx = baseex.Name;   //表名要求并行；2013-1-14
                   

                    if (listBaseEx.Contains(strBaseEx))
                    {
                        continue;
                    }

                    listBaseEx.Add(strBaseEx);
                }
            }

            // No ClipLays layer is added in this variant; listLays gets only what GetAllLays
            // finds.
            if (!GetAllLays(subject, listBaseEx, ref listLays))
            {
                return false;
            }

            return true;
            #endregion//
        }

        //根据智能表列表，返回图层列表
        public bool GetAllLays(Subject subject, List<string> liststr, ref List<string> strlays)
        {
            #region//

            if (subject == null || liststr ==null)
            {

                return false;
            }

            if (strlays == null)
            {
                strlays = new List<string>();
            }

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset1 = new BaseExSet();
            Bases bases = new Bases();
            Base bsebtmp = new Base();
            Lays lays = new Lays();
            Lay laytmp = new Lay();

            string strValue = "";

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;
            int layCount = 0;
            for (int i = 0; i < basesCount; i++)
            {
                baseexset1 = baseexsets[i];
                strValue = baseexset1.BaseEx;
                // A BaseExSet named in liststr contributes every layer of every base beneath it.
                // Otherwise each of its bases is checked on its own, and only those whose Name is
                // in liststr contribute. Example: liststr ["E1", "B7"] takes all of E1's layers
                // plus B7's layers wherever B7 sits.
                if (!liststr.Contains(strValue))
                {
                    #region  如果没有智能表
                    bases = baseexset1.Bases;
                    baseCount = bases.Count;
                    for (int baseidx = 0; baseidx < baseCount; baseidx++)
                    {
                        if (liststr.Contains(bases[baseidx].Name))
                        {
                            lays = bases[baseidx].Lays;
                            layCount = lays.Count;
                            for (int layidx = 0; layidx < layCount; layidx++)
                            {
                                laytmp = lays[layidx];
                                // Layer names are added once across the whole call, and names
                                // already in the caller's list are not repeated.
                                if (strlays.Contains(laytmp.Name))
                                {
                                    continue;
                                }

                                strlays.Add(laytmp.Name);
                            }
                        }

                    }
                    #endregion//
                }
                else
                {
                    bases = baseexset1.Bases;
                    baseCount = bases.Count;
                    for (int baseidx = 0; baseidx < baseCount; baseidx++)
                    {
                        lays = bases[baseidx].Lays;
                        layCount = lays.Count;
                        for (int layidx = 0; layidx < layCount; layidx++)
                        {
                            laytmp = lays[layidx];
                            if (strlays.Contains(laytmp.Name))
                            {
                                continue;
                            }

                            strlays.Add(laytmp.Name);
                        }
                    }
                }

            }

            return true;
            #endregion//
        }

        /// <summary>
        /// 获取主题的Filter的图层
        /// </summary>
        /// <param name="strSubName">主题名称</param>
        /// <param name="dicFilter">图层-Filter 字典</param>
        /// <returns></returns>
        public bool GetAllFilterLays(string strSubName, ref Dictionary<string, string> dicFilter)
        {
            #region//

            bool bRet = false;
            if (string.IsNullOrWhiteSpace(strSubName) || m_StatfigSeri == null || dicFilter == null)
            {

                return bRet;
            }

            // The subject is located by name here rather than passed in. An unknown name returns
            // false.
            Subject subject = m_StatfigSeri.Subjects.GetBy(strSubName);
            if (subject == null)
            {
                return bRet;
            }

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset1 = new BaseExSet();
            Bases bases = new Bases();
            Base bsebtmp = new Base();
            Lays lays = new Lays();
            Lay laytmp = new Lay();

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;
            int layCount = 0;
            for (int i = 0; i < basesCount; i++)
            {
                baseexset1 = baseexsets[i];
             
                    #region  
                    bases = baseexset1.Bases;
                    baseCount = bases.Count;
                    for (int baseidx = 0; baseidx < baseCount; baseidx++)
                    {
                        lays = bases[baseidx].Lays;
                        layCount = lays.Count;
                        for (int layidx = 0; layidx < layCount; layidx++)
                        {
                            laytmp = lays[layidx];
                            // Layers without a Filter are ignored entirely.
                            if (string.IsNullOrWhiteSpace(laytmp.Filter))
                            {
                                continue;
                            }

                            // bRet becomes true as soon as any layer carries a non-blank Filter,
                            // even if that layer name was already in the dictionary. It stays
                            // false when no filter exists.
                            bRet = true;
                            // For a layer name that appears under several bases, the first Filter
                            // met in BaseExSets order is kept, as is any entry the caller
                            // supplied.
                            if (dicFilter.ContainsKey(laytmp.Name))
                            {
                                continue;
                            }
                            dicFilter.Add(laytmp.Name, laytmp.Filter);
                            
                        }


                    }
                    #endregion//
               

            }

            return bRet;
            #endregion//
        }
        



        


        /// <summary>
        /// 获取主表对应的智能表
        /// </summary>
        /// <param name="subject">主体</param>
        /// <param name="dic">主表-智能表 字典</param>
        /// <returns></returns>
        public bool GetBaseExRelationOut(Subject subject, ref Dictionary<string, BaseExRelatioOut> dic)
        {
            if (subject == null || dic == null)
            {
                return false;
            }
            string strTableName = string.Empty;

            string strBaseExName = string.Empty;
            string strBaseName = string.Empty;

            TableSets tables = new TableSets();
            TableSet table = new TableSet();

            BaseExs baseexs = new BaseExs();
            BaseEx baseex = new BaseEx();

            int nCount = 0;
            tables = subject.TableSets;

            int nCount2 = tables.Count;
            for (int i = 0; i < nCount2; i++)
            {
                table = tables[i];
                strTableName = table.StatTbl;
                
                baseexs = table.BaseExs;
                // A fresh relation object is built for each table set, with BaseEx names and base
                // names in separate lists; empty names are dropped from both.
                BaseExRelatioOut BaseEX_BASE = new BaseExRelatioOut();
                BaseEX_BASE.BaseExTableList = new List<string>();
                BaseEX_BASE.BaseTableList = new List<string>();
                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    strBaseExName = baseex.Name;
                    strBaseName = baseex.BaseName;

                    if (!string.IsNullOrEmpty(strBaseExName))
                    {
                        BaseEX_BASE.BaseExTableList.Add(strBaseExName);
                    }

                    if (!string.IsNullOrEmpty(strBaseName))
                    {
                        BaseEX_BASE.BaseTableList.Add(strBaseName);
                    }
                   
                }

                // When several table sets share a StatTbl, the first set's relation is kept and
                // later ones are discarded; keys already in the caller's dictionary also win.
                if (dic.ContainsKey(strTableName))
                {
                    continue;
                }

                dic.Add(strTableName, BaseEX_BASE);

            }


            return true;
        }
        /// <summary>
        /// Builds the same StatTbl-to-relation map as the overload above, logging each StatTbl and
        /// BaseEx name. It also maps StatTbl to the set's Process dll, class and function names.
        /// </summary>
        public bool GetBaseExRelationOut(Subject subject, ref Dictionary<string, BaseExRelatioOut> dic, ref Dictionary<string, SpecialTbliInfor> dicProcess)
        {
            if (subject == null || dic == null || dicProcess == null)
            {
                return false;
            }
            string strTableName = string.Empty;

            string strBaseExName = string.Empty;
            string strBaseName = string.Empty;

            TableSets tables = new TableSets(); 
            TableSet table = new TableSet();

            BaseExs baseexs = new BaseExs();
            BaseEx baseex = new BaseEx();

            int nCount = 0;
            tables = subject.TableSets;

            int nCount2 = tables.Count;
            for (int i = 0; i < nCount2; i++)
            {
                table = tables[i];
                strTableName = table.StatTbl;
                BaseServerDebug.yDebugStrTime(strTableName);
                baseexs = table.BaseExs;
                BaseExRelatioOut BaseEX_BASE = new BaseExRelatioOut();
                BaseEX_BASE.BaseExTableList = new List<string>();
                BaseEX_BASE.BaseTableList = new List<string>();
                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    strBaseExName = baseex.Name;
                    strBaseName = baseex.BaseName;

                    if (!string.IsNullOrEmpty(strBaseExName))
                    {
                        BaseEX_BASE.BaseExTableList.Add(strBaseExName);
                    }

                    if (!string.IsNullOrEmpty(strBaseName))
                    {
                        BaseEX_BASE.BaseTableList.Add(strBaseName);
                    }
                    BaseServerDebug.yDebugStrTime(strBaseExName);
                }

                // The process entry is recorded only when ProcessDllName is non-empty, and the
                // class and function names are copied as they are. dicProcess uses Add, so a
                // StatTbl repeated among such sets makes Dictionary.Add throw an
                // ArgumentException, whereas dic keeps the first.
                if (string.IsNullOrEmpty(table.ProcessDllName) || string.IsNullOrEmpty(table.ProcessDllName) || string.IsNullOrEmpty(table.ProcessDllName))
                {
                  
                  
                }
                else
                {
                    SpecialTbliInfor strOne = new SpecialTbliInfor();
                    strOne.strDllName = table.ProcessDllName;
                    strOne.strClassName = table.ProcessClassName;
                    strOne.strFunName = table.ProcessFunName;
                    dicProcess.Add(strTableName, strOne);
                }

                if (dic.ContainsKey(strTableName))
                {
                    continue;
                }

                dic.Add(strTableName, BaseEX_BASE);

            }

            return true;
        }

        /// <summary>
        /// 获取主表对应的智能表
        /// </summary>
        /// <param name="subject">主体</param>
        /// <param name="ListTbl">主表集</param>
        /// <param name="dic">主表-智能表 字典</param>
        /// <param name="dicProcess">主表- 处理方法 字典</param>
        /// <returns></returns>
        public bool GetBaseExRelationOut(Subject subject, List<string> ListTbl, ref Dictionary<string, BaseExRelatioOut> dic, ref Dictionary<string, SpecialTbliInfor> dicProcess)
        {
            if (subject == null || ListTbl == null || dic == null || dicProcess == null)
            {
                return false;
            }
            string strTableName = string.Empty;

            string strBaseExName = string.Empty;
            string strBaseName = string.Empty;

            TableSets tables = new TableSets();
            TableSet table = new TableSet();

            BaseExs baseexs = new BaseExs();
            BaseEx baseex = new BaseEx();

            int nCount = 0;
            tables = subject.TableSets;

            int nCount2 = tables.Count;
            for (int i = 0; i < nCount2; i++)
            {
                table = tables[i];

                strTableName = table.StatTbl;

                // Tables outside ListTbl are skipped, so only requested tables are mapped.
                if (!ListTbl.Contains(strTableName))
                {
                    continue;
                }

                // Tables already in dic, from this or an earlier call, are skipped before any
                // work, so dicProcess is filled only for keys that are new to dic.
                if (dic.ContainsKey(strTableName))
                {
                    continue;
                }

                baseexs = table.BaseExs;

                BaseExRelatioOut BaseEX_BASE = new BaseExRelatioOut();
                BaseEX_BASE.BaseExTableList = new List<string>();
                BaseEX_BASE.BaseTableList = new List<string>();

                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    strBaseExName = baseex.Name;
                    strBaseName = baseex.BaseName;

                    if (!string.IsNullOrEmpty(strBaseExName))
                    {
                        BaseEX_BASE.BaseExTableList.Add(strBaseExName);
                    }

                    if (!string.IsNullOrEmpty(strBaseName))
                    {
                        BaseEX_BASE.BaseTableList.Add(strBaseName);
                    }
                }

                // Same condition as before: a non-empty ProcessDllName decides whether the process
                // entry is recorded.
                if (!string.IsNullOrEmpty(table.ProcessDllName) && !string.IsNullOrEmpty(table.ProcessDllName) && !string.IsNullOrEmpty(table.ProcessDllName))
                {
                    SpecialTbliInfor strOne = new SpecialTbliInfor();
                    strOne.strDllName = table.ProcessDllName;
                    strOne.strClassName = table.ProcessClassName;
                    strOne.strFunName = table.ProcessFunName;
                    dicProcess.Add(strTableName, strOne);

                }

                if (dic.ContainsKey(strTableName))
                {
                    continue;
                }

                dic.Add(strTableName, BaseEX_BASE);

            }

            return true;
        }

        /// <summary>
        /// 获取主表对应的智能表
        /// </summary>
        /// <param name="subject">主体</param>
        /// <param name="listName">主表名称集</param>
        /// <param name="dic">主表-智能表 字典</param>
        /// <returns></returns>
        public bool GetBaseExRelationOut1(Subject subject, ref List<string> listName, ref Dictionary<string, BaseExRelatioOut> dic)
        {
            if (subject == null || listName == null || dic == null)
            {
                return false;
            }
            string strTableName = string.Empty;

            string strBaseExName = string.Empty;

            TableSets tables = new TableSets();
            TableSet table = new TableSet();

            BaseExs baseexs = new BaseExs();
            BaseEx baseex = new BaseEx();

            int nCount = 0;
            tables = subject.TableSets;

            int nCount2 = tables.Count;
            
            for (int i = 0; i < nCount2; i++)
            {
                table = tables[i];
                strTableName = table.StatTbl;
                // listName gets the Name of every table set, including those whose StatTbl is
                // already in dic, so listName can be longer than the dictionary.
                listName.Add(table.Name);
                BaseServerDebug.yDebugStrTime(strTableName);
                baseexs = table.BaseExs;

                BaseExRelatioOut BaseEX_BASE = new BaseExRelatioOut();
                BaseEX_BASE.BaseExTableList = new List<string>();

                nCount = baseexs.Count;
                for (int j = 0; j < nCount; j++)
                {
                    baseex = baseexs[j];
                    strBaseExName = baseex.Name;

                    // Every BaseEx Name is added here, empty or null ones too, and only
                    // BaseExTableList is created on the relation object.
                    BaseEX_BASE.BaseExTableList.Add(strBaseExName);
                }

                if (dic.ContainsKey(strTableName))
                {
                    continue;
                }

                dic.Add(strTableName, BaseEX_BASE);

            }

            return true;
        }

        /// <summary>
        /// 获取智能表对应的从表
        /// </summary>
        /// <param name="subject">主体</param>
        /// <param name="dic">智能表-从表 字典</param>
        /// <returns></returns>
        public bool GetBaseRelationEx(Subject subject, ref Dictionary<string, BaseExRelation> dic)
        {
            if (subject == null || dic == null)
            {
                return false;
            }
            string strTableName = string.Empty;

            string strBaseExName = string.Empty;
            string strBaseName = string.Empty;

            BaseExSets baseExs = new BaseExSets();
            BaseExSet baseEx = new BaseExSet();

            Bases bases = new Bases();
            Base bse = new Base();

            Flds flds = new Flds();
            Fld fld = new Fld();

            int nCount = 0;
            baseExs = subject.BaseExSets;

           
            int nCount2 = baseExs.Count;
            for (int i = 0; i < nCount2; i++)
            {
                baseEx = baseExs[i];
                // Each BaseExSet is keyed by its BaseEx name; the value lists the names of its
                // bases in order.
                strBaseExName = baseEx.BaseEx;
                bases = baseEx.Bases;
                int nCount3 = 0;

                BaseExRelation BaseEX_BASE = new BaseExRelation();
                BaseEX_BASE.BaseExBase = new List<string>();
                nCount3 = bases.Count;
                for (int k = 0; k < nCount3; k++)
                {
                    bse = bases[k];
                    strBaseName = bse.Name;

                    flds = bse.Flds;
                    int nCount4 = flds.Count;
                    for (int j = 0; j < nCount4; j++)
                    {
                        fld = flds[j]; 
                    }

                    BaseEX_BASE.BaseExBase.Add(strBaseName);
                }

                // A repeated BaseEx name keeps the first set's list, as does a key the caller
                // already supplied.
                if (dic.ContainsKey(strBaseExName))
                {
                    continue;
                }

                dic.Add(strBaseExName, BaseEX_BASE);

            }


            return true;
        }



        #region 新的取配置的接口方式
        /// <summary>
        /// 取指定从表的字段信息
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="strTblName"></param>
        /// <param name="baseinfor"></param>
        /// <returns></returns>
        public bool GetOneBaseStatInfor(Subject subject, string strTblName, ref StatInfor baseinfor)
        {
            // baseinfor must arrive with its four field lists already created, since they are only
            // appended to.
            if (subject == null || string.IsNullOrWhiteSpace(strTblName))
            {
                return false;
            }

            string strBase_key = "";

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset = new BaseExSet();
            Bases bases = new Bases();
            Base bsbtmp = new Base();
            Lays lays = new Lays();
            Lay lay = new Lay();

            Flds flds = new Flds();
            Fld fld = new Fld();

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;
            int flsCount = 0;

            for (int i = 0; i < basesCount; i++)
            {
                baseexset = baseexsets[i];
                strBase_key = baseexset.BaseEx;

                bases = baseexset.Bases;
                baseCount = bases.Count;
                for (int j = 0; j < baseCount; j++)
                {
                    // Every base named strTblName, in any BaseExSet, adds its fields, so a name
                    // used twice yields its fields twice. The four lists stay index-aligned per
                    // field, and true is returned even with no match.
                    if (bases[j].Name != strTblName)
                    {
                        continue;
                    }

                    bsbtmp = bases[j];

                    flds = bsbtmp.Flds;
                    lays = bsbtmp.Lays;
                    flsCount = flds.Count;
                    for (int k = 0; k < flsCount; k++)
                    {
                        fld = flds[k];
                        baseinfor.listFldName.Add(fld.Name);
                        baseinfor.listFldType.Add(fld.Type);
                        baseinfor.listnFldLen.Add(fld.tLen);
                        baseinfor.listnPointLen.Add(fld.tPointLen);
                    }
                }
            }

            return true;


        }


        /// <summary>
        /// 取智能表中具体的字典
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="strTblName"></param>
        /// <param name="bs"></param>
        /// <returns></returns>
        public bool GetBase(Subject subject, string strTblName, ref Base bs)
        {
            // bs must be non-null on entry even though it is replaced. If no base matches, it
            // keeps the caller's object and true is returned.
            if (subject == null || string.IsNullOrWhiteSpace(strTblName) || bs == null)
            {
                return false;
            }

            string strBase_key = "";

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset = new BaseExSet();
            Bases bases = new Bases();

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;

            for (int i = 0; i < baseexsets.Count; i++)
            {
                baseexset = baseexsets[i];
                strBase_key = baseexset.BaseEx;

                bases = baseexset.Bases;
                baseCount = bases.Count;
                for (int j = 0; j < baseCount; j++)
                {
                    if (bases[j].Name != strTblName)
                    {
                        continue;
                    }

                    // The loop does not stop at a match, so the last base with that name across
                    // all BaseExSets wins.
                    bs = bases[j];

                }
            }

            return true;


        }

        /// <summary>
        /// 取智能表的配置信息
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="dicStatInfor">指定表的信息字典</param>
        /// <returns></returns>
        public bool GetBaseStatInfor(Subject subject, ref Dictionary<string, StatInfor> dicStatInfor)
        {
            if (subject == null || dicStatInfor == null)
            {
                return false;
            }
            string strBase_key = "";

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset = new BaseExSet();
            Bases bases = new Bases();
            Base bsebtmp = new Base();
            Lays lays = new Lays();
            Lay laytmp = new Lay();

            Flds flds = new Flds();
            Fld fld = new Fld();

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;
            int laysCount = 0;
            int flsCount = 0;

            for (int i = 0; i < baseexsets.Count; i++)
            {
                baseexset = baseexsets[i];
                strBase_key = baseexset.BaseEx;

                bases = baseexset.Bases;
                baseCount = bases.Count;
                // One StatInfor is created per BaseExSet and shared by all of its bases. Fields
                // and layers from each base accumulate in it, and every base name in the set maps
                // to this same object.
                StatInfor statInfor = new StatInfor();
                statInfor.listFldName = new List<string>();
                statInfor.listFldType = new List<string>();
                statInfor.listhts = new List<Hashtable>();
                statInfor.listLays = new List<string>();
                statInfor.listnFldLen = new List<string>();
                statInfor.listnPointLen = new List<string>();


                for (int j = 0; j < baseCount; j++)
                {
                    bsebtmp = bases[j];

                    // Because the object is shared, the dll, function and class names end up as
                    // those of the set's last base. Example: bases A then B in one set make
                    // dic["A"] and dic["B"] the same object, holding both bases' fields and B's
                    // LibName.
                    statInfor.strDllName = bsebtmp.LibName;
                    statInfor.strFunName = bsebtmp.FunName;
                    statInfor.strClassName = bsebtmp.ClassName;

                    flds = bsebtmp.Flds;
                    lays = bsebtmp.Lays;
                    flsCount = flds.Count;
                    for (int k = 0; k < flsCount; k++)
                    {
                        fld = flds[k];
                        statInfor.listFldName.Add(fld.Name);
                        statInfor.listFldType.Add(fld.Type);
                        statInfor.listnFldLen.Add(fld.tLen);
                        statInfor.listnPointLen.Add(fld.tPointLen);
                    }

                    // One empty Hashtable is added per base, not per layer; layer relations are
                    // not read in this variant.
                    Hashtable ht = new Hashtable();
                    laysCount = lays.Count;
                    for (int k = 0; k < laysCount; k++)
                    {
                        laytmp = lays[k];
                        statInfor.listLays.Add(laytmp.Name);
                    }

                    statInfor.listhts.Add(ht);

                    // A base name already in the dictionary keeps its earlier entry, though the
                    // shared object still collected this base's fields.
                    if (dicStatInfor.ContainsKey(bsebtmp.Name))
                    {
                        continue;
                    }

                    dicStatInfor.Add(bsebtmp.Name, statInfor);
                }
            }

            return true;


        }


        /// <summary>
        /// 取智能表的配置信息
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="dicStatInfor"></param>
        /// <param name="dicBaseExInfor"></param>
        /// <returns></returns>
        public bool GetBaseStatInfor1(Subject subject, ref Dictionary<string, StatInfor> dicStatInfor, ref  Dictionary<string, BaseExInfor> dicBaseExInfor)
        {
            if (subject == null || dicStatInfor == null || dicBaseExInfor == null)
            {
                return false;
            }
            string strBase_key = "";

            BaseExSets baseexsets = new BaseExSets();
            BaseExSet baseexset = new BaseExSet();
            Bases bases = new Bases();
            Base bsebtmp = new Base();
            Lays lays = new Lays();
            Lay laytmp = new Lay();

            Flds flds = new Flds();
            Fld fld = new Fld();

            long nRatCount = 0;

            baseexsets = subject.BaseExSets;

            int basesCount = baseexsets.Count;
            int baseCount = 0;
            int laysCount = 0;
            int flsCount = 0;

            BaseExInfor tmpBaseExInfor;
            for (int i = 0; i < baseexsets.Count; i++)
            {
                baseexset = baseexsets[i];
                strBase_key = baseexset.BaseEx;

                tmpBaseExInfor = new BaseExInfor();
                // Process settings are stored only when ProcessClassName is non-empty, keyed by
                // the BaseEx name. Dictionary.Add throws if two such sets share a BaseEx name or
                // the caller's dictionary already holds it.
                if (!string.IsNullOrEmpty(baseexset.ProcessClassName))
                {
                    tmpBaseExInfor.strClassName = baseexset.ProcessClassName;
                    tmpBaseExInfor.strDllName = baseexset.ProcessDllName;
                    tmpBaseExInfor.strFunName = baseexset.ProcessFunName;
                    dicBaseExInfor.Add(strBase_key, tmpBaseExInfor);
                }

                bases = baseexset.Bases;
                baseCount = bases.Count;
                for (int j = 0; j < baseCount; j++)
                {
                    // Unlike GetBaseStatInfor, each base gets its own StatInfor, so the dll, class
                    // and function names belong to that base alone.
                    StatInfor statInfor = new StatInfor();
                    statInfor.listFldName = new List<string>();
                    statInfor.listFldType = new List<string>();
                    statInfor.listhts = new List<Hashtable>();
                    statInfor.listLays = new List<string>();
                    statInfor.listnFldLen = new List<string>();
                    statInfor.listnPointLen = new List<string>();
                    statInfor.dicLay2Sql = new Dictionary<string, string>();
                    bsebtmp = bases[j];

                    statInfor.strDllName = bsebtmp.LibName;
                    statInfor.strFunName = bsebtmp.FunName;
                    statInfor.strClassName = bsebtmp.ClassName;

                    flds = bsebtmp.Flds;
                    lays = bsebtmp.Lays;
                    flsCount = flds.Count;
                    for (int k = 0; k < flsCount; k++)
                    {
                        fld = flds[k];
                        statInfor.listFldName.Add(fld.Name);
                        statInfor.listFldType.Add(fld.Type);
                        statInfor.listnFldLen.Add(fld.tLen);
                        statInfor.listnPointLen.Add(fld.tPointLen);
                    }

                    // For each layer, listLays and listhts grow together, so listhts[k] holds
                    // layer k's relations from FromFldName to ToFldName. Hashtable.Add throws if
                    // one layer repeats a FromFldName, and nothing here catches it.
                    laysCount = lays.Count;
                    for (int k = 0; k < laysCount; k++)
                    {
                        laytmp = lays[k];
                        Hashtable ht = new Hashtable();
                        Relations rats = new Relations();
                        rats = laytmp.Relations;
                        nRatCount = rats.Count;
                        for (int l = 0; l < nRatCount; l++)
                        {
                            ht.Add(rats[l].FromFldName, rats[l].ToFldName);
                        }
                        statInfor.listLays.Add(laytmp.Name);

                        statInfor.listhts.Add(ht);

                        // Only layers with a SqlName get a dicLay2Sql entry, and the first SqlName
                        // seen for a layer name is kept.
                        if (!string.IsNullOrWhiteSpace(laytmp.SqlName) && !statInfor.dicLay2Sql.ContainsKey(laytmp.Name))
                        {
                            statInfor.dicLay2Sql.Add(laytmp.Name, laytmp.SqlName);
                        }

                    }

                    // A base name already present keeps its earlier StatInfor; the one built for
                    // this base is dropped.
                    if (dicStatInfor.ContainsKey(bsebtmp.Name))
                    {
                        continue;
                    }

                    dicStatInfor.Add(bsebtmp.Name, statInfor);
                }
            }

            return true;


        }




        /// <summary>
        /// 取重算的信息
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <param name="dicReInfor">NE/RL联动重算的（从表、与之关联的图层字典</param>
        /// <returns></returns>
        public bool GetReCalInfor(Subject subject, ref Dictionary<string, List<string>> dicReInfor)
        {
            #region//

            if (subject == null || dicReInfor == null)
            {

                return false;
            }

            RecalSet recalset = new RecalSet();
            ReLays relays = new ReLays();
            ReLay relay = new ReLay();

            ReFlds reflds = new ReFlds();
            long nLayCount = 0;
            long nFldCount = 0;

            try
            {
                // Reads the subject's RecalSet. A missing RecalSet or ReLays node throws a
                // NullReferenceException, which the catch below logs; the method then still
                // returns true with whatever was added so far.
                recalset = subject.RecalSet;

                relays = recalset.ReLays;
                nLayCount = relays.Count;
                for (int i = 0; i < nLayCount; i++)
                {
                    relay = relays[i];
                    // Null relay entries are skipped.
                    if (relay == null)
                    {
                        continue;
                    }

                    List<string> listTmp = new List<string>();

                    reflds = relay.ReFlds;

                    nFldCount = reflds.Count;
                    for (int j = 0; j < nFldCount; j++)
                    {
                        listTmp.Add(reflds[j].Name);
                    }

                    // Each relay maps to its ReFld names in order. For a repeated relay name the
                    // first list is kept, including a list the caller already supplied.
                    if (dicReInfor.ContainsKey(relay.Name))
                    {
                        continue;
                    }

                    dicReInfor.Add(relay.Name, listTmp);
                }

            }
            catch (System.Exception e)
            {
                BaseServerDebug.yDebugStrTime(e.Message);
            }


            return true;
            #endregion//
        }
        
       /// <summary>
        /// 判断RecalArea节点是否有效
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <returns></returns>
        public bool IsReCalAreaNode(Subject subject)
        {
            if (subject == null)
            {
                return false;
            }

            RecalArea recalarea = new RecalArea();
            int nType = 0;

            try
            {
                recalarea = subject.RecalArea;
                if (recalarea == null)
                {
                    return false;
                }

                // nType counts missing parts: one for a Common entry that is absent or has no
                // RecaDllName, and one for Specials that are absent or empty. Both missing gives 2
                // and false; either one present gives true. Example: no Common but two Specials
                // gives nType 1, so true.
                if (recalarea.RecalComm == null || string.IsNullOrWhiteSpace(recalarea.RecalComm.RecaDllName))
                {
                    nType++;
                }

                if (recalarea.RecalSpecials == null || recalarea.RecalSpecials.Count <= 0)
                {
                    nType++;
                }

                if (nType == 2)
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                BaseServerDebug.yDebugStrTime(e.Message);
                return false;
            }


            return true;
        }
        
        /// <summary>
        /// 获取Specials节点下的Special节点的数量
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <returns></returns>
        public int GetRecalSpecials(Subject subject)
        {
            int nCount = 0;
            if (subject == null)
            {
                return nCount;
            }

            RecalArea recalarea = new RecalArea();

            try
            {
                recalarea = subject.RecalArea;
                if (recalarea == null)
                {
                    return nCount;
                }

                RecalSpecials recalspecials = recalarea.RecalSpecials;
                if (recalspecials == null)
                {
                    return nCount;
                }

                // Returns the Special count. A null subject, missing RecalArea, missing Specials
                // or a logged exception gives 0.
                nCount = recalspecials.Count;
            }
            catch (System.Exception e)
            {
                BaseServerDebug.yDebugStrTime(e.Message);
                return 0;
            }


            return nCount;
        }

        /// <summary>
        /// 指示Common节点是否有效
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <returns></returns>
        public bool IsRecalComm(Subject subject)
        {
            #region//

            if (subject == null)
            {
                return false;
            }

            RecalArea recalarea = new RecalArea();

            try
            {
                recalarea = subject.RecalArea;
                if (recalarea == null)
                {
                    return false;
                }

                RecalComm reccomm = recalarea.RecalComm;
                // Common counts as valid only when RecaClassName is non-blank; a missing RecalArea
                // or Common gives false.
                if (reccomm == null || string.IsNullOrWhiteSpace(reccomm.RecaClassName))
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                BaseServerDebug.yDebugStrTime(e.Message);
                return false;
            }


            return true;
            #endregion//
        }

        /// <summary>
        /// 获取指定Specials节点下的Special下节点的信息
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <param name="nIndex">特殊sepcial的序号</param>
        /// <returns></returns>
        public bool GetRecalFun(Subject subject, int nIndex, ref string strRecalDll, ref string strClassName, ref string strFunName)
        {
            if (subject == null || nIndex < 0)
            {
                return false;
            }
            RecalArea recalarea = new RecalArea();

            recalarea = subject.RecalArea;
            if (recalarea == null)
            {
                return false;
            }

            RecalSpecials recalspecials = recalarea.RecalSpecials;
            if (recalspecials == null)
            {
                return false;
            }

            int nCount = recalspecials.Count;
            // nIndex is zero-based. With three Specials, indexes 0 to 2 pass, and 3 fails because
            // 3 < 3 + 1.
            if (nCount < nIndex + 1)
            {
                return false;
            }
            RecalSpecial recalspecial = recalspecials[nIndex];
            if (recalspecial == null)
            {
                return false;
            }

            // The refs are set only on this success path; every false return leaves them as passed
            // in.
            strRecalDll = recalspecial.RecaDllName;
            strClassName = recalspecial.RecaClassName;
            strFunName = recalspecial.RecaFunName;

            return true;
        }
       
        /// <summary>
        /// 获取Common节点下的信息
        /// </summary>
        /// <param name="subject">当前主题</param>
        /// <returns></returns>
        public bool GetReCalCommInfo(Subject subject, ref string strRecalDll, ref string strClassName, ref string strFunName, ref Dictionary<string, List<string>> dicReInfor)
        {
            #region//

            if (subject == null || dicReInfor == null)
            {

                return false;
            }

            ReLays relays = new ReLays();
            ReLay relay = new ReLay();

            ReFlds reflds = new ReFlds();
            long nLayCount = 0;
            long nFldCount = 0;

            try
            {
                RecalArea recalarea = new RecalArea();

                recalarea = subject.RecalArea;
                if (recalarea == null)
                {
                    return false;
                }
             
                RecalComm reccomm = recalarea.RecalComm;
                if (reccomm == null)
                {
                    return false;
                }

                // The three names are assigned before the relay loop, so they stay set even if the
                // loop later throws and the exception is logged.
                strRecalDll = reccomm.RecaDllName;
                strClassName = reccomm.RecaClassName;
                strFunName = reccomm.RecaFunName;

                // Relays under Common are read as in GetReCalInfor: relay name to ReFld names,
                // with the first list kept for a repeated name. A missing ReLays node throws, the
                // exception is logged, and the method returns true with the names already filled.
                relays = reccomm.ReLays;
                nLayCount = relays.Count;
                for (int i = 0; i < nLayCount; i++)
                {
                    relay = relays[i];
                    if (relay == null)
                    {
                        continue;
                    }

                    List<string> listTmp = new List<string>();

                    reflds = relay.ReFlds;

                    nFldCount = reflds.Count;
                    for (int j = 0; j < nFldCount; j++)
                    {
                        listTmp.Add(reflds[j].Name);
                    }

                    if (dicReInfor.ContainsKey(relay.Name))
                    {
                        continue;
                    }

                    dicReInfor.Add(relay.Name, listTmp);
                }

            }
            catch (System.Exception e)
            {
                BaseServerDebug.yDebugStrTime(e.Message);
            }


            return true;
            #endregion//
        }
        #endregion//

        /// <summary>
        /// Shared instance returned by GetStatCfg. The loading constructors, SetStatConfig and
        /// GetStatCfg all write it, and the last write wins.
        /// </summary>
        private static StatConfig m_statCfg = null;
    }
}
