/*
 * Checks vector feature classes before batch processing against a template schema stored in a
 * geodatabase. CheckDataStruct gets the database through GetGdbPtr, which connects to the local
 * server and then opens or attaches the database named in the current system settings. It then
 * opens the template class by name and compares fields in both directions by type, MskLength and
 * PointLength. The other two checks test whether a class has the project-name field and whether
 * any of its records leaves that field blank. GetGdbPtr releases the server before returning, so
 * CheckDataStruct must close and dispose the database itself.
 */
namespace Bridador.SurveyAlter
{
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Att;
    using System.Collections.Generic;

    /// <summary>
    /// 多文件批量处理数据检查公共类
    /// </summary>
    public class MultiAlterDataCheck
    {
        /// <summary>
        /// 检验数据结构, 模板结构允许多出 mpArea,mpPerimeter,mpLayer 后面包括 项目名称 字段
        /// </summary>
        /// <param name="sfcls">需要检验的要素类</param>
        /// <param name="strHdfStdName">库结构模板名</param>
        /// <returns>检验结果</returns>
        public bool CheckDataStruct(IVectorCls sfcls, string strHdfStdName)
        {
            // A null class or a blank template name returns false, the same result as a structure
            // mismatch.
            if(null == sfcls || string.IsNullOrWhiteSpace(strHdfStdName))
            {
                return false;
            }
            // 结构例外字段
            List<string> lstExceptionFields = new List<string> { "mparea", "mpperimeter", "mplayer" };
            bool bRet = true;
            // Despite its name, hdfStdFields holds the fields of the class being checked, and
            // hdfFields will hold the template's fields.
            Fields hdfStdFields = sfcls.Fields;
            Fields hdfFields = null;
            DataBase gdbPtr = GetGdbPtr();
            if(null != gdbPtr && gdbPtr.HasOpened)
            {
                SFeatureCls sfclsHdfStd = new SFeatureCls(gdbPtr);
                if(sfclsHdfStd.Open(strHdfStdName))
                {
                    hdfFields = sfclsHdfStd.Fields;
                }
                if(null != hdfFields)
                {
                    // 库结构中多的字段
                    List<string> lstMoreFeilds = new List<string>();
                    // First pass: each template field outside the exception list must exist in the
                    // checked class with equal type, MskLength and PointLength. The first
                    // difference stops the loop with false. Only the exception test lowercases the
                    // name, so lookups in the other class use the exact name.
                    int nFields = hdfFields.Count;
                    for(int i = 0; i < nFields; ++i)
                    {
                        Field field = hdfFields.GetItem(i);
                        if(null != field)
                        {
                            string strFieldName = field.FieldName;
                            if(!lstExceptionFields.Contains(strFieldName.ToLower()))
                            {
                                Field fieldTemp = hdfStdFields.GetItem(strFieldName);
                                if(null != fieldTemp)
                                {
                                    if(fieldTemp.FieldType != field.FieldType)
                                    {
                                        bRet = false;
                                        break;
                                    }
                                    if(fieldTemp.MskLength != field.MskLength)
                                    {
                                        bRet = false;
                                        break;
                                    }
                                    if(fieldTemp.PointLength != field.PointLength)
                                    {
                                        bRet = false;
                                        break;
                                    }
                                    // Matched names are recorded so the second pass skips them.
                                    // Example: template A, B, mpArea and class A, B, 项目名称 give the
                                    // list {A, B}, and mpArea is ignored as an exception.
                                    lstMoreFeilds.Add(strFieldName);
                                }
                                else
                                {
                                    bRet = false;
                                    break;
                                }
                                field.Dispose();
                            }
                        }
                    }
                    if(bRet)
                    {
                        // Adding 项目名称 lets the checked class carry that field even when the
                        // template lacks it.
                        if(!lstMoreFeilds.Contains("项目名称"))
                        {
                            lstMoreFeilds.Add("项目名称");
                        }
                        // Second pass: every class field not already matched and not an exception
                        // must also exist in the template with equal properties. Continuing the
                        // example, A, B and 项目名称 are all skipped, so the result is true. An extra
                        // class field C is not found in the template, so the result is false.
                        int nTemp = hdfStdFields.Count;
                        for(int i = 0; i < nTemp; ++i)
                        {
                            Field fieldTemp = hdfStdFields.GetItem(i);
                            if(null != fieldTemp)
                            {
                                string strFieldName = fieldTemp.FieldName;
                                if(!lstExceptionFields.Contains(strFieldName.ToLower()) && !lstMoreFeilds.Contains(strFieldName))
                                {
                                    Field field = hdfFields.GetItem(strFieldName);
                                    if(null != field)
                                    {
                                        if(field.FieldType != fieldTemp.FieldType)
                                        {
                                            bRet = false;
                                            break;
                                        }
                                        if(field.MskLength != fieldTemp.MskLength)
                                        {
                                            bRet = false;
                                            break;
                                        }
                                        if(field.PointLength != fieldTemp.PointLength)
                                        {
                                            bRet = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        bRet = false;
                                        break;
                                    }
                                    fieldTemp.Dispose();
                                }
                            }
                        }
                    }
                }
                // The template class is closed here whether or not Open succeeded.
                sfclsHdfStd.Close();
                sfclsHdfStd.Dispose();
            }

            if(null != hdfStdFields)
            {
                hdfStdFields.Dispose();
            }
            if(null != hdfFields)
            {
                hdfFields.Dispose();
            }
            // GetGdbPtr hands over an open database without keeping any reference to it, so it is
            // closed and disposed here.
            if(null != gdbPtr)
            {
                gdbPtr.Close();
                gdbPtr.Dispose();
            }
            return bRet;
        }

        /// <summary>
        /// 检验是否存在项目名称字段
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="strBgxm">字段名称</param>
        /// <returns>检验结果</returns>
        public bool CheckExistBGXMFeild(IVectorCls sfcls, string strBgxm = "项目名称")
        {
            if(null == sfcls)
            {
                return false;
            }
            // The field is looked up by its exact name, 项目名称 by default. A class whose Fields is
            // null reports the field as missing.
            return null == sfcls.Fields ? false : null != sfcls.Fields.GetItem(strBgxm);
        }

        /// <summary>
        /// 检验项目名称字段值是否存在空值
        /// </summary>
        /// <param name="strUrl">要素类的url</param>
        /// <returns>项目名称字段存在空值</returns>
        public bool CheckXmmcExistNull(string strUrl)
        {
            // An empty URL, a class that fails to open, or a class with zero records all return
            // false, meaning no blank value was found.
            if(string.IsNullOrEmpty(strUrl))
            {
                return false;
            }
            // 要素类
            SFeatureCls sfCls = new SFeatureCls();
            // 记录集
            MapGIS.GeoDataBase.RecordSet recordSet = null;
            bool bRef = false;
            if(!sfCls.Open(strUrl) || sfCls.Count == 0)
            {
                return false;
            }
            QueryDef queryDef = new QueryDef();
            // No filter is set on the query definition, and the cursor flags are combined with a
            // bitwise OR.
            queryDef.CursorType = SetCursorType.SFeatureCursor | SetCursorType.DynamicCursor;
            recordSet = sfCls.Select(queryDef);
            string strVal;
            if(null != recordSet)
            {
                recordSet.MoveFirst();
                while(!recordSet.IsEOF)
                {
                    // The value is always read from the fixed name 项目名称 and converted to a string,
                    // even if CheckExistBGXMFeild was called with another name. Empty or
                    // whitespace-only text counts as blank, and the first blank ends the scan.
                    strVal = recordSet.Att.GetFldToStr("项目名称");
                    if(string.IsNullOrWhiteSpace(strVal))
                    {
                        bRef = true;
                        break;
                    }
                    recordSet.MoveNext();
                }
                // The record set is detached before it is disposed, and this happens on both the
                // early-break path and the end-of-records path.
                recordSet.Detach();
                recordSet.Dispose();
            }
            queryDef.Dispose();
            sfCls.Close();
            sfCls.Dispose();
            return bRef;
        }

        /// <summary>
        /// 获取要素库属性库指针
        /// </summary>
        /// <returns></returns>
        private DataBase GetGdbPtr()
        {
            Server gdbSvr = null;
            DataBase gdbPtr = null;
            short i = 0;
            string strHdfStandardName = "";
            string strHdfFilePath = "";
            // The template database name and its file path both come from the current system
            // settings.
            strHdfStandardName = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemHdfName(null);
            strHdfFilePath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemHdfFilePath(null, false);
            gdbSvr = new Server();
            gdbPtr = new DataBase();
            // The local server is connected with an empty user and password. If the connection
            // fails, both objects are disposed and null is returned.
            if(!gdbSvr.Connect("MapGISLocal", "", ""))
            {
                if(null != gdbPtr)
                {
                    gdbPtr.Dispose();
                }
                if(null != gdbSvr)
                {
                    gdbSvr.Dispose();
                }
                return null;

            }
            // A positive ID means the name is already registered on the server, so an open is
            // tried first. If that open fails, the registration is detached so the database can be
            // attached again from its file below. The flag i is 1 only when the database is
            // already open.
            if(gdbSvr.GetDBID(strHdfStandardName) > 0)
            {
                gdbPtr = gdbSvr.OpenGDB(strHdfStandardName);
                if(null == gdbPtr || !gdbPtr.HasOpened)
                {
                    gdbSvr.DetachGDB(strHdfStandardName);
                    i = 0;
                }
                else
                {
                    i = 1;
                }
            }
            else
            {
                i = 0;
            }
            // An AttachGDB result of zero or less is a failure: the server is disconnected and
            // null is returned. The DataBase created at the start is replaced by whatever OpenGDB
            // returns.
            if(0 == i)
            {
                // 连接库
                if(0 >= gdbSvr.AttachGDB(strHdfStandardName, strHdfFilePath, null))
                {
                    if(null != gdbSvr)
                    {
                        if(gdbSvr.HasConnect)
                        {
                            gdbSvr.DisConnect();
                        }
                        gdbSvr.Dispose();
                    }
                    if(null != gdbPtr)
                    {
                        gdbPtr.Dispose();
                    }
                    return null;
                }//end if
                // After a successful attach, the database is opened once more. If that open also
                // fails, the result is null.
                if(null == gdbPtr || !gdbPtr.HasOpened)//连接成功后如果gdb没有打开,进行下一次判断
                {
                    if(null != gdbSvr && gdbSvr.HasConnect)
                    {
                        gdbPtr = gdbSvr.OpenGDB(strHdfStandardName);
                        if(null == gdbPtr || !gdbPtr.HasOpened)
                        {
                            gdbPtr = null;
                        }
                    }
                }
            }
            // Returns either an opened database or null. The server is only needed to open it and
            // is released here; the caller is responsible for closing and disposing the database.
            gdbSvr.DisConnect();
            gdbSvr.Dispose();
            return gdbPtr;
        }
    }
}
