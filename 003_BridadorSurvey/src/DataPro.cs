/*
 * Upgrades the attribute structure of source layers to match standard layers, driven by three
 * tables keyed by layer name: source classes, standard classes, and per-layer field maps from
 * source field name to standard field name, where a blank target means unmapped. LayerDataBath
 * builds those maps by exact name, standard alias and XML layer configs, and GetStdLayer loads
 * candidate classes from a local geodatabase. An Import call stores the tables in fields and then
 * runs DataPromote, either on a new thread or, for ImportNoProgress, directly. DataPromote first
 * writes the non-trivial mappings to an XML config file. For each layer it then swaps mapped field
 * definitions, applies the m_importOption rule through SelGradMethod, reorders fields to the
 * standard order and writes the structure back. Progress text and the result code pass between
 * threads through the process environment variables ThreadStatus and RtnValle.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
    public partial class DataPro
    {

        #region "字段属性处理方式枚举"

        /// <summary>
        ///  字段属性处理方式枚举
        /// </summary>
        public enum ImportOptions
        {
            /// <summary>
            ///原样入库，不做属性处理
            /// </summary>
            Default = 0,

            /// <summary>
            ///清除多余字段 标准属性结构没有映射的字段，直接清除
            /// </summary>
            Clear_None,

            /// <summary>
            ///标准字段没有与之映射的追加原始图层记录
            /// </summary>
            None_AddProperty,

            /// <summary>
            ///清除多余的，标准字段没有与之映射的追加原始图层记录
            /// </summary>
            Clear_AddProperty
        }

        #endregion "字段属性处理方式枚举"

        #region "进度条显示枚举"

        /// <summary>
        ///  进度条显示枚举
        /// </summary>
        public enum ProgressBarShow
        {
            /// <summary>
            ///内部不显示，在XML接口内显示
            /// </summary>
            None,

            /// <summary>
            ///Windows默认进度条
            /// </summary>
            WindowsStyle,

            /// <summary>
            ///DevExpress进度条
            /// </summary>
            XtraStyle,
        }

        #endregion "进度条显示枚举"

        #region "变量定义"

        /// <summary>
        /// 数据升级规则
        /// </summary>
        public ImportOptions m_importOption = ImportOptions.Default;

        /// <summary>
        /// Holds the worker thread built by GradeMethod or GradeMethodByWoekName. Each call
        /// replaces it with a new thread running DataPromote. On the XtraStyle path it is handed to
        /// FormProgress without being started by this class.
        /// </summary>
        private Thread m_thread = null;//处理线程

        /// <summary>
        /// Chooses how GradeMethod and GradeMethodByWoekName run the worker. None and WindowsStyle
        /// both just start the thread and return at once, while XtraStyle blocks in a modal
        /// FormProgress dialog. ImportNoProgress ignores this setting.
        /// </summary>
        public ProgressBarShow m_progressBarShow = ProgressBarShow.None;


        /// <summary>
        /// Key:原始要素类名称  Value:原始要素类
        /// </summary>
        private Hashtable m_hashtSrcSFCls = new Hashtable();


        /// <summary>
        /// Key:标准要素类名称  Value:标准要素类
        /// </summary>
        private Hashtable m_hashStdSFCls = new Hashtable();


        /// <summary>
        /// Key:被导入的图层名  Value: 属性映射关系   Key:导入要素类属性名称    Value:标准要素类属性名称
        /// </summary>
        private Hashtable m_hashtBathFld = new Hashtable();


        /// <summary>
        /// 数据结构升级的时候是否保持要素类中的属性默认值
        /// </summary>
        public bool m_bIsMaintai = false;

        #endregion

        #region "构造、析构负数"

        /// <summary>
        /// Takes no arguments. The three tables are replaced wholesale by whichever Import method
        /// runs, so m_importOption, m_progressBarShow and m_bIsMaintai must be set before that call
        /// for them to take effect.
        /// </summary>
        public DataPro()
        {

        }

        #endregion 构造、析构负数

        #region "函数"

        #region "私有函数"

        /// <summary>
        /// Applies m_importOption to each source layer by editing the class's own Fields and
        /// assigning the set back through the Fields property. Layers are walked from the
        /// source-class table and looked up by the same name in the map and standard tables. Any
        /// exception is shown in a message box and swallowed, so a failure stops the remaining
        /// layers without the caller being told. DataPromote_bak calls this before saving the
        /// config and before any field mapping.
        /// </summary>
        private void SelGradMethod()
        {
            try
            {
                // Default leaves every structure untouched. The other three options differ only in
                // whether unmapped source fields are deleted, missing standard fields are
                // appended, or both.
                switch (m_importOption)
                {
                    case ImportOptions.Default:
                        {

                        }
                        break;
                    case ImportOptions.Clear_None:
                        {
                            foreach (string strLayerName in m_hashtSrcSFCls.Keys)
                            {
                                // The environment variable is process-wide, so the latest status
                                // text can be read from any thread; it is overwritten for each
                                // layer.
                                Environment.SetEnvironmentVariable("ThreadStatus", "清除图层" + strLayerName + "多余字段");

                                // The map for this layer must exist in m_hashtBathFld. If it is
                                // missing, the cast yields null and the key loop below throws,
                                // which ends the whole pass through the catch.
                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[strLayerName] as Dictionary<string, string>;

                                var sFCls = m_hashtSrcSFCls[strLayerName] as IVectorCls;
                                // A layer whose source entry is absent or not an IVectorCls is
                                // skipped.
                                if (sFCls == null)
                                {
                                    continue;
                                }

                                MapGIS.GeoObjects.Att.Fields sFields = sFCls.Fields;            //获取第三种图层的属性结构

                                int iOldCount = sFCls.Fields.Count;

                                // Deletions are made on the Fields object and reach the class only
                                // when it is assigned back after the loop.
                                foreach (string strKeyFld in dicFieldMap.Keys)
                                {
                                    string strKey = string.Format("{0}", strKeyFld);

                                    // ID, mpArea, mpPerimeter and mpLength are never deleted, even
                                    // when unmapped. LayerDataBath leaves these names out of its
                                    // maps anyway.
                                    if (strKey == "ID" || strKey == "mpArea" || strKey == "mpPerimeter" || strKey == "mpLength")
                                    {
                                        continue;
                                    }

                                    // string.Format turns a null target into an empty string, so a
                                    // key mapped to null, empty or whitespace counts as unmapped.
                                    // Example: the map {A→B, C→null} deletes only C.
                                    string strValue = string.Format("{0}", dicFieldMap[strKeyFld]);
                                    if (string.IsNullOrWhiteSpace(strValue))
                                    {
                                        sFields.DeleteField(strKey);
                                    }
                                }

                                sFCls.Fields = sFields;
                            }
                        }
                        break;
                    // Runs the same deletion as Clear_None first, then re-reads the structure and
                    // appends every standard field whose name is not the target of any mapping.
                    case ImportOptions.Clear_AddProperty:
                        {
                            foreach (string strLayerName in m_hashtSrcSFCls.Keys)
                            {
                                Environment.SetEnvironmentVariable("ThreadStatus", "清除图层" + strLayerName + "多余字段并追加剩余标准字段");

                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[strLayerName] as Dictionary<string, string>;

                                var sFCls = m_hashtSrcSFCls[strLayerName] as IVectorCls;

                                // Despite its name, srcFCls is the standard class for the same
                                // layer name. Both classes must exist or the layer is skipped.
                                var srcFCls = m_hashStdSFCls[strLayerName] as IVectorCls;

                                ArrayList arrayList = new ArrayList();

                                if (sFCls == null || srcFCls == null)
                                {
                                    continue;
                                }

                                MapGIS.GeoObjects.Att.Fields sFields = sFCls.Fields;            //获取第三种图层的属性结构

                                int iOldCount = sFCls.Fields.Count;

                                //找到需要删除的字段
                                foreach (string strKeyFld in dicFieldMap.Keys)
                                {
                                    string strKey = string.Format("{0}", strKeyFld);

                                    if (strKey == "ID" || strKey == "mpArea" || strKey == "mpPerimeter" || strKey == "mpLength")
                                    {
                                        continue;
                                    }

                                    string strValue = string.Format("{0}", dicFieldMap[strKeyFld]);
                                    if (string.IsNullOrWhiteSpace(strValue))
                                    {
                                        sFields.DeleteField(strKey);
                                    }
                                }

                                sFCls.Fields = sFields;

                                //追加现有结构中没有的标准属性结构
                                sFields = sFCls.Fields;
                                // Walks the standard class's fields in order, so the appended
                                // fields keep the standard order among themselves.
                                int iFCount = srcFCls.Fields.Count;

                                for (int i = 0; i < iFCount; i++)
                                {
                                    string strFldName = srcFCls.Fields.GetItem(i).FieldName;
                                    // ContainsValue checks targets, not source names: a standard
                                    // field that some mapping already reaches is not appended
                                    // again. Example: the map {A→B, C→null} with standard fields
                                    // [B, D] appends only D.
                                    if (!dicFieldMap.ContainsValue(strFldName))
                                    {
                                        sFields.AppendField(srcFCls.Fields.GetItem(i));
                                        // The identity entry (D→D in the example) marks the
                                        // appended field as mapped, so the ordering step treats it
                                        // like any other mapped field. The ContainsKey check
                                        // avoids Add throwing when a source field of that name is
                                        // already a key.
                                        if (!dicFieldMap.ContainsKey(strFldName))
                                        {
                                            dicFieldMap.Add(strFldName, strFldName);
                                        }
                                    }
                                }
                                sFCls.Fields = sFields;

                                // Stores the same dictionary instance back under its key. The
                                // content is unchanged, but the hashtable itself is written.
                                m_hashtBathFld[strLayerName] = dicFieldMap;
                            }
                        }
                        break;
                    // Appends the missing standard fields without deleting anything, so unmapped
                    // source fields survive alongside the appended ones.
                    case ImportOptions.None_AddProperty:
                        {
                            //追加现有结构中没有的标准属性结构
                            foreach (string strLayerName in m_hashtSrcSFCls.Keys)
                            {
                                Environment.SetEnvironmentVariable("ThreadStatus", "对图层" + strLayerName + "追加剩余标准字段");

                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[strLayerName] as Dictionary<string, string>;

                                var sFCls = m_hashtSrcSFCls[strLayerName] as IVectorCls;

                                var srcFCls = m_hashStdSFCls[strLayerName] as IVectorCls;

                                if (sFCls == null || srcFCls == null)
                                {
                                    continue;
                                }

                                MapGIS.GeoObjects.Att.Fields sFields = sFCls.Fields;
                                int iFCount = srcFCls.Fields.Count;

                                for (int i = 0; i < iFCount; i++)
                                {
                                    string strFldName = srcFCls.Fields.GetItem(i).FieldName;
                                    if (!dicFieldMap.ContainsValue(strFldName))
                                    {
                                        sFields.AppendField(srcFCls.Fields.GetItem(i));
                                        if (!dicFieldMap.ContainsKey(strFldName))
                                        {
                                            dicFieldMap.Add(strFldName, strFldName);
                                        }
                                    }
                                }
                                sFCls.Fields = sFields;

                                m_hashtBathFld[strLayerName] = dicFieldMap;
                            }
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here. Callers get no signal other than the message
                // box, and maps handled before the failure keep any identity entries already
                // added.
                MessageBox.Show("请检查映射关系和传入数据匹配.可能的问题：" + ex.Message);
            }
        }

        /// <summary>
        /// 进行升级规则的修改（XML增加字段+属性映射定义）
        /// </summary>
        private void SelGradMethod(string layerName,MapGIS.GeoObjects.Att.Fields fields)
        {
            // Works on the Fields set that DataPromote passes in, not on the class; the caller
            // applies the result with UpdateFields. A blank layer name or a null field set returns
            // without change.
            if(string.IsNullOrEmpty(layerName) || fields==null)
            {
                return;
            }
            try
            {
                switch (m_importOption)
                {
                    case ImportOptions.Default:
                        {

                        }
                        break;
                    case ImportOptions.Clear_None:
                        {         //主要是清除来源图层属性结构中没有的字段
                            {
                                //
                                //获取来源图元对应的属性结构
                                //
                                Environment.SetEnvironmentVariable("ThreadStatus", "清除图层" + layerName + "多余字段");
                                // DataPromote calls this only for layers it took from the map
                                // table and whose map it has already iterated, so the map is
                                // present here.
                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[layerName] as Dictionary<string, string>;

                                int iOldCount = fields.Count;
                                // By the time DataPromote calls this, mapped source fields have
                                // already been replaced by their standard definitions, so deleting
                                // by the original key names removes only the unmapped fields.
                                // Example: with {A→B, C→null}, A's slot now carries B's
                                // definition, and DeleteField("C") removes C.
                                foreach (string strKeyFld in dicFieldMap.Keys)
                                {
                                    string strKey = string.Format("{0}", strKeyFld);
                                    if (strKey == "ID" || strKey == "mpArea" || strKey == "mpPerimeter" || strKey == "mpLength")
                                    {
                                        continue;
                                    }

                                    string strValue = string.Format("{0}", dicFieldMap[strKeyFld]);
                                    if (string.IsNullOrWhiteSpace(strValue))
                                    {
                                        fields.DeleteField(strKey);
                                    }
                                }
                            }
                        }
                        break;
                    case ImportOptions.Clear_AddProperty:
                        {         //在None_AddProperty的基础上，清除来源图层属性结构中没有的字段
                            {
                                //
                                //获取来源图元对应的属性结构
                                //
                                Environment.SetEnvironmentVariable("ThreadStatus", "清除图层" + layerName + "多余字段并追加剩余标准字段");
                                // srcFCls is the standard class for this layer. If it or its field
                                // set is missing or empty, the method returns before the deletion
                                // loop, so such a layer is not cleared either.
                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[layerName] as Dictionary<string, string>;
                                var srcFCls = m_hashStdSFCls[layerName] as IVectorCls;
                                ArrayList arrayList = new ArrayList();
                                if (srcFCls == null)
                                {
                                    return;
                                }
                                var srcFCls1 = srcFCls.Fields;                          //获取第二种图层的属性结构
                                if (srcFCls1 == null || srcFCls1.Count <= 0)
                                {
                                    return;
                                }

                                //找到需要删除的字段
                                foreach (string strKeyFld in dicFieldMap.Keys)
                                {
                                    string strKey = string.Format("{0}", strKeyFld);
                                    if (strKey == "ID" || strKey == "mpArea" || strKey == "mpPerimeter" || strKey == "mpLength")
                                    {
                                        continue;
                                    }
                                    string strValue = string.Format("{0}", dicFieldMap[strKeyFld]);
                                    if (string.IsNullOrWhiteSpace(strValue))
                                    {
                                        fields.DeleteField(strKey);
                                    }
                                }

                                //
                                //追加现有结构中没有的标准属性结构
                                //
                                MapGIS.GeoObjects.Att.Field fieldTemp = null;

                                int iSrFldCount = srcFCls1.Count;
                                // Uses the same append rule as the class-level version: a standard
                                // field is added only if no mapping already targets its name. An
                                // identity entry is then recorded so that DataPromote's ordering
                                // step moves the field into its standard position.
                                for (int k = 0; k < iSrFldCount; k++)
                                {
                                    fieldTemp = srcFCls1.GetItem(k);
                                    string strFldName = fieldTemp.FieldName;
                                    if (!dicFieldMap.ContainsValue(strFldName))
                                    {
                                        fields.AppendField(fieldTemp);
                                        if (!dicFieldMap.ContainsKey(strFldName))
                                        {
                                            dicFieldMap.Add(strFldName, strFldName);
                                        }
                                    }
                                }
                                // Only the standard class's Fields object fetched above is
                                // disposed here. The caller's set stays alive, and DataPromote
                                // disposes it after UpdateFields.
                                srcFCls1.Dispose();
                                m_hashtBathFld[layerName] = dicFieldMap;
                            }
                        }
                        break;
                    case ImportOptions.None_AddProperty:
                        {       //找到图属性结构与原标准图层相同图层的属性结构进行
                            {
                                //追加现有结构中没有的标准属性结构
                                Environment.SetEnvironmentVariable("ThreadStatus", "对图层" + layerName + "追加剩余标准字段");
                                Dictionary<string, string> dicFieldMap = m_hashtBathFld[layerName] as Dictionary<string, string>;
                                var srcFCls = m_hashStdSFCls[layerName] as IVectorCls;

                                // A missing standard class or an empty standard structure returns
                                // from the whole method. Each call handles a single layer.
                                if (srcFCls == null)
                                {
                                    return;
                                }
                                var srcFCls1 = srcFCls.Fields;                          //获取第二种图层的属性结构
                                if (srcFCls1 == null || srcFCls1.Count <= 0)
                                {
                                    return;
                                }

                                Field fieldTemp = null;

                                int iSrFldCount = srcFCls1.Count;
                                for (int k = 0; k < iSrFldCount; k++)
                                {
                                    //先将字段取到临时变量
                                    fieldTemp = srcFCls1.GetItem(k);

                                    string strFldName = fieldTemp.FieldName;
                                    if (!dicFieldMap.ContainsValue(strFldName))
                                    {
                                        fields.AppendField(fieldTemp);
                                        if (!dicFieldMap.ContainsKey(strFldName))
                                        {
                                            dicFieldMap.Add(strFldName, strFldName);
                                        }
                                    }
                                }
                                srcFCls1.Dispose();
                                m_hashtBathFld[layerName] = dicFieldMap;
                            }
                        }
                        break;
                    default:
                        {
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("请检查映射关系和传入数据匹配.可能的问题：" + ex.Message);
                // Unlike the parameterless version, this rethrows after the message. DataPromote's
                // own catch then shows the error again and abandons the remaining layers, so no
                // success status is set.
                throw;
            }
        }
        #endregion 私有函数

        #region "共有函数"

        /// <summary>
        ///  相应数据导入窗口的初始化函数，进行基本信息的传递
        /// </summary>
        /// <param name="hashtSrcSFCls"> Key:原始要素类名称  Value:原始要素类</param>
        /// <param name="hashStdSFCls">Key:标准要素类名称  Value:标准要素类</param>
        /// <param name="hashtBathFld">Key:导入要素类属性名称    Value:标准要素类属性名称</param>
        public void Import(Hashtable hashtSrcSFCls, Hashtable hashStdSFCls, Hashtable hashtBathFld)
        {
            // Keeps the caller's tables by reference. Identity entries that SelGradMethod adds to
            // a layer's map are therefore visible in the caller's hashtable afterwards.
            m_hashtSrcSFCls = hashtSrcSFCls;
            m_hashStdSFCls = hashStdSFCls;
            m_hashtBathFld = hashtBathFld;
            // Whether this returns before the work finishes depends on m_progressBarShow: with
            // None or WindowsStyle it returns immediately while the thread runs.
            GradeMethod();
        }

        /// <summary>
        ///  相应数据导入窗口的初始化函数，进行基本信息的传递
        /// </summary>
        /// <param name="hashtSrcSFCls"> Key:原始要素类名称  Value:原始要素类</param>
        /// <param name="hashStdSFCls">Key:标准要素类名称  Value:标准要素类</param>
        /// <param name="hashtBathFld">Key:导入要素类属性名称    Value:标准要素类属性名称</param>
        /// <param name="strWoekName">进度框名称</param>
        public void ImportByWorkName(Hashtable hashtSrcSFCls, Hashtable hashStdSFCls, Hashtable hashtBathFld, string strWoekName)
        {
            m_hashtSrcSFCls = hashtSrcSFCls;
            m_hashStdSFCls = hashStdSFCls;
            m_hashtBathFld = hashtBathFld;
            // Works like Import, except that the dialog title comes from strWoekName and no
            // completion message is shown afterwards.
            GradeMethodByWoekName(strWoekName);
        }

        /// <summary>
        /// 无窗口，直接进行属性映射 进行数据入库操作
        /// </summary>
        /// <param name="hashtSrcSFCls"> Key:原始要素类名称  Value:原始要素类</param>
        /// <param name="hashStdSFCls">Key:标准要素类名称  Value:标准要素类</param>
        /// <param name="hashtBathFld">Key:导入要素类属性名称    Value:标准要素类属性名称</param>
        public void ImportNoProgress(Hashtable hashtSrcSFCls, Hashtable hashStdSFCls, Hashtable hashtBathFld)
        {
            m_hashtSrcSFCls = hashtSrcSFCls;
            m_hashStdSFCls = hashStdSFCls;
            m_hashtBathFld = hashtBathFld;

            // Runs DataPromote on the calling thread, so this returns only when the upgrade is
            // done and m_progressBarShow has no effect. Errors are still reported by message box
            // rather than thrown.
            DataPromote(null);
        }

        #endregion "共有函数"

        #region "线程函数"
        /// <summary>
        /// 创建线程，调用数据入库函数，进行数据入库
        /// </summary>
        private void GradeMethod()
        {
            //创建线程
            ParameterizedThreadStart pts = new ParameterizedThreadStart(DataPromote);
            // A new thread is built on every call. Thread.Start without an argument passes null to
            // DataPromote's parameter, which it does not read.
            m_thread = new Thread(pts);

            switch (m_progressBarShow)
            {
                case ProgressBarShow.None:
                case ProgressBarShow.WindowsStyle:
                    {
                        // The caller is not blocked. When this returns, the classes and maps may
                        // still be changing on the worker thread.
                        m_thread.Start();
                    }
                    break;
                case ProgressBarShow.XtraStyle:
                    {
                        FormProgress progress = new FormProgress("属性结构升级中", m_thread);
                        // ShowDialog blocks this thread until the dialog closes. The thread is
                        // handed to FormProgress unstarted.
                        progress.ShowDialog();

                        string strRtnVal = "";
                        // RtnValle is read from the process environment, where DataPromote writes
                        // "0" on success.
                        strRtnVal = Environment.GetEnvironmentVariable("RtnValle");

                        if (!string.IsNullOrEmpty(strRtnVal))
                        {
                            int iFlag = -1;
                            // A text that cannot be parsed also leaves iFlag at 0, because
                            // TryParse writes 0 to its out argument on failure.
                            int.TryParse(strRtnVal, out iFlag);
                            if (iFlag == 0)
                            {
                                XtraMessageBox.Show(string.Format("属性结构升级完毕!"));
                            }
                        }

                        //结束当前窗口标题
                        if (Form.ActiveForm != null)
                        {
                            // Closes whichever form is active when the dialog returns, not a
                            // specific form.
                            Form.ActiveForm.Close();
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Uses the same threading as GradeMethod. The dialog title is supplied by the caller, with
        /// the default title used when it is empty, and RtnValle is not checked, so no completion
        /// message appears.
        /// </summary>
        private void GradeMethodByWoekName(string strWorkName)
        {
            //创建线程
            ParameterizedThreadStart pts = new ParameterizedThreadStart(DataPromote);
            m_thread = new Thread(pts);

            switch (m_progressBarShow)
            {
                case ProgressBarShow.None:
                case ProgressBarShow.WindowsStyle:
                    {
                        m_thread.Start();
                    }
                    break;
                case ProgressBarShow.XtraStyle:
                    {
                        if (string.IsNullOrEmpty(strWorkName))
                        {
                            strWorkName = "属性结构升级中";
                        }

                        FormProgress progress = new FormProgress(strWorkName, m_thread);
                        progress.ShowDialog();

                        //结束当前窗口标题
                        if (Form.ActiveForm != null)
                        {
                            Form.ActiveForm.Close();
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// 根据映射关系进行数据入库操作
        /// </summary>
        /// <param name="obj"></param>
        private void DataPromote_bak(object obj)
        {
            // Runs the class-level SelGradMethod before the config save and before the mapping.
            // Deletions and appends are therefore written to the classes first, and the maps
            // already carry identity entries for appended fields when they are saved;
            // SaveConfigData skips those entries because their key equals their target.
            DebugTool.yDebugStrTime("开始DataPromote升级 ");
            try
            {
                // A null map table is reported and ends the run without setting RtnValle.
                if (m_hashtBathFld == null)
                {
                    XtraMessageBox.Show("请检查配置");
                    return;
                }

                //按照映射关系先遍历图层
                if (m_hashtBathFld.Count != 0)
                {
                    //进行属性结构升级规则的修改
                    SelGradMethod();
                    //保存配置文件
                    SaveConfigData();

                    // Enumerates the map table directly. The class-level SelGradMethod has
                    // finished its writes to it, and nothing in this loop writes to the table.
                    foreach (object key in m_hashtBathFld.Keys)
                    {
                        Environment.SetEnvironmentVariable("ThreadStatus", "开始升级" + key + "图层");

                        //获取映射关系
                        Dictionary<string, string> dicFieldMap = m_hashtBathFld[key] as Dictionary<string, string>;

                        //获取原始图层
                        var sFCls = m_hashtSrcSFCls[key] as IVectorCls;

                        //获取标准图层
                        var srcFCls = m_hashStdSFCls[key] as IVectorCls;

                        if (sFCls != null && srcFCls != null)
                        {
                            //获取原始图层的属性结构
                            MapGIS.GeoObjects.Att.Fields srcFields = sFCls.Fields;

                            //获取标准图层的属性结构
                            MapGIS.GeoObjects.Att.Fields stdFields = srcFCls.Fields;

                            string strKey, strValue;
                            MapGIS.GeoObjects.Att.Field fieldSrc, fieldStd, fieldTemp;

                            // Shows the record counts of both classes in blocking message boxes
                            // for each layer.
                            DevExpress.XtraEditors.XtraMessageBox.Show("来源地块调查表" + sFCls.RecordCount.ToString());
                            DevExpress.XtraEditors.XtraMessageBox.Show("标准地块调查表" + srcFCls.RecordCount.ToString());

                            //修改属性结构
                            foreach (string strKeyFld in dicFieldMap.Keys)
                            {
                                strValue = dicFieldMap[strKeyFld];
                                // Blank targets are skipped before any lookup, so unmapped fields
                                // keep their original definitions.
                                if (string.IsNullOrWhiteSpace(string.Format("{0}", dicFieldMap[strKeyFld])))
                                {
                                    continue;
                                }
                                strKey = string.Format("{0}", strKeyFld);

                                fieldSrc = srcFields.GetItem(strKey);
                                if (fieldSrc == null)
                                {
                                    continue;
                                }
                                //原图层属性值赋初值
                                string strStdFld = string.Format("{0}", dicFieldMap[strKeyFld]);
                                if (!string.IsNullOrWhiteSpace(strStdFld))
                                {
                                    // fieldStd is used without a null check, so a target name
                                    // missing from the standard structure throws and ends the run
                                    // in the catch below.
                                    fieldStd = stdFields.GetItem(strStdFld);
                                    fieldStd.PtcPosition = fieldSrc.PtcPosition;
                                    srcFields.SetItem(strKey, fieldStd);

                                    // 修改原始图层的属性值
                                    if (m_bIsMaintai)
                                    {
                                        // Default values are written only when m_bIsMaintai is set
                                        // and the standard field has an extended definition with a
                                        // non-empty default.
                                        if (fieldStd.GetExtField() != null && fieldStd.GetExtField().DefVal != null && !string.IsNullOrEmpty(((string)fieldStd.GetExtField().DefVal)))
                                        {
                                            if (sFCls is SFeatureCls)
                                            {
                                                // Selects every record of a simple feature class.
                                                // With no record set, or with no attributes on the
                                                // first record, this field is skipped.
                                                RecordSet recordSet = sFCls.Select();
                                                if (recordSet != null)
                                                {
                                                    recordSet.MoveFirst();
                                                }
                                                else
                                                {
                                                    continue;
                                                }

                                                if (recordSet.Att == null)
                                                {
                                                    DebugTool.yDebugStrTime("结果简单要素类属性值为空，检查该简单要素类");
                                                    continue;
                                                }

                                                DebugTool.yDebugStrTime(string.Format("开始更新{0}图元记录", ((IBasCls)sFCls).ClsName));
                                                // The batch wraps the per-record loop and is closed
                                                // by EndBatch after the last record.
                                                sFCls.BeginBatch(BatchType.UpdateAttsBatchUpdataAttFields);
                                                MapGIS.GeoObjects.Att.Record record = null;

                                                do
                                                {
                                                    long nFID = recordSet.CurrentID;
                                                    record = recordSet.Att;
                                                    // Writes the default, as text, at the standard
                                                    // field's PtcPosition converted to short. The
                                                    // do-while handles the current record before testing
                                                    // MoveNext.
                                                    record.set_FldVal(System.Convert.ToInt16(fieldStd.PtcPosition), (object)((string)fieldStd.GetExtField().DefVal).ToString());
                                                    sFCls.UpdateAtt(nFID, record);
                                                } while (recordSet.MoveNext());
                                                sFCls.EndBatch();
                                                DebugTool.yDebugStrTime(string.Format("结束更新{0}图元记录", ((IBasCls)sFCls).ClsName));
                                            }
                                            else if (sFCls is AnnotationCls)
                                            {
                                                // Annotation and object classes use bulk helpers
                                                // that take the class handle instead of a record
                                                // loop.
                                                BaseGisFun.bridadorAnnClsAttSetBat(((IBasCls)sFCls).Handle, System.Convert.ToInt16(fieldStd.PtcPosition), ((string)fieldStd.GetExtField().DefVal).ToString());
                                            }
                                            else if (sFCls is ObjectCls)
                                            {
                                                BaseGisFun.bridadorOClsAttSetBat(((IBasCls)sFCls).Handle, System.Convert.ToInt16(fieldStd.PtcPosition), ((string)fieldStd.GetExtField().DefVal).ToString());
                                            }
                                        }
                                    }
                                }
                            }

                            //调整来源图层属性顺序
                            int iCounts = stdFields.Count;
                            for (int k = 0; k < iCounts; k++)
                            {

                                Field fld = stdFields.GetItem(k);
                                if (fld == null)
                                {
                                    continue;
                                }

                                //遍历映射关系，确定是否好朋友的情况

                                foreach (string strKeyFld in dicFieldMap.Keys)
                                {
                                    if (!string.IsNullOrWhiteSpace(string.Format("{0}", dicFieldMap[strKeyFld])))
                                    {
                                        if (string.Format("{0}", dicFieldMap[strKeyFld]) == fld.FieldName)
                                        {
                                            //调整顺序
                                            int iFieldCounts = srcFields.Count;

                                            for (int n = 0; n < iFieldCounts; n++)
                                            {
                                                fieldTemp = srcFields.GetItem(n);
                                                // Matches source fields by the map key, that is the
                                                // original source name. DataPromote instead matches
                                                // by the standard name.
                                                if (fieldTemp.FieldName.CompareTo(strKeyFld.ToString()) == 0)
                                                {
                                                    srcFields.Move(n, k);
                                                    break;
                                                }
                                            }
                                            break;
                                        }

                                    }
                                }
                            }

                            // Assigns the whole structure back through the Fields property rather
                            // than through UpdateFields.
                            sFCls.Fields = srcFields;
                        }
                    }
                }
                else
                {
                    Environment.SetEnvironmentVariable("RtnValle", string.Format("0"));
                    return;
                }

                Environment.SetEnvironmentVariable("RtnValle", string.Format("0"));
                DebugTool.yDebugStrTime("结束DataPromote升级 ");
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Upgrades one layer at a time on the Fields object taken from the class: map, then apply
        /// m_importOption, then reorder, then write everything in a single UpdateFields call.
        /// RtnValle "0" and FlowOper.Success are set only when the loop finishes or the map table
        /// is empty. Any exception leaves both unset and shows a message box.
        /// </summary>
        private void DataPromote(object obj)
        {
            DebugTool.yDebugStrTime("开始DataPromote升级 ");
            try
            {
                // A null map table is reported and ends the run without any status being set.
                if (m_hashtBathFld == null)
                {
                    XtraMessageBox.Show("请检查配置");
                    return;
                }

                //处理每个图层的属性结构
                Dictionary<int, string> dicFld = new Dictionary<int, string>();
                // An empty table skips the config save and all layers, but success is still
                // reported.
                if (m_hashtBathFld.Count != 0)
                {
                    //保存配置文件
                    SaveConfigData();

                    // Copies the layer names first because the per-layer SelGradMethod call writes
                    // back into m_hashtBathFld, and a Hashtable enumerator throws once the table
                    // has been modified.
                    List<string> lstLayerKeys = new List<string>();
                    foreach (object v in m_hashtBathFld.Keys)
                    {
                        lstLayerKeys.Add(v.ToString());
                    }

                    foreach (string strLyrName in lstLayerKeys)
                    {
                        Environment.SetEnvironmentVariable("ThreadStatus", "开始升级" + strLyrName + "图层");

                        //获取映射关系
                        Dictionary<string, string> dicFieldMap = m_hashtBathFld[strLyrName] as Dictionary<string, string>;

                        //获取原始图层
                        IVectorCls sFCls = m_hashtSrcSFCls[strLyrName] as IVectorCls;

                        //获取标准图层
                        IVectorCls srcFCls = m_hashStdSFCls[strLyrName] as IVectorCls;

                        dicFld.Clear();

                        // Layers missing either class are skipped without notice. SaveConfigData
                        // also left their maps out of the XML.
                        if (sFCls == null || srcFCls == null)
                        {
                            continue;
                        }

                        //获取原始图层的属性结构
                        MapGIS.GeoObjects.Att.Fields srcFields = sFCls.Fields;

                        //获取标准图层的属性结构
                        MapGIS.GeoObjects.Att.Fields stdFields = srcFCls.Fields;

                        string strKey = null, strValue = null;
                        MapGIS.GeoObjects.Att.Field fieldSrc, fieldStd, fieldTemp;

                        //修改属性结构
                        foreach (string strKeyFld in dicFieldMap.Keys)
                        {
                            strKey = strKeyFld;
                            strValue = dicFieldMap[strKeyFld];
                            // An entry with a null or empty key or target leaves that source field
                            // as it is.
                            if (string.IsNullOrEmpty(strKey) || string.IsNullOrEmpty(strValue))
                            {
                                continue;
                            }

                            // Source fields absent from the class and targets absent from the
                            // standard structure are skipped, so an outdated mapping does not fail
                            // the layer.
                            fieldSrc = srcFields.GetItem(strKey);
                            if (fieldSrc == null)
                            {
                                continue;
                            }

                            fieldStd = stdFields.GetItem(strValue);
                            if (fieldStd == null)
                            {
                                continue;
                            }
                            // The standard definition replaces the source field under the source
                            // key, keeping the source field's PtcPosition. Example: with {A→B},
                            // the slot that held A now carries B's definition.
                            fieldStd.PtcPosition = fieldSrc.PtcPosition;
                            srcFields.SetItem(strKey, fieldStd);
                        }
                        // Deletions and appends run only after the mapping, so deleting by
                        // original key names can no longer reach mapped fields.
                        SelGradMethod(strLyrName, srcFields);

                        int iCounts = stdFields.Count;

                        // For each standard position k, a source field is moved to k only if some
                        // mapping targets that standard name; the identity entries added by
                        // SelGradMethod let appended fields qualify too. Example: standard [A,B,C]
                        // and source after mapping [X,C,A], with A and C mapped. At k=0, A moves
                        // from 2 to 0, giving [A,X,C]; B has no mapping; at k=2, C is already at
                        // 2.
                        for (int k = 0; k < iCounts; k++)
                        {
                            Field fld = stdFields.GetItem(k);
                            if (fld == null)
                            {
                                continue;
                            }

                            //遍历映射关系，确定是否是"好朋友"的情况
                            foreach (string strKeyFld in dicFieldMap.Keys)
                            {
                                strValue = dicFieldMap[strKeyFld];
                                // Only the first map entry with this target is used. The break
                                // below ends the search even if no source field matched.
                                if (strValue == fld.FieldName)
                                {
                                    //调整顺序
                                    int iFieldCounts = srcFields.Count;

                                    for (int n = 0; n < iFieldCounts; n++)
                                    {
                                        fieldTemp = srcFields.GetItem(n);
                                        if (fieldTemp.FieldName.CompareTo(fld.FieldName) == 0)
                                        {
                                            srcFields.Move(n, k);
                                            break;
                                        }
                                    }
                                    break;
                                }

                            }

                        }

                        // UpdateFields writes the edited structure to the class. Both Fields
                        // objects are then disposed, so they must not be used after this.
                        sFCls.UpdateFields(srcFields);
                        srcFields.Dispose();
                        stdFields.Dispose();

                        // When m_bIsMaintai is set, default values are recalculated through two
                        // helpers, one taking the class and one taking its URL.
                        if (m_bIsMaintai)
                        {
                            BaseFldOper.CalFldDefaultVal(sFCls);
                            BaseToolOper.bridadorClsRecalcDefaultByURL(((IBasCls)sFCls).URL);
                        }
                    }

                }
                else
                {

                    Environment.SetEnvironmentVariable("RtnValle", string.Format("0"));
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                    return;
                }

                // Reached only after every layer has been processed; the same pair of status
                // writes also ends the empty-table branch.
                Environment.SetEnvironmentVariable("RtnValle", string.Format("0"));
                FlowOper.SetCurFlowStatus(FlowOper.Success);
                DebugTool.yDebugStrTime("结束DataPromote升级 ");
            }
            catch (Exception ex)
            {
                // Exceptions from any layer, including those rethrown by SelGradMethod, end the
                // run here. Layers already written by UpdateFields stay upgraded.
                XtraMessageBox.Show(ex.Message);
            }
        }


        #endregion "线程函数"

        #region "获取字段名"

        /// <summary>
        /// 获取二次调查图层字段名称
        /// </summary>
        /// <param name="iVectorCls"></param>
        /// <returns></returns>
        public static ArrayList FldNameList(IVectorCls iVectorCls)
        {
            // Returns field names in structure order. A null class, or a class of none of the
            // three kinds, gives an empty list because the new empty Fields is kept.
            ArrayList arrayList = new ArrayList();
            Fields fields = new Fields();

            if (iVectorCls != null)
            {
                if (iVectorCls is MapGIS.GeoDataBase.SFeatureCls)
                {
                    SFeatureCls sfeaturecls = iVectorCls as MapGIS.GeoDataBase.SFeatureCls;
                    if (sfeaturecls != null)
                    {
                        fields = sfeaturecls.Fields;
                    }
                }
                else if (iVectorCls is MapGIS.GeoDataBase.AnnotationCls)
                {
                    AnnotationCls annotationCls = iVectorCls as MapGIS.GeoDataBase.AnnotationCls;
                    if (annotationCls != null)
                    {
                        fields = annotationCls.Fields;
                    }
                }
                else if (iVectorCls is MapGIS.GeoDataBase.ObjectCls)
                {
                    fields = iVectorCls.Fields;
                }

                for (var i = 0; i < fields.Count; i++)
                {
                    arrayList.Add(fields.GetItem(i).FieldName);
                }
            }

            return arrayList;
        }

        /// <summary>
        /// 获取字段中文别名
        /// </summary>
        /// <param name="iVectorCls"></param>
        /// <returns></returns>
        public static Dictionary<string,string> FldNameDic(IVectorCls iVectorCls)
        {
            // Maps each non-empty alias to its field name. When two fields share an alias only the
            // first is kept. LayerDataBath uses this table to match a source field name against
            // standard aliases.
            Dictionary<string, string> dicStrField = new Dictionary<string, string>();
            Fields fields = new Fields();

            if (iVectorCls != null)
            {
                //判断基类的类型
                if (iVectorCls is MapGIS.GeoDataBase.SFeatureCls)
                {
                    SFeatureCls sfeaturecls = iVectorCls as MapGIS.GeoDataBase.SFeatureCls;
                    if (sfeaturecls != null)
                    {
                        fields = sfeaturecls.Fields;
                    }
                }
                else if (iVectorCls is MapGIS.GeoDataBase.AnnotationCls)
                {
                    AnnotationCls annotationCls = iVectorCls as MapGIS.GeoDataBase.AnnotationCls;
                    if (annotationCls != null)
                    {
                        fields = annotationCls.Fields;
                    }
                }
                else if (iVectorCls is MapGIS.GeoDataBase.ObjectCls)
                {
                    fields = iVectorCls.Fields;
                }

           
                for (var i = 0; i < fields.Count; i++)
                {
                    MapGIS.GeoObjects.Att.ExtField extField = fields.GetItem(i).GetExtField();
                    if (extField != null )
                    {
                        if(extField.Alias != "" && !dicStrField.ContainsKey(extField.Alias))
                           dicStrField.Add(extField.Alias, fields.GetItem(i).FieldName);
                    }
                }
            }

            return dicStrField;
        }

        /// <summary>
        /// 获取字段名
        /// </summary>
        /// <param name="iVectorCls"></param>
        /// <returns></returns>
        public static ArrayList FldNameListEx(IVectorCls iVectorCls)
        {
            // Returns, for each field, its alias when one is set and otherwise its name. Simple
            // feature and annotation classes are read here.
            ArrayList arrayList = new ArrayList();
            Fields fields = new Fields();

            if (iVectorCls != null)
            {
                //判断基类的类型
                if (iVectorCls is MapGIS.GeoDataBase.SFeatureCls)
                {
                    SFeatureCls sfeaturecls = iVectorCls as MapGIS.GeoDataBase.SFeatureCls;
                    if (sfeaturecls != null)
                    {
                        fields = sfeaturecls.Fields;
                    }
                }
                else if (iVectorCls is MapGIS.GeoDataBase.AnnotationCls)
                {
                    AnnotationCls annotationCls = iVectorCls as MapGIS.GeoDataBase.AnnotationCls;
                    if (annotationCls != null)
                    {
                        fields = annotationCls.Fields;
                    }
                }

                string strAlias;
                for (var i = 0; i < fields.Count; i++)
                {
                    // An empty alias, or a field without an extended definition, falls back to the
                    // field name, so every field of a handled class adds exactly one entry.
                    if (fields.GetItem(i).HasExtField)
                    {
                        strAlias = fields.GetItem(i).GetExtField().Alias;
                        if (!string.IsNullOrEmpty(strAlias))
                        {
                            arrayList.Add(fields.GetItem(i).GetExtField().Alias);
                        }
                        else
                        {
                            arrayList.Add(fields.GetItem(i).FieldName);
                        }
                    }
                    else
                    {
                        arrayList.Add(fields.GetItem(i).FieldName);
                    }

                } 
            }

            return arrayList;
        }

        #endregion "获取字段名"

        #region "XML配置接口"

        /// <summary>
        /// 进行基于XML文件的字段映射关系保存
        /// </summary>
        private void SaveConfigData()
        {
            // Merges the non-trivial mappings into an XML file under the main config path. A Fld
            // element with stdFld, srcFld and Type is written for each source field whose target
            // is non-blank and differs from its own name. Layers missing either class are not
            // written. Example: the map {A→B, C→C, D→null} writes only A→B.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string strPath = BaseOperate.GetMainConfigPath();
            strPath += "\\landtool\\ToolBox\\数据结构升级映射配置.xml";
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, Load does not resolve external resources such as DTDs.
            xmlDoc.XmlResolver = null;

            if (File.Exists(strPath))
            {
                xmlDoc.Load(strPath);
                XmlElement XeOM = xmlDoc.SelectSingleNode("GisMap") as XmlElement;
                // If the file has no GisMap root, it is left untouched and nothing is saved.
                if (XeOM == null)
                    return;
                XmlNodeList nodeListParent = XeOM.SelectNodes("Layer");

                string tNameValue = null, eNameValue = null;

                foreach (object layerKey in m_hashtBathFld.Keys)
                {
                    bool find = false;

                    //核实两个图层都存在
                    IVectorCls iVectorCls = m_hashtSrcSFCls[layerKey] as IVectorCls;
                    var srcFCls = m_hashStdSFCls[layerKey] as IVectorCls;

                    //数据库中没有源图层和标准图层，则不进行配置保存
                    if (iVectorCls == null || srcFCls == null)
                    {
                        continue;
                    }

                    string strKey = layerKey.ToString();
                    //获取映射关系
                    Dictionary<string, string> dicFieldMap = m_hashtBathFld[layerKey] as Dictionary<string, string>;

                    //遍历XML文件的配置文件节点
                    foreach (XmlNode node in nodeListParent)
                    {
                        XmlElement xeTemp = node as XmlElement;
                        tNameValue = xeTemp.GetAttribute("tName");
                        eNameValue = xeTemp.GetAttribute("eName");

                        // Every Layer element whose tName equals the layer name receives the
                        // additions, not just the first one.
                        if (tNameValue == strKey)
                        {
                            find = true;

                            //对于同名图层的别的图层映射关系,查找是否存在
                            ArrayList arrayList = new ArrayList();
                            // Collects the srcFld values already recorded so that a source field
                            // is never added twice. An existing entry is kept even if the current
                            // mapping now points to a different target.
                            if (xeTemp.HasChildNodes)
                            {
                                foreach (XmlNode nodeSon in xeTemp)
                                {
                                    XmlElement xeTemp1 = nodeSon as XmlElement;
                                    string tempFld = xeTemp1.GetAttribute("srcFld");
                                    arrayList.Add(tempFld);
                                }
                            }

                            //
                            //进行字段映射关系处理
                            //
                            foreach (string strKeyFld in dicFieldMap.Keys)
                            {
                                if (!string.IsNullOrWhiteSpace(string.Format("{0}", dicFieldMap[strKeyFld])))
                                {
                                    string Key = strKeyFld.ToString();
                                    string Value = string.Format("{0}", dicFieldMap[strKeyFld]);
                                    if (Key != Value && Value != "" && !arrayList.Contains(Key))
                                    {
                                        //将映射关系添加到XML文档中
                                        XmlElement xmlFld = xmlDoc.CreateElement("Fld");
                                        xmlFld.SetAttribute("stdFld", Value);
                                        xmlFld.SetAttribute("srcFld", Key);
                                        xmlFld.SetAttribute("Type", "REG");

                                        //添加到当前节点的Fld
                                        xeTemp.AppendChild(xmlFld);
                                    }
                                }
                            }

                        }

                    }

                    //
                    //如果没有找到原始图层与标准图层的映射结构，则添加
                    //
                    if (!find)
                    {
                        XmlElement xeTemp = xmlDoc.CreateElement("Layer");
                        xeTemp.SetAttribute("tName", strKey);
                        // A new Layer element stores the layer name in tName and the standard
                        // class's ClsName in eName. It is appended even if it ends up with no Fld
                        // children.
                        xeTemp.SetAttribute("eName", srcFCls.ClsName);

                        //添加字段映射关系
                        foreach (string strKeyFld in dicFieldMap.Keys)
                        {
                            if (!string.IsNullOrWhiteSpace(string.Format("{0}", dicFieldMap[strKeyFld])))
                            {
                                string Key = strKeyFld.ToString();
                                string Value = string.Format("{0}", dicFieldMap[strKeyFld]);
                                if (Key != Value && Value != "")
                                {
                                    //将映射关系添加到XML文档中
                                    XmlElement xmlFld = xmlDoc.CreateElement("Fld");
                                    xmlFld.SetAttribute("stdFld", Value);
                                    xmlFld.SetAttribute("srcFld", Key);
                                    xmlFld.SetAttribute("Type", "REG");

                                    //添加到当前节点的Fld
                                    xeTemp.AppendChild(xmlFld);
                                }
                            }
                        }

                        XeOM.AppendChild(xeTemp);
                    }
                }
                // The file is rewritten even when nothing was added.
                xmlDoc.Save(strPath);
            }
            else
            {
                // Without an existing file, a new document is built with a GisMap root and one
                // Layer element per layer that has both classes. A layer whose mappings are all
                // trivial gets an empty Layer element.
                XmlElement XeOM = xmlDoc.CreateElement("GisMap");
                XeOM.SetAttribute("tDemo", "二次详查图层标准");
                xmlDoc.AppendChild(XeOM);

                foreach (object keyLayer in m_hashtBathFld.Keys)
                {
                    //核实两个图层都存在
                    IVectorCls iVectorCls = m_hashtSrcSFCls[keyLayer] as IVectorCls;
                    if (iVectorCls == null)
                    {
                        continue;
                    }
                    var srcFCls = m_hashStdSFCls[keyLayer] as IVectorCls;
                    if (srcFCls == null)
                    {
                        continue;
                    }

                    string strKey = keyLayer.ToString();
                    //获取映射关系
                    Dictionary<string, string> dicFieldMap = m_hashtBathFld[keyLayer] as Dictionary<string, string>;

                    XmlElement xeTemp = xmlDoc.CreateElement("Layer");
                    xeTemp.SetAttribute("tName", strKey);
                    xeTemp.SetAttribute("eName", srcFCls.ClsName);

                    //添加字段映射关系
                    foreach (string strKeyFld in dicFieldMap.Keys)
                    {
                        if (!string.IsNullOrWhiteSpace(string.Format("{0}", dicFieldMap[strKeyFld])))
                        {
                            string Key = strKeyFld.ToString();
                            string Value = string.Format("{0}", dicFieldMap[strKeyFld]);
                            if (Key != Value && Value != "")
                            {
                                //将映射关系添加到XML文档中
                                XmlElement xmlFld = xmlDoc.CreateElement("Fld");
                                xmlFld.SetAttribute("stdFld", Value);
                                xmlFld.SetAttribute("srcFld", Key);
                                xmlFld.SetAttribute("Type", "REG");

                                //添加到当前节点的Fld
                                xeTemp.AppendChild(xmlFld);
                            }
                        }
                    }

                    //将属性映射添加到XML文档中
                    XeOM.AppendChild(xeTemp);
                }

                // Save throws if the target directory does not exist. The exception reaches
                // DataPromote's catch before any layer is upgraded.
                xmlDoc.Save(strPath);
            }
        }

        #endregion "XML配置接口"

        #region "初始化属性映射关系"

        /// <summary>
        /// 获取数据库中的所有来源图层或者标准图层
        /// </summary>
        /// <param name="hashtStdLayer">获得的标准图层或者来源图层</param>
        /// <param name="strSubjectName">类型：文件 SurveyTable.HDF还是CnsTable.hdf</param>
        public void GetStdLayer(ref Hashtable hashtStdLayer, string strSubjectName = null)
        {
            // Resolves the geodatabase file path and its registered name from strSubjectName. A
            // missing file or a failed local server connection returns with the table unchanged.
            string strpath = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(strSubjectName);
            string strName = BaseGlobalOper.bridadorGetCurSystemHdfName(strSubjectName);

            DebugTool.yDebugStrTime("属性结构升级需要的HDF路径:" + strpath);
            DebugTool.yDebugStrTime("属性结构升级需要的HDF名称:" + strName);

            if (!File.Exists(strpath))
            {
                DebugTool.yDebugStrTime(strpath + "不存在！");
                return;
            }
            MapGIS.GeoDataBase.Server server = new Server();
            if (!server.Connect("MapGisLocal", null, null))
            {
                DebugTool.yDebugStrTime("连接MapGisLocal出错！");
                return;
            }

            DataBase dbTarg = null;
            // A database not yet registered under that name is attached first, and GetDBID is read
            // again to open it. If attaching fails, dbTarg stays null and the method returns.
            if (server.GetDBID(strName) <= 0)
            {
                if (server.AttachGDB(strName, strpath, null) > 0)
                {
                    dbTarg = server.OpenGDB(server.GetDBID(strName));
                }
            }
            else
            {
                dbTarg = server.OpenGDB(server.GetDBID(strName));
            }
    
            if (dbTarg == null)
            {
                return;
            }
            List<int> XClsIDList = new List<int>();

            //遍历原始图层的情况
            XClsIDList = dbTarg.GetXclses(XClsType.Oper_FeatureClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("要素类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        SFeatureCls sFCls = new SFeatureCls();
                        sFCls = (SFeatureCls)dbTarg.GetXClass(XClsType.Oper_FeatureClass);
                        sFCls.Open(value, 0);
                        // The key is the alias, or the class name when the alias is empty, with
                        // spaces trimmed. The by-name GetStdLayer matches on this same key.
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        // Hashtable.Add throws on a duplicate key, so a class whose name repeats
                        // an earlier one, or a key already in the caller's table, is logged by the
                        // catch and skipped.
                        hashtStdLayer.Add(name, sFCls);
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

            XClsIDList = dbTarg.GetXclses(XClsType.Oper_AnnotationClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("注记类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        AnnotationCls sFCls = new AnnotationCls();
                        sFCls = (AnnotationCls)dbTarg.GetXClass(XClsType.Oper_AnnotationClass);
                        sFCls.Open(value, 0);
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        hashtStdLayer.Add(name, sFCls);
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

            XClsIDList = dbTarg.GetXclses(XClsType.Oper_ObjectClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("对象类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        ObjectCls sFCls = new ObjectCls();
                        sFCls = (ObjectCls)dbTarg.GetXClass(XClsType.Oper_ObjectClass);
                        sFCls.Open(value, 0);
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        hashtStdLayer.Add(name, sFCls);
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

        }

        /// <summary>
        /// 根据图层名称获取标准图层内容
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="strSubjectName">类型：文件 SurveyTable.HDF还是CnsTable.hdf</param>
        public IVectorCls GetStdLayer(string strLyrName,  string strSubjectName = null)
        {
            // Opens the same database as the table-filling overload but stops at the first class
            // whose trimmed alias-or-name equals strLyrName. Feature classes are searched first,
            // then annotation classes, then object classes. Returns null if nothing matches or the
            // database cannot be opened.
            string strpath = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(strSubjectName);
            string strName = BaseGlobalOper.bridadorGetCurSystemHdfName(strSubjectName);

            DebugTool.yDebugStrTime("属性结构升级需要的HDF路径:" + strpath);
            DebugTool.yDebugStrTime("属性结构升级需要的HDF名称:" + strName);

            if (!File.Exists(strpath))
            {
                DebugTool.yDebugStrTime(strpath + "不存在！");
                return null;
            }
            MapGIS.GeoDataBase.Server server = new Server();
            if (!server.Connect("MapGisLocal", null, null))
            {
                DebugTool.yDebugStrTime("连接MapGisLocal出错！");
                return null;
            }
            DataBase dbTarg = null;
            
            if (server.GetDBID(strName) <= 0)
            {
                if (server.AttachGDB(strName, strpath, null) > 0)
                {
                    dbTarg = server.OpenGDB(server.GetDBID(strName));
                }
            }
            else
            {
                dbTarg = server.OpenGDB(server.GetDBID(strName));
            }

            if (dbTarg == null)
            {
                return null;
            }

            List<int> XClsIDList = new List<int>();

            //遍历原始图层的情况
            XClsIDList = dbTarg.GetXclses(XClsType.Oper_FeatureClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("要素类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        SFeatureCls sFCls = new SFeatureCls();
                        sFCls = (SFeatureCls)dbTarg.GetXClass(XClsType.Oper_FeatureClass);
                        sFCls.Open(value, 0);
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        // Non-matching classes are closed before moving on. The matching class is
                        // returned open, and the caller owns it.
                        if(strLyrName!=name)
                        {
                            sFCls.Close();
                            continue;
                        }

                        return sFCls;
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

            XClsIDList = dbTarg.GetXclses(XClsType.Oper_AnnotationClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("注记类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        AnnotationCls sFCls = new AnnotationCls();
                        sFCls = (AnnotationCls)dbTarg.GetXClass(XClsType.Oper_AnnotationClass);
                        sFCls.Open(value, 0);
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        if (strLyrName != name)
                        {
                            sFCls.Close();
                            continue;
                        }

                        return sFCls;
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

            XClsIDList = dbTarg.GetXclses(XClsType.Oper_ObjectClass, -1);
            if (XClsIDList != null && XClsIDList.Count > 0)
            {
                DebugTool.yDebugStrTime("对象类标准图层个数:" + XClsIDList.Count);

                foreach (int value in XClsIDList)
                {
                    try
                    {
                        ObjectCls sFCls = new ObjectCls();
                        sFCls = (ObjectCls)dbTarg.GetXClass(XClsType.Oper_ObjectClass);
                        sFCls.Open(value, 0);
                        string name = sFCls.AliasName;
                        if (name == "")
                        {
                            name = sFCls.ClsName;
                        }
                        name = name.Trim();

                        if (strLyrName != name)
                        {
                            sFCls.Close();
                            continue;
                        }

                        return sFCls;
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        continue;
                    }
                }
            }

            // Reached when no class of any of the three kinds carries the requested name.
            return null;
        }

        /// <summary>
        /// 根据图层和图层属性表，来确定批量导入信息
        /// </summary>
        /// <param name="hashtSrcLayer"></param>
        /// <param name="hashtStdLayer"></param>
        /// <param name="hashtLayerAll"></param>
        /// <param name="m_allLayerConfig">手动添加自己配置的xml文档</param>
        public void LayerDataBath(Hashtable hashtSrcLayer, Hashtable hashtStdLayer, ref Hashtable hashtLayerAll, List<XmlLayerConfig> m_allLayerConfig)
        {
            // Fills, for every source layer that also has a standard layer, the caller's per-layer
            // map from source field name to standard field name. Fields named in this list never
            // enter a map, so the Clear options cannot delete them and SaveConfigData never
            // records them.
            List<string> lstExFld = new List<string>() 
            { 
                "ID",
                "mpArea",
                "mpPerimeter",
                "mpLength",
                "mpLayer"
            };

            Dictionary<string, string> dicFieldMap = new Dictionary<string, string>();

            ArrayList aSrcArray = new ArrayList();
            ArrayList aStdArray = new ArrayList();

            Dictionary<string, string> dicFieldMapAlias = new Dictionary<string, string>();
            bool isFirst = false;
            string strkeyName = "", strValue;
            IVectorCls iVectorClsTemp = null;
            IVectorCls srcFCls = null;
            //遍历所有图层
            foreach (object key111 in hashtSrcLayer.Keys)
            {
                strkeyName = key111.ToString();
                //获取映射关系
                dicFieldMap = hashtLayerAll[strkeyName] as Dictionary<string, string>;

                //获取同名的简单要素类型图层
                iVectorClsTemp = hashtSrcLayer[strkeyName] as IVectorCls;

                //没有存在相同图层跳过
                if (!hashtStdLayer.ContainsKey(strkeyName))
                {
                    continue;
                }

                //判断hashtStdLayer里面是否包含标准的图层内容
                srcFCls = hashtStdLayer[strkeyName] as IVectorCls;
                aSrcArray = FldNameList(iVectorClsTemp);
                aStdArray = FldNameList(srcFCls);
                dicFieldMapAlias = FldNameDic(srcFCls);
                // Each source field is matched in priority order: exact standard name, then a
                // standard alias equal to the source name, then the special slope rule, then the
                // layer configs; if nothing matches, it is recorded with a null target. Example:
                // source [ID,A,B,C] and standard [A,D] with D aliased "B", and no config. ID is
                // skipped, A→A, B→D and C→null, and a Clear option later deletes C.
                foreach (string item in aSrcArray)
                {
                    string Key = item;          //获取前一个属性结构的字段名称
                    if (lstExFld.Contains(Key))
                    {
                        continue;
                    }
                    if (aStdArray.Contains(Key))      //判断字段名是否包含
                    {
                        dicFieldMap.Add(item, Key);
                        continue;
                    }
                    else if (dicFieldMapAlias.TryGetValue(Key, out strValue))
                    {
                        dicFieldMap.Add(item, strValue);
                        continue;
                    }

                    // On the layer "地类图斑", either source name "耕地坡度级" or "耕地坡度级别" maps to the
                    // standard "耕地坡度级别" when the standard has it, and only the first of the two
                    // that is seen gets mapped. Otherwise the field gets no map entry at all, not
                    // even a null one, so a Clear option will not delete it.
                    if (strkeyName == "地类图斑" && (item == "耕地坡度级" || item == "耕地坡度级别"))
                    {
                        if (!dicFieldMap.ContainsKey("耕地坡度级") && !dicFieldMap.ContainsKey("耕地坡度级别"))
                        {
                            if (aStdArray.Contains("耕地坡度级别"))
                            {
                                dicFieldMap.Add(item, "耕地坡度级别");
                            }
                        }
                        continue;
                    }
                    else
                    {
                        //解决在 XML中没有找到情况下，通过宗地面积，宗地编码模糊匹配的问题
                        for (int m = 0; m < m_allLayerConfig.Count; m++)
                        {
                            if (strkeyName == m_allLayerConfig[m].layereName || strkeyName == m_allLayerConfig[m].layertName)
                            {
                                for (int v = 0; v < m_allLayerConfig[m].fldList.Count; v++)
                                {
                                    if (Key == m_allLayerConfig[m].fldList[v].srcFldName)
                                    {
                                        dicFieldMap.Add(item, m_allLayerConfig[m].fldList[v].stdFldName);
                                        isFirst = true;
                                    }

                                }
                            }

                        }
                        // isFirst records whether any config matched this field. It is reset after
                        // each field so the next field starts clear.
                        if (!isFirst)
                        {
                            if (!dicFieldMap.ContainsKey(item))
                                dicFieldMap.Add(item, null);
                        }
                        isFirst = false;
                    }

                }
            }
        }

        #endregion "初始化属性映射关系"

        #endregion 函数


    }

}
