/*
 * Hosts a UCAttCtrl_CZCDYD attribute editor in a dialog, routes its buttons to that editor, and
 * answers layer and action lookups from an XML file under the main config path. The constructor
 * stores the layer parameters, jump flag and object IDs. The Load handler then builds the editor
 * from those values, the query flag and an environment variable, so SetModelNotAlter must be
 * called before the form loads. In normal mode Save commits through the editor and closes; in
 * query mode it commits and reports while staying open. OtherFeatureAlterMng deserializes
 * AlterOtherLyr.xml once into a static OtherLyrAlter and answers later lookups from that cached
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Bridador.SurveyAlter
{
    public partial class AttForm_CZCDYD : DevExpress.XtraEditors.XtraForm
    {
        private List<LyrParm> m_parmList = new List<LyrParm>();
        //属性界面控件
        private UCAttCtrl_CZCDYD entityCtrl = null;
        private bool m_bJumptoRcd = true;
        List<long> _listOid = null;
        private void EntityPropertiesfrm_Load(object sender, EventArgs e)
        {
            // A value of exactly "false" opens the form read-only with all three buttons disabled.
            // The variable is then set back to "true", so the lock covers only this one opening
            // and later forms are editable unless the variable is set again.
            string env = Environment.GetEnvironmentVariable("AllowModifyAtt");
            bool bEditable = true;
            if (env == "false")
            {
                Bridador.BaseOper.DebugTool.yDebugStr("不允许修改属性值...");
                bEditable = false;
                this.btnTF.Enabled = false;
                this.btnSave.Enabled = false;
                this.btnCancel.Enabled = false;
                Environment.SetEnvironmentVariable("AllowModifyAtt", "true");
            }
            this.entityCtrl = new UCAttCtrl_CZCDYD(this.m_parmList, m_bJumptoRcd, bEditable, _listOid, false, null);
            // bQueryMod is set only by SetModelNotAlter, so that call must come before the form
            // loads to have any effect here. Query mode passes true and an empty list to the
            // editor.
            if (this.bQueryMod)
            {
                List<string> listMod = new List<string>();
                this.entityCtrl = new UCAttCtrl_CZCDYD(this.m_parmList, m_bJumptoRcd, bEditable, _listOid, true, listMod);
            }
            else
            {
                this.entityCtrl = new UCAttCtrl_CZCDYD(this.m_parmList, m_bJumptoRcd, bEditable, _listOid, false, null);
            }
          
            this.entityCtrl.Dock = DockStyle.Fill;
            this.panelControl1.Controls.Add(this.entityCtrl);

            // InitData runs only after the editor has been docked into the panel.
            this.entityCtrl.InitData();
        }


        public AttForm_CZCDYD(List<LyrParm> parmList, bool bJumptoRcd = true, List<long> listOid = null)
        {
            _listOid = listOid;
            m_parmList = parmList;
            m_bJumptoRcd = bJumptoRcd;
            InitializeComponent();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.bQueryMod)
            {
                QuerySave();
                return;
            }
            if (this.entityCtrl == null) { return; }

            Bridador.BaseOper.DebugTool.yDebugStr("this.entityCtrl.ModifyAtt()");
            // The modify flag is handed to the editor just before each save, so SetIsModifyPro may
            // be called at any time before the button is clicked.
            entityCtrl.SetIsModifyPro(this.m_bModifyPro);
            // If ModifyAtt returns false, the dialog stays open so the user can correct the
            // values.
            bool bResult = this.entityCtrl.ModifyAtt();
            Bridador.BaseOper.DebugTool.yDebugStr("this.entityCtrl.ModifyAtt()");

            //保存修改的属性
            if (!bResult) { return; }
            Close();
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnTF_Click(object sender, EventArgs e)
        {
            this.entityCtrl.SetTfInfo();
        }

        /// <summary>
        /// Runs however the form is closed. It stops any feature flashing on the current map
        /// control and deletes the temporary HasHousesOfBDC.xml under the main config path if that
        /// file exists.
        /// </summary>
        private void EntityPropertiesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            //获取当前的map
            MapGIS.GISControl.MapControl mapctrl = (MapGIS.GISControl.MapControl)Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurApplication()); ;
            if (mapctrl != null)
            {
                //结束目标的闪烁
                mapctrl.EndFlash();
            }

            string strPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath() + "\\temp\\HasHousesOfBDC.xml";

            if (System.IO.File.Exists(strPath))
            {
                System.IO.File.Delete(strPath);
            }
        }

        bool bQueryMod = false;
        /// <summary>
        /// Switches to query mode. Only the buttons change here; the choice of editor is made later
        /// in the Load handler.
        /// </summary>
        public void SetModelNotAlter()
        {
            this.bQueryMod = true;
            this.btnTF.Visible = false;
            this.btnSave.Visible = false;
        }

        bool m_bModifyPro = false;

        public void SetIsModifyPro(bool bModifyPro)
        {
            m_bModifyPro = bModifyPro;
        }

        /// <summary>
        /// Unlike the normal save, this passes no modify flag and does not close the form. It only
        /// reports success or failure in a message box.
        /// </summary>
        private void QuerySave()
        {
            if (this.entityCtrl == null) { return; }
            bool bResult = this.entityCtrl.ModifyAtt();
            if (bResult == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("修改属性值失败！");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("修改属性值成功！");
            }
        }
    }

    #region 其它独立图层的属性修改管理类

    public class OtherFeatureAlterMng
    {
        /// <summary>
        /// The path is built once from the main config path, when the class is first used.
        /// </summary>
        static string m_strPath = BaseOper.BaseOperate.GetMainConfigPath() + "\\Alter\\AlterOtherLyr.xml";

        /// <summary>
        /// Filled by the first lookup and never reset, so changes made to the XML file after that
        /// point are not seen.
        /// </summary>
        static OtherLyrAlter m_otherLyrAlter = null;
        public static string m_strCurLyrName = "";

        //获取所有其它图层名称
        public static List<string> GetAllOtherLyrNames()
        {
            // Returns null, not an empty list, when the file is missing, deserialization yields
            // nothing, or no layers are defined, so callers must handle null.
            if (!System.IO.File.Exists(m_strPath))
            {
                return null;
            }
            if (m_otherLyrAlter == null)
            {
                m_otherLyrAlter = BaseOper.SerializeOper.DeSerialize(typeof(OtherLyrAlter), m_strPath) as OtherLyrAlter;
            }

            if (m_otherLyrAlter == null)
            {
                return null;
            }
            List<string> listName = new List<string>();
            if (m_otherLyrAlter.alterLyrs == null || m_otherLyrAlter.alterLyrs.Count == 0)
            {
                return null;   
            }
            else
            {
                // Blank and repeated names are skipped, so a layer listed twice appears once, in
                // file order.
                foreach (AlterLyr lyr in m_otherLyrAlter.alterLyrs)
                {
                    string strname = lyr.name;
                    if (string.IsNullOrWhiteSpace(strname) || listName.Contains(strname))
                    {
                        continue;
                    }
                    listName.Add(strname);
                }
                return listName;
            }
        }

        //根据图层和属性修改操作名称获取操作的图层名称
        public static string GetAlterActNameByLyrAndName(string strlyrName, string strActTip)
        {
            if (string.IsNullOrWhiteSpace(strlyrName) || string.IsNullOrWhiteSpace(strActTip))
            {
                return "";
            }
            string strResult = "";
            if (m_otherLyrAlter == null)
            {
                m_otherLyrAlter = BaseOper.SerializeOper.DeSerialize(typeof(OtherLyrAlter), m_strPath) as OtherLyrAlter;
            }
            if (m_otherLyrAlter != null)
            {
                // Only the first layer with a matching name is searched, and within it the first
                // action whose name equals strActTip supplies the fullName. Any miss returns an
                // empty string. For example, an action with name "A" and fullName "B" under that
                // layer makes the call return "B".
                List<AlterLyr> listLyr = m_otherLyrAlter.alterLyrs.Where(x => x.name == strlyrName).ToList();
                if (listLyr != null && listLyr.Count > 0 && listLyr[0].alterActions != null)
                {
                    //从当前图层的所有修改项目中匹配TIP名称
                    List<string> listfull = listLyr[0].alterActions.Where(x => x.name == strActTip).Select(x => x.fullName).ToList();
                    if (listfull == null || listfull.Count == 0)
                    {
                        strResult = "";
                    }
                    else
                    {
                        strResult = listfull[0];
                    }
                }
            }
            return strResult;
        }
    }

    /// <summary>
    /// XML shape: an OtherLyrAlter root holding AlterLyr elements, each with a name attribute and
    /// AlterAct children that carry name and fullName attributes.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("OtherLyrAlter")]
    public class OtherLyrAlter
    {
        [System.Xml.Serialization.XmlElement("AlterLyr")]
        public List<AlterLyr> alterLyrs;
    }

    [Serializable]
    public class AlterLyr
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name;
        [System.Xml.Serialization.XmlElement("AlterAct")]
        public List<AlterAction> alterActions;
    }

    [Serializable]
    public class AlterAction
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name;
        [System.Xml.Serialization.XmlAttribute("fullName")]
        public string fullName;
    }

  

    #endregion
}
