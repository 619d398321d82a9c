/*
 * Reads an XML configuration that pairs region layers with the layers to be split, shows those
 * pairs in the dialog, and on confirmation builds one ClipInfoCls per checked layer with its
 * matching source and target field names. On Load, LoadXmlCfg parses the file into m_XmlDoc and
 * groups the pairs in m_dicRegAndClips, then InitDisp fills the region combo. Picking a region
 * refills the checked list from that dictionary. btnOk_Click reads the selection and calls
 * GetInfoByClipLyr for each distinct checked layer, which rescans m_XmlDoc, then closes with OK.
 * If loading fails the combo stays empty, so btnOk_Click stops at its first check before m_XmlDoc
 * is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseOper;
using System.IO;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Bridador.Survey
{
  public partial class FormClipForCrossRegion : HelpBaseForm
  {
    /// <summary>
    /// The path is rebuilt on every read; when the main config path is blank it returns the last
    /// stored value, which is null until one was built, and LoadXmlCfg then reports the file as
    /// missing.
    /// </summary>
    private string StrXmlPath
    {
      get
      {
        string strConfigPath = BaseOperate.GetMainConfigPath();
        if (!string.IsNullOrWhiteSpace(strConfigPath))
        {
          m_strXmlPath = Path.Combine(strConfigPath, "landtool", "ToolBox", "跨区分割区图层.xml");
        }

        return m_strXmlPath;
      }
    }

    private string m_strXmlPath;
    private XmlDocument m_XmlDoc;

    public string m_strRegionLyr = null;
    public string m_strIsClipedLyr = null;

    /// <summary>
    /// Filled by btnOk_Click for the caller to read after DialogResult.OK; entries are appended and
    /// never cleared here, so confirming twice accumulates them.
    /// </summary>
    public List<ClipInfoCls> clipInfoLst = new List<ClipInfoCls>();

    // 注意这里是区域图层与所有被裁图层的对应关系
    private Dictionary<string, List<string>> m_dicRegAndClips = new Dictionary<string, List<string>>();

    public FormClipForCrossRegion()
    {
      InitializeComponent();
    }


    private void btnOk_Click(object sender, EventArgs e)
    {
      // Convert.ToString turns a null SelectedItem into an empty string, which the next check
      // rejects.
      this.m_strRegionLyr = Convert.ToString(this.cboRegionLyr.SelectedItem); 
      if (string.IsNullOrWhiteSpace(m_strRegionLyr))
      {
        XtraMessageBox.Show("[区域图层]不能为空！");
        return;
      }

     var checkedLists = this.checkedListBox_Lyr.CheckedItems;
      if (checkedLists == null || (checkedLists.Count == 0))
      {
        XtraMessageBox.Show("[被分割图层]不能为空！");
        return;
      }
      List<string> lstClipedLyr = new List<string>();
      string strlyrName = "";
      // Names are deduplicated because the config may list the same pair more than once, and each
      // layer should yield only one ClipInfoCls.
      foreach (CheckedListBoxItem item in checkedLists)
      {
        if (item.CheckState == CheckState.Checked)
        {
          strlyrName = item.Value.ToString();
          if (!lstClipedLyr.Contains(strlyrName))
          {
            lstClipedLyr.Add(strlyrName);
          }
        }
      }

      for (int iClipLyr= 0; iClipLyr < lstClipedLyr.Count; iClipLyr++)
      {
        // Null results are skipped, so the dialog still returns OK even if clipInfoLst gains
        // nothing.
        ClipInfoCls info = GetInfoByClipLyr(m_strRegionLyr, lstClipedLyr[iClipLyr].Trim());
        if (info == null) continue;
        clipInfoLst.Add(info);
      }

      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// 根据“区域图层名”和“被分割图层名”获取相关的字段信息
    /// </summary>
    /// <param name="strClipLyr">区域图层名</param>
    /// <param name="strIsClipedLyr">被分割图层名</param>
    /// <returns>分割相关的信息</returns>
    private ClipInfoCls GetInfoByClipLyr(string strClipLyr, string strIsClipedLyr)
    {
      // Gives null at once when either name is empty or whitespace.
      if (string.IsNullOrWhiteSpace(strClipLyr) || string.IsNullOrWhiteSpace(strIsClipedLyr))
      {
        return null;
      }
      List<XmlElement> lstNodes = new List<XmlElement>();

      // The whole document is rescanned because the field attributes are kept only in the XML, not
      // in m_dicRegAndClips.
      BridadorArcXmlOper.FindInnerMostNodeList(m_XmlDoc.DocumentElement, ref lstNodes);
      if (lstNodes == null || !(lstNodes.Count > 0))
      {
        return null;
      }

      ClipInfoCls clipInfo = new ClipInfoCls();
      clipInfo.strRegion = strClipLyr;
      clipInfo.strIsClipedLyr = strIsClipedLyr;

      int nListCnt = lstNodes.Count;
      XmlElement node = null;
      string strIsClipedLyrName = "";
      string strClipLyrName;

      string strFormNames = "";
      string strToNames = "";
      string[] strs = null;
      string[] toStrs = null;
      List<string> lstFormFlds = new List<string>();
      List<string> lstToFlds = new List<string>();
      for (int iLyr = 0; iLyr < nListCnt; iLyr++)
      {
        node = lstNodes[iLyr];
        if (node == null || !node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_RegLyrName)
          || !node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_ClipLyrName))
        {
          continue;
        }

        // The region attribute is compared with the m_strRegionLyr field set in btnOk_Click, and
        // the clip attribute with strIsClipedLyr; the break below means the first node matching
        // both is used.
        strIsClipedLyrName = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_RegLyrName);
        strClipLyrName = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_ClipLyrName);

        if (string.IsNullOrWhiteSpace(strIsClipedLyrName) || string.IsNullOrWhiteSpace(strClipLyr) ||
            strIsClipedLyrName != m_strRegionLyr || strClipLyrName != strIsClipedLyr)
        {
          continue;
        }

        strFormNames = "";
        strToNames = "";
        if (node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_RegFlds))
        {
          strFormNames = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_RegFlds);
        }
        if (node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_ClipFlds))
        {
          strToNames = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_ClipFlds);
        }

        // Fields pair by position: "A||C" with "X|Y|Z" gives A to X and C to Z, skipping the empty
        // middle slot. "A|B" with "X" has unequal counts, so no pairs are added; two missing
        // attributes both split to one empty entry, which is skipped.
        strs = strFormNames.Split('|');
        toStrs = strToNames.Split('|');
        if (toStrs.Length == strs.Length)
        {
          int nStrCnt = toStrs.Length;
          string strFormFld;
          string strToFld;

          for (int iStr = 0; iStr < nStrCnt; iStr++)
          {
            strFormFld = strs[iStr];
            strToFld = toStrs[iStr];
            if (
              string.IsNullOrWhiteSpace(strFormFld) || string.IsNullOrWhiteSpace(strToFld)                )
            {
              continue;
            }
            lstFormFlds.Add(strFormFld);
            lstToFlds.Add(strToFld);
          }
        }

        // Assigned even when the counts differ, so a matched node can still yield empty field
        // lists.
        clipInfo.lstFormFld = lstFormFlds;
        clipInfo.lstToFld = lstToFlds;
 
        break;
      }

      // Only a run where no node matched leaves these fields unassigned; if ClipInfoCls leaves
      // them null, the failure is logged and null is returned.
      if (clipInfo.lstFormFld == null || clipInfo.lstToFld == null)
      {
        string strlog = string.Format("从配置文件获取分割信息失败,[{0}]分割[{1}]", strIsClipedLyrName, strIsClipedLyr);
        DebugTool.yDebugStr(strlog);
        clipInfo = null;
      }

      return clipInfo;
    }

    private void cboRegionLyr_SelectedValueChanged(object sender, EventArgs e)
    {
     // When the key exists, the list is replaced and every layer is added already checked, so all
     // layers are split unless the user unticks some.
     bool b =  m_dicRegAndClips.ContainsKey(this.cboRegionLyr.SelectedItem.ToString());
     if (b)
     {
       List<string> lstLyrs = m_dicRegAndClips[this.cboRegionLyr.SelectedItem.ToString()];
       this.checkedListBox_Lyr.Items.Clear();
       foreach (string lyr in lstLyrs)
       {
         checkedListBox_Lyr.Items.Add(lyr, true);
       }
     }
    }

    private void FormClipForCrossRegion_Load(object sender, EventArgs e)
    {
      // Loading must come first, because InitDisp reads m_dicRegAndClips.
      LoadXmlCfg();
      InitDisp();
    }
    /// <summary>
    /// 根据加载的XML初始化界面
    /// </summary>
    private void InitDisp()
    {
      if (m_dicRegAndClips == null || m_dicRegAndClips.Count <= 0) return;
        cboRegionLyr.Properties.Items.Clear();
        cboRegionLyr.Properties.Items.AddRange(m_dicRegAndClips.Keys.ToArray());
        if (cboRegionLyr.Properties.Items.Count>0)
        {
          // Setting the index raises SelectedValueChanged, which fills the checked list for the
          // first region.
          cboRegionLyr.SelectedIndex = 0;
        }
    }

    #region private Function
    /// <summary>
    /// 加载XML配置文件
    /// 根据该文件设置缺省配置
    /// </summary>
    private void LoadXmlCfg()
    {
      // Each read of StrXmlPath rebuilds the path.
      if (string.IsNullOrWhiteSpace(StrXmlPath) || !File.Exists(StrXmlPath))
      {
        string strMsg = string.Format("缺少配置文件[{0}]!", StrXmlPath);
        XtraMessageBox.Show(strMsg);
        return;
      }
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, external DTDs or entities referenced by the file are not fetched while
      // loading.
      xmlDoc.XmlResolver = null;
      try
      {
        xmlDoc.Load(StrXmlPath);
      }
      catch (Exception ex)
      {
        DebugTool.yDebugStrTime(ex.Message);
        XtraMessageBox.Show(ex.Message);
        return;
      }
      // m_XmlDoc is stored only after a successful load.
      m_XmlDoc = xmlDoc;
      // 获取配置文件的信息
      List<XmlElement> lstNodes = new List<XmlElement>();
      BridadorArcXmlOper.FindInnerMostNodeList(xmlDoc.DocumentElement,ref lstNodes);
      if (lstNodes==null || !(lstNodes.Count >0))
      {
        return;
      }
      int nAllNodeCnt = lstNodes.Count;
      //使用的XmlNode对象
      XmlElement node = null;

      // 临时用的变量
      string strFormLyrName = "";
      string strToLyrName = "";

      

      // 遍历获取所有相关的信息
      for (int iXmlNode=0; iXmlNode<nAllNodeCnt; iXmlNode++)
      {
        node = lstNodes[iXmlNode];
        if (node == null || !node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_RegLyrName)
          || !node.HasAttribute(ClipForCrossRegionOper.XMl_AttName_ClipLyrName))
        {
          continue;
        }
        // 读取区名称
        strFormLyrName = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_RegLyrName);
        // 读取被裁图斑图层名称
        strToLyrName = node.GetAttribute(ClipForCrossRegionOper.XMl_AttName_ClipLyrName);
        // Pairs are grouped under their region name; a repeated pair is added again here and
        // collapsed later in btnOk_Click.
        if (!m_dicRegAndClips.ContainsKey(strFormLyrName))
        {
          List<string> lst = new List<string>();
          lst.Add(strToLyrName);
           m_dicRegAndClips.Add(strFormLyrName, lst);
        }
        else
        {
          List<string> lst = m_dicRegAndClips[strFormLyrName];
          lst.Add(strToLyrName);
          m_dicRegAndClips[strFormLyrName] = lst;
        }

      }
    }

    #endregion
  }
}
