/*
 * Checks one or more selected simple feature classes against a chosen standard feature class. Each
 * one must use a spatial reference whose name is in an allowed list, and must contain every field
 * of the standard, compared through FieldInformation.CompareTo. The user first picks the standard
 * with the upper button edit. The second button then reads the standard's fields into
 * m_lstFieldInfo, loads the allowed names into m_lstSpaRefName from a configuration XML (or three
 * built-in names), and opens a multi-select dialog. Each chosen path becomes a ProcessItemInfo
 * whose delegate is CheckSpaRefAndStructure, and a ProgressControler runs those items and shows
 * per-item logs.
 */
#region 命名空间
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.UI.Controls;
using Field = MapGIS.GeoObjects.Att.Field;
#endregion
namespace Bridador.Survey
{
    public partial class FormMain : FormBase
    {
        #region "-构造函数-"

        /// <summary>
        /// 默认头构造
        /// </summary>
        /// <param name="strTitle">窗体标题</param>
        /// <param name="obj">接口参数 例如:FormBase窗体：FormAppInterface对象，混合类型参数请自行抓包（object[]）</param>
        public FormMain(string strTitle, object obj)
            : base(strTitle, obj)
        {
            // Creates the controls and wires the three Click handlers to the methods below.
            InitializeComponent();
        }
        #endregion
        #region 变量区

        /// <summary>
        /// 标准简单要素类字段集合
        /// </summary>
        private List<FieldInformation> m_lstFieldInfo = null;

        /// <summary>
        /// 坐标系集合
        /// </summary>
        private List<string> m_lstSpaRefName = null;
        #endregion
        #region "-按钮事件-"

        /// <summary>
        /// 选取待检图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectSfclses_Click(object sender, EventArgs e)
        {
            // The standard is known only by the text of the button edit, which
            // btnSelectStandardSfcls_Click sets. If that path cannot be opened, GetLstFieldInfo
            // returns null and the check stops at the next message.
            if (string.IsNullOrEmpty(btnSelectStandardSfcls.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(
                    "先选择标准简单要素类");
                return;
            }
            // The standard's fields are re-read on every click, so choosing another standard and
            // clicking again checks against the new one.
            m_lstFieldInfo = GetLstFieldInfo(btnSelectStandardSfcls.Text);
            if (m_lstFieldInfo == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(
                    "标准简单要素类无法打开");
                return;
            }
            // Both shared lists must be filled before the progress dialog runs, because
            // CheckSpaRefAndStructure reads them without null checks.
            m_lstSpaRefName = GetLstSpaRefName();
            GDBOpenFileDialog ofdlg = new GDBOpenFileDialog();
            // The filter limits the dialog to simple feature class entries, and Multiselect lets
            // several be checked in one run.
            ofdlg.Filter = "简单要素类(sfclsr)|sfclsr";
            ofdlg.Multiselect = true;
            DialogResult dlgRst = ofdlg.ShowDialog();
            if (dlgRst == DialogResult.OK)
            {
                string[] arrStrFix = ofdlg.FileNames; //多选获取路径数组
                // Each selected path becomes one waiting item. ShowDialog blocks until the
                // progress window is closed.
                List<ProcessItemInfo> lstProcessInfo = GetLstProcessItemInfo(arrStrFix);
                ProgressControler pg = new ProgressControler("检查进度", lstProcessInfo, false);
                pg.ShowDialog();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing is handled by the FormBase implementation.
            btnCancel_ClickBase(sender, e);
        }

        /// <summary>
        /// 选取标准简单要素类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectStandardSfcls_Click(object sender, EventArgs e)
        {
            // Only one standard may be chosen. If the dialog is cancelled, the earlier choice
            // stays in the text.
            GDBOpenFileDialog ofdlg = new GDBOpenFileDialog();
            ofdlg.Filter = "简单要素类(sfclsr)|sfclsr";
            ofdlg.Multiselect = false;
            DialogResult dlgRst = ofdlg.ShowDialog();
            if (dlgRst == DialogResult.OK)
            {
                btnSelectStandardSfcls.Text = ofdlg.FileName;
            }
        }

        /// <summary>
        /// Builds one item per path and returns null for a null or empty array. The item name is
        /// the last path segment without its extension. The full path goes into ObjectValue, and
        /// the progress runner hands it back to the delegate as obj.
        /// </summary>
        private List<ProcessItemInfo> GetLstProcessItemInfo(string[] arrStr)
        {
            if (arrStr == null || arrStr.Length == 0)
            {
                return null;
            }
            List<ProcessItemInfo> lstProcessInfo = new List<ProcessItemInfo>();
            foreach (string str in arrStr)
            {
                ProcessItemInfo processItemInfo = new ProcessItemInfo();
                processItemInfo.StrItemName = Path.GetFileNameWithoutExtension(str);
                processItemInfo.StrExecutingDescription = "检查坐标系和数据结构";
                processItemInfo.ObjectValue = str;
                processItemInfo.EnumProgressStatus = EnumProgressStatus.WaitExecute;
                processItemInfo.FuncDelegate = this.CheckSpaRefAndStructure;
                lstProcessInfo.Add(processItemInfo);
            }
            return lstProcessInfo;
        }
        /// <summary>
        /// Returns false only for a non-string argument, a null item or a class that cannot be
        /// opened; in the last case the item is marked ExecuteError. Otherwise it returns true and
        /// reports the outcome through the item's status. All spatial reference and field problems
        /// are logged rather than stopping at the first one.
        /// </summary>
        private bool CheckSpaRefAndStructure(object obj, ProcessItemInfo processItemInfo)
        {
            if ((!(obj is string)) || processItemInfo == null)
            {
                return false;
            }
            // Starts true and is only ever cleared, so any single failed check turns the item into
            // a warning.
            bool bSuccess = true;
            string strUrl = (string)obj;
            string strInfo = "";
            SFeatureCls sFeatureCls = new SFeatureCls();
            if (!(sFeatureCls.Open(strUrl)))
            {
                // No log entry is added here, so the error status is the only sign of the failed
                // open.
                processItemInfo.EnumProgressStatus = EnumProgressStatus.ExecuteError;
                return false;
            }
            DebugTool.yDebugStrTime("开始检查【" + processItemInfo.StrItemName + "】");
            //获取坐标系，检查是否符合
            SRefData sRefData = sFeatureCls.GDataBase.SpatialRefMng.Get(sFeatureCls.SrID);
            if (sRefData == null)
            {
                bSuccess = false;
                processItemInfo.AppendLogInfo(new ProgressLogInfo()
                {
                    EnumLogType = EnumProgressLogType.Exception,
                    StrLog = string.Format("[{0}]缺少坐标系",
                        processItemInfo.StrItemName)
                });
            }
            else if (!m_lstSpaRefName.Contains(sRefData.SRSName))
            {
                // Matching is an exact string Contains on SRSName, so a name must equal a
                // configured entry character for character.
                bSuccess = false;
                strInfo = string.Format("[{0}]坐标系为[{1}],不在规定的坐标系内",
                    processItemInfo.StrItemName,
                    sRefData.SRSName);
                DebugTool.yDebugStrTime(strInfo);
                processItemInfo.AppendLogInfo(new ProgressLogInfo()
                {
                    EnumLogType = EnumProgressLogType.Exception,
                    StrLog = string.Format("[{0}]坐标系为[{1}],不在规定的坐标系内",
                        processItemInfo.StrItemName,
                        sRefData.SRSName)
                });
            }
            else
            {
                processItemInfo.AppendLogInfo(new ProgressLogInfo()
                {
                    EnumLogType = EnumProgressLogType.Info,
                    StrLog = "坐标系在规定的坐标系内"
                });
            }
            //检查字段
            Fields fields = sFeatureCls.Fields;
            // Loops over the standard's fields, not the checked class's, so extra fields in the
            // checked class are never reported. Each missing or differing field adds one Exception
            // log entry.
            foreach (FieldInformation fieldInfo in m_lstFieldInfo)
            {
                string strFieldName = fieldInfo.StrFldName;
                // A negative index means the checked class has no field with that name.
                int nIndex = fields.IndexOf(strFieldName);
                if (nIndex < 0)//检查的字段类没有该字段
                {
                    bSuccess = false;
                    strInfo = string.Format("[{0}]缺少字段[{1}]",
                        processItemInfo.StrItemName,
                        strFieldName);
                    DebugTool.yDebugStrTime(strInfo);
                    processItemInfo.AppendLogInfo(new ProgressLogInfo()
                    {
                        EnumLogType = EnumProgressLogType.Exception,
                        StrLog = strInfo
                    });
                    continue;
                }
                Field field = fields.GetItem(nIndex);
                FieldInformation fieldInfoCheck = GetFieldInfo(field);
                // The Field is released as soon as its values are copied into the
                // FieldInformation, which is used alone afterwards.
                CommonOprClass.ReleaseIDisposableObjs(field);
                string strComapre = fieldInfo.CompareTo(fieldInfoCheck);//比较字段是否符合
                // CompareTo yields an empty string when the fields match. Otherwise its text is
                // embedded in the log entry.
                if (string.IsNullOrEmpty(strComapre))//信息符合标准，无日志
                {
                    processItemInfo.AppendLogInfo(new ProgressLogInfo()
                    {
                        EnumLogType = EnumProgressLogType.Info,
                        StrLog = string.Format("[{0}]字段符合标准",
                            strFieldName)
                    });
                    continue;
                }
                bSuccess = false;
                strInfo = string.Format("[{0}]字段不符合标准，具体信息：[{1}]",
                    strFieldName, strComapre);
                DebugTool.yDebugStrTime(strInfo);
                processItemInfo.AppendLogInfo(new ProgressLogInfo()
                {
                    EnumLogType = EnumProgressLogType.Exception,
                    StrLog = strInfo
                });
                continue;
            }
            if (bSuccess)
            {
                // Both outcomes keep a true return value, so the runner treats a failed check as a
                // warning with logs rather than an execution error.
                processItemInfo.StrExecutingDescription = "检查通过"; //正在执行说明
                processItemInfo.EnumProgressStatus = EnumProgressStatus.ExecuteSucceeded;
            }
            else
            {
                processItemInfo.StrExecutingDescription = "未通过，双击该行查看日志"; //正在执行说明
                processItemInfo.EnumProgressStatus = EnumProgressStatus.ExecuteWarning;
            }
            // The class is released only on the path that opened it and finished the checks.
            CommonOprClass.ReleaseSfcls(sFeatureCls);
            return true;
        }

        /// <summary>
        /// 获取字段信息列表
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        private List<FieldInformation> GetLstFieldInfo(string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return null;
            }
            SFeatureCls sFeatureCls = new SFeatureCls();
            if (!(sFeatureCls.Open(strUrl)))
            {
                // A class that fails to open yields null, which the caller reports as an
                // unopenable standard.
                return null;
            }
            List<FieldInformation> lstFldInfo = new List<FieldInformation>();
            Fields fields = sFeatureCls.Fields;
            int nFldCount = fields.Count;
            // Copies every field in index order, so the standard list has one entry per field the
            // class exposes.
            for (int i = 0; i < nFldCount; i++)
            {
                Field fld = fields.GetItem(i);
                FieldInformation fldInfo = GetFieldInfo(fld);
                lstFldInfo.Add(fldInfo);
            }
            CommonOprClass.ReleaseSfcls(sFeatureCls);
            return lstFldInfo;
        }

        /// <summary>
        /// 通过Field获取FieldInformation信息
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private FieldInformation GetFieldInfo(Field field)
        {
            // For a null field the result is null. When there is no extended field, the alias
            // keeps its default value.
            if (field == null)
            {
                return null;
            }
            FieldInformation fieldInfo = new FieldInformation();
            fieldInfo.StrFldName = field.FieldName;
            ExtField extField = field.GetExtField();
            if (extField != null)
            {
                fieldInfo.StrFldAliasName = extField.Alias;
            }
            fieldInfo.FieldType = field.FieldType;
            // The length comes from MskLength and the decimal places from PointLength, and both
            // take part in the later comparison.
            fieldInfo.NLength = field.MskLength;
            fieldInfo.NPoint = field.PointLength;
            return fieldInfo;
        }

        /// <summary>
        /// 获取坐标系集合
        /// </summary>
        /// <returns></returns>
        private List<string> GetLstSpaRefName()
        {
            // A fresh list is made on each call, so names from an earlier run never carry over.
            m_lstSpaRefName = new List<string>();
            // The allowed names are read from the checking configuration XML in the CommSurvey
            // folder under the main configuration directory.
            string strFilePath = Path.Combine(BaseOperate.GetMainConfigPath(), "CommSurvey", "检查配置.xml");
            bool bSuccess = true;
            if ((string.IsNullOrEmpty(strFilePath)) || (!File.Exists(strFilePath)))
            {
                bSuccess = false;//配置文件为空
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.Load(strFilePath);
                    XmlElement xmlRoot = xmlDoc.DocumentElement;
                    // The XPath "//SRSNAME" selects every SRSNAME element at any depth. Each
                    // element's inner text is added as it is, without trimming.
                    XmlNodeList xmlNL = xmlRoot.SelectNodes("//SRSNAME");
                    if (xmlNL == null || xmlNL.Count == 0)
                    {
                        bSuccess = false;
                    }
                    else
                    {
                        foreach (XmlNode xmlNode in xmlNL)
                        {
                            m_lstSpaRefName.Add(xmlNode.InnerText);
                        }
                    }
                }
                catch (Exception e)
                {
                    bSuccess = false;
                    DebugTool.yDebugStrTime(@"解析配置文件时出错，信息：" + e.Message);
                }
            }
            // The three built-in names are used when the file is missing, has no SRSNAME element,
            // or fails to load.
            if (!bSuccess)
            {
                m_lstSpaRefName.Add("高斯大地坐标系_中国2000_36带3_北");
                m_lstSpaRefName.Add("高斯大地坐标系_中国2000_37带3_北");
                m_lstSpaRefName.Add("高斯大地坐标系_中国2000_38带3_北");
            }
            return m_lstSpaRefName;
        }
        #endregion
        #region Dispose

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
			base.Dispose(disposing);
		}
		#endregion
    }
}
