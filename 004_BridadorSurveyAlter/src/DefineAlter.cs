/*
 * Holds the table and field names of the upload record, and rewrites the values of public static
 * string fields in this assembly's classes by reflection, driven by an XML file. SetFldAlterName
 * reads the file, builds an old-to-new value map for each child of the Config root, finds the
 * class named by that child, and replaces each field whose current value is a key in the map.
 * Names are only changed in memory, so code reading these fields sees the new names only after
 * SetFldAlterName has run.
 */
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 成果上传定义
    /// </summary>
    public class IID_DEFINE_BS
    {
        /// <summary>
        /// ftp下成果数据
        /// </summary>
        public const string IID_Data_In_Ftp_RootPathName = "ghzl";
        /// <summary>
        /// Unlike its neighbouring consts, this table name is a writable static field, so
        /// SetFldAlterName can replace it when the XML targets this class.
        /// </summary>
        public static string IID_BS_UPLOAD_TABLE = "IidUpload";
        public const string IID_BS_UPLOAD_FLD_ID = "ID";
        public const string IID_BS_UPLOAD_FLD_CASENO = "CaseNO";
        public const string IID_BS_UPLOAD_FLD_TIME = "UploadTime";
        public const string IID_BS_UPLOAD_FLD_DC = "UploadDC";
        public const string IID_BS_UPLOAD_FLD_GHQ = "UploadGhq";
        public const string IID_BS_UPLOAD_FLD_YEAR = "UploadYear";
        public const string IID_BS_UPLOAD_FLD_SCALE = "UploadScale";
        public const string IID_BS_UPLOAD_FLD_XZQ = "UploadXzq";
        public const string IID_BS_UPLOAD_FLD_PC = "UploadPc";
        public const string IID_BS_UPLOAD_FLD_DBNAME = "UploadDbName";
        public const string IID_BS_UPLOAD_FLD_FtpSvrName = "FtpSvcName";
        public const string IID_BS_UPLOAD_FLD_FtpUserName = "FtpUserName";
        public const string IID_BS_UPLOAD_FLD_FtpPassWord = "FtpPassWord";
        public const string IID_BS_UPLOAD_FLD_FtpPartPath = "FtpPartPath";
        public const string IID_BS_UPLOAD_FLD_State = "CaseState";
        public const string IID_BS_UPLOAD_FLD_Info = "CaseErrInfo";
        public const string IID_BS_UPLOAD_FLD_REMARKS = "Remarks";
        public const string IID_BS_UPLOAD_FLD_LocalPath = "LocalPath";
    }

    /// <summary>
    /// DE18, DE19, DE20, DE21 字段名修改类
    /// </summary>
    public class FldNameAlterBase
    {
        /// <summary>
        /// 过程：设置DE18, DE19, DE20, DE21 字段名
        /// </summary>
        public static void SetFldAlterName()
        {
            // The classes named in the XML are resolved through the assembly loaded from this
            // file's own location.
            string strDllPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            System.Reflection.Assembly dllAsmble = System.Reflection.Assembly.UnsafeLoadFrom(strDllPath);

            System.Collections.Generic.Dictionary<string, string> theDic = new System.Collections.Generic.Dictionary<string, string>();
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            string strXmlPath = BaseOper.BaseOperate.GetMainConfigPath();
            // The file is the Alter\FldNameAlter.xml file under the main config folder.
            strXmlPath = string.Format(@"{0}\Alter\FldNameAlter.xml", strXmlPath);
            try
            {
                xmlDoc.Load(strXmlPath);
                // Only a root element named Config is read; with any other root the loop does
                // nothing and no field changes.
                System.Xml.XmlNodeList nodeLst = xmlDoc.SelectNodes("/Config");
                foreach (System.Xml.XmlNode rootNode in nodeLst)
                {
                    System.Xml.XmlNodeList childNodeLst = rootNode.ChildNodes;
                    foreach (System.Xml.XmlNode childNode in childNodeLst)
                    {
                        // The map is built from the child node with oldName and newName, and a
                        // child that yields an empty or null map is skipped.
                        theDic = AlterCommonOper.GetDicFromXmlParentNode(childNode, "oldName", "newName");
                        if (null == theDic || theDic.Count <= 0)
                        {
                            continue;
                        }
                        // The class is found by the assembly's simple name, a dot and the tName
                        // attribute; if no such type exists, the child is skipped.
                        string strClsName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + childNode.Attributes["tName"].Value;
                        System.Type theType = dllAsmble.GetType(strClsName);
                        if (null == theType)
                        {
                            continue;
                        }
                        foreach (System.Reflection.FieldInfo fi in theType.GetFields())
                        {
                            string strOldValue = fi.GetValue(null).ToString().Trim();
                            // The match is on the field's current trimmed value, not its name. For
                            // example, a key 地块名称 would rewrite NAME_FLD_DKMC, and any other field
                            // holding that same value.
                            if (theDic.ContainsKey(strOldValue.Trim()))
                            {
                                object objChange = theDic[strOldValue.Trim()];
                                // A null new value leaves the field unchanged.
                                if (null == objChange)
                                {
                                    continue;
                                }
                                fi.SetValue(theType, objChange);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a missing tName attribute, ends the whole pass and is
                // only written to debug output; fields changed before it keep their new values.
                BaseOper.DebugTool.yDebugStr(ex.ToString());
            }
        }
    }
}
