/*
 * Builds a MapGIS map document (.mapx) beside an input HDF database, using a per-subject template
 * document. Init runs the whole chain in order: it parses the template XML into a MatchInfo tree,
 * attaches the system template HDF, and collects the input HDF's class URLs into five lists. It
 * then takes the spatial reference from the DLTB region class and rewrites the template's layer
 * url nodes to point at the input database. Finally it saves the XML as the .mapx, sets document
 * properties, prepares SysSet.ini and a History folder, and applies the spatial reference to the
 * document. The MatchInfo leaves hold the same XmlNodes as m_XmlDoc, so edits made through the
 * tree are what DealWithDoc saves. GetMapx is the public entry point.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.DcMainUI;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Bridador.SurveyAlter
{
	public partial class CreatePrj
	{
		/// <summary>
		/// When false, UniformSetSRef returns true without opening the document, so the document
		/// keeps whatever spatial references it already has.
		/// </summary>
		public bool n_bSetSref = true;

		private string m_strCurHdfPath = "";

		/// <summary>
		/// This is the target .mapx path beside the input HDF. Init sets it first and GetMapx
		/// returns it. DealWithDoc, DealWithFiles and UniformSetSRef all work on this same path.
		/// </summary>
		public string m_strPrjPath = null;

		private DataBase m_TemplateDataBase = null;

		/// <summary>
		/// Mirrors the template's nested subnode elements. Its Obj values are live nodes of
		/// m_XmlDoc.
		/// </summary>
		private MatchInfo m_MatchInfoRoot = null;

		/// <summary>
		/// The five URL lists are filled by AnalysisHdf from the input HDF, split by class kind.
		/// GetSRefData scans the region list, and GetMatchClsName selects a list by geometry code.
		/// </summary>
		private ArrayList m_RegLayers = new ArrayList();

		private ArrayList m_LinLayers = new ArrayList();

		private ArrayList m_PntLayers = new ArrayList();

		private ArrayList m_AnnoLayers = new ArrayList();

		private ArrayList m_OClsLayers = new ArrayList();

		private string m_strDesGdbUrl = "";

		private SRefData m_SRefData = null;

		private DataBase desGDB = null;

		/// <summary>
		/// DealWithDoc writes this value twice: as an element under the Extend node and as a
		/// document property.
		/// </summary>
		private string m_strScale = "H,1:5000";

		private XmlDocument m_XmlDoc = null;

		public CreatePrj(string strHdfFilePath)
		{
			this.m_strCurHdfPath = strHdfFilePath;
		}

		/// <summary>
		/// Each step feeds the next: the template tree and XML, the template database, the input
		/// layer lists and URL, the spatial reference, then the target database. It returns false
		/// with a message at the first step that fails.
		/// </summary>
		private bool Init(ref string strErrorMsg)
		{
			this.m_strPrjPath = this.GetPrjFilePath(this.m_strCurHdfPath);
			bool result;
			// An existing .mapx is reused as is, with no template, HDF or document work done.
			if (!string.IsNullOrEmpty(this.m_strPrjPath) && File.Exists(this.m_strPrjPath))
			{
				result = true;
			}
			else if (string.IsNullOrEmpty(this.m_strPrjPath))
			{
				strErrorMsg = "传入参数非法";
				result = false;
			}
			else
			{
				this.m_MatchInfoRoot = this.GetMatchInfoRoot(ref this.m_XmlDoc);
				if (this.m_MatchInfoRoot == null)
				{
					strErrorMsg = "未构建出地图的目录树";
					result = false;
				}
				else
				{
					this.m_TemplateDataBase = this.AttatchTemplateDataBase();
					if (this.m_TemplateDataBase == null)
					{
						strErrorMsg = "添加模板Hdf失败";
						result = false;
					}
					else
					{
						this.m_strDesGdbUrl = this.AnalysisHdf(this.m_strCurHdfPath);
						// Annotation and object-class lists are not counted here. An HDF holding
						// only those classes is reported as empty.
						if (string.IsNullOrEmpty(this.m_strDesGdbUrl) || (this.m_RegLayers.Count == 0 && this.m_LinLayers.Count == 0 && this.m_PntLayers.Count == 0))
						{
							strErrorMsg = "当前传入的Hdf中数据为空";
							result = false;
						}
						else
						{
							this.m_SRefData = this.GetSRefData(this.m_RegLayers);
							if (this.m_SRefData == null)
							{
								strErrorMsg = "未获取到当前传入的Hdf中地类图斑的坐标系";
								result = false;
							}
							else
							{
								this.desGDB = DataBase.OpenByURL(this.m_strDesGdbUrl);
								if (this.desGDB != null)
								{
									this.MatchCls(this.m_MatchInfoRoot);
									// The spatial reference is appended to the target database.
									// UpLoadLyr then rewrites each leaf url node of m_XmlDoc to
									// point into that database.
									int srID = this.desGDB.SpatialRefMng.AppendEx(this.m_SRefData);
									this.UpLoadLyr(this.m_MatchInfoRoot, this.m_strDesGdbUrl, srID, null);
								}
								else
								{
									strErrorMsg = "未打开目标数据库";
									return false;
								}
								// The XML has to be saved as the .mapx first. UniformSetSRef opens
								// m_strPrjPath and returns false if the file does not exist.
								if (!this.DealWithDoc(this.m_XmlDoc, this.m_strPrjPath))
								{
									strErrorMsg = "处理地图文档失败";
									CommonOprClass.ReleaseDataBase(new DataBase[]
									{
										this.desGDB
									});
									result = false;
								}
								else
								{
									this.DealWithFiles();
									this.UniformSetSRef();
									if (this.m_TemplateDataBase != null)
									{
										this.m_TemplateDataBase.Close();
									}
									CommonOprClass.ReleaseDataBase(new DataBase[]
									{
										this.desGDB
									});
									result = true;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Swaps the extension and keeps the folder. For example, "dir\X.hdf" becomes "dir\X.mapx".
		/// It returns "" when the HDF path is empty or the file does not exist.
		/// </summary>
		private string GetPrjFilePath(string strHdfFilePath)
		{
			string result;
			if (string.IsNullOrEmpty(strHdfFilePath) || !File.Exists(strHdfFilePath))
			{
				result = "";
			}
			else
			{
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(strHdfFilePath);
				string directoryName = Path.GetDirectoryName(strHdfFilePath);
				string path = Path.Combine(directoryName, fileNameWithoutExtension + ".mapx");
				result = path;
			}
			return result;
		}

		private MatchInfo GetMatchInfoRoot(ref XmlDocument xmlDocOut)
		{
			// The template is looked up as <config>\template\<current subject>.mapx, falling back
			// to the same name with a .xml extension.
			string text = BaseOperate.GetMainConfigPath() + "\\template\\" + BaseGlobalOper.bridadorGetCurSystemSubject() + ".mapx";
			if (!File.Exists(text))
			{
				text = BaseOperate.GetMainConfigPath() + "\\template\\" + BaseGlobalOper.bridadorGetCurSystemSubject() + ".xml";
			}
			MatchInfo result;
			if (!File.Exists(text))
			{
				DebugTool.yDebugStrTime(string.Format("模板文件{0}不存在!\r\n请检查专题配置", text));
				result = null;
			}
			else
			{
				XmlDocument xmlDoc = CommonOprClass.GetXmlDoc(text);
				if (xmlDoc == null)
				{
					DebugTool.yDebugStrTime("读取地图文档模板失败!");
					result = null;
				}
				else
				{
					// The loaded template is handed back through the ref parameter even if no tree
					// can be built from it.
					xmlDocOut = xmlDoc;
					MatchInfo matchInfoRoot = this.GetMatchInfoRoot(xmlDoc);
					if (matchInfoRoot == null)
					{
						result = null;
					}
					else
					{
						result = matchInfoRoot;
					}
				}
			}
			return result;
		}

		private DataBase AttatchTemplateDataBase()
		{
			// Attaches the current system's template HDF. On failure, text2 receives the reason,
			// which is only written to the debug log.
			string text = BaseGlobalOper.bridadorGetCurSystemHdfFilePath(null, false);
			string hdfName = BaseGlobalOper.bridadorGetCurSystemHdfName(null);
			string text2 = "";
			DataBase result = BaseDbOper.AttatchHDF(text, ref text2, hdfName);
			if (result == null)
			{
				DebugTool.yDebugStrTime(string.Format("HDF附加失败:{0}，无法导入缺失的图层！", text2));
				result = null;
			}
			return result;
		}

		private string AnalysisHdf(string strHdfFilePath)
		{
			// The input HDF is attached under its own file name. Its class URLs go into the five
			// member lists, and only its URL is returned. The database is closed here, so Init
			// reopens it later with DataBase.OpenByURL.
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(strHdfFilePath);
			string text = "";
			DataBase dataBase = BaseDbOper.AttatchHDF(strHdfFilePath, ref text, fileNameWithoutExtension);
			string result;
			if (dataBase == null)
			{
				DebugTool.yDebugStrTime(string.Format("添加Hdf文件{0}失败。原因:{1}。", strHdfFilePath, text));
				result = "";
			}
			else
			{
				string uRL = dataBase.URL;
				DcDataUpLoadItemParser.GetXClsUrls(dataBase, ref this.m_RegLayers, ref this.m_LinLayers, ref this.m_PntLayers, ref this.m_AnnoLayers, ref this.m_OClsLayers, null);
				if (dataBase != null)
				{
					dataBase.Close();
				}
				result = uRL;
			}
			return result;
		}

		/// <summary>
		/// Takes the spatial reference of the region class whose data name contains "DLTB". If
		/// several names match, the last one in list order wins. It returns null when the list is
		/// null, when no name matches, or when the class fails to open.
		/// </summary>
		private SRefData GetSRefData(ArrayList regArrayLst)
		{
			SRefData sRefData = null;
			string text = null;
			string randomRedundanceUrl = null;
			if (regArrayLst != null)
			{
				foreach (string text2 in regArrayLst)
				{
					string dataNameByUrl = BaseUrlOper.GetDataNameByUrl(text2);
					if (dataNameByUrl != null)
					{
						if (dataNameByUrl.Contains("DLTB"))
						{
							text = text2;
						}
					}
				}
				if (text != null)
				{
					randomRedundanceUrl = text;
				}
				if (randomRedundanceUrl != null)
				{
					SFeatureCls sFeatureCls = new SFeatureCls();
					if (sFeatureCls.Open(randomRedundanceUrl))
					{
						// The reference is read through the class's own database by its SrID,
						// before the class is released.
						sRefData = sFeatureCls.GDataBase.SpatialRefMng.Get(sFeatureCls.SrID);
					}
					CommonOprClass.ReleaseSfcls(new SFeatureCls[]
					{
						sFeatureCls
					});
				}
				if (sRefData == null)
				{
					DebugTool.yDebugStrTime("当前未获取到地类图斑的参考系");
					sRefData = null;
				}
			}
			return sRefData;
		}

		/// <summary>
		/// Walks the MatchInfo tree recursively and edits each leaf's XmlNode in place. Inner nodes
		/// return the sum of their children's counts.
		/// </summary>
		private short UpLoadLyr(MatchInfo matchInfo, string desGDBUrl, int srID, string dsName = null)
		{
			short num = 0;
			short result;
			if (matchInfo == null || string.IsNullOrEmpty(desGDBUrl))
			{
				result = 0;
			}
			else
			{
				if (matchInfo.Children != null && matchInfo.Children.Count > 0)
				{
					foreach (MatchInfo current in matchInfo.Children)
					{
						// The root's single child can be null when the template has no subnode.
						// The recursive call returns 0 for it.
						num += this.UpLoadLyr(current, desGDBUrl, srID, dsName);
					}
				}
				else
				{
					string strTemplateSfclsName = matchInfo.StrTemplateSfclsName;
					XmlNode xmlNode;
					xmlNode = (matchInfo.Obj as XmlNode);
					if (xmlNode != null)
					{
						XmlNode xmlNode2 = xmlNode.SelectSingleNode("url");
						if (xmlNode2 != null)
						{
							string text = null;
							string text2 = null;
							string item = (xmlNode as XmlElement).GetAttribute("geometryType");
							string item2 = (xmlNode as XmlElement).GetAttribute("XClsType");
							string attribute = (xmlNode as XmlElement).GetAttribute("HasMatched");
							string item3 = (xmlNode as XmlElement).GetAttribute("DestName");
							// The "false" test ignores case. Any other HasMatched value, including
							// a missing one, takes the else branch.
							if (string.Compare(attribute, "false", true) == 0 && this.m_TemplateDataBase != null)
							{
								text2 = string.Format("{0}/{1}/{2}", this.m_TemplateDataBase.URL, item2, xmlNode2.InnerText);
								if (string.IsNullOrEmpty(dsName))
								{
									// With DestName "DLTB" and XClsType "sfcls", this gives
									// "<desGDBUrl>/sfcls/DLTB". With dsName "D" it gives
									// "<desGDBUrl>/ds/D/sfcls/DLTB".
									text = string.Format("{0}/{1}/{2}", desGDBUrl, item2, item3);
								}
								else
								{
									text = string.Format("{0}/ds/{1}/{2}/{3}", new object[]
									{
										desGDBUrl,
										dsName,
										item2,
										item3
									});
								}
							}
							else
							{
								text2 = (xmlNode as XmlElement).GetAttribute("SrcUrl");
								if (string.IsNullOrEmpty(dsName))
								{
									text = string.Format("{0}/{1}/{2}", desGDBUrl, item2, (xmlNode as XmlElement).GetAttribute("DestName"));
								}
								else
								{
									text = string.Format("{0}/ds/{1}/{2}/{3}", new object[]
									{
										desGDBUrl,
										dsName,
										item2,
										(xmlNode as XmlElement).GetAttribute("DestName")
									});
								}
								// Only leaves that take this branch add to the returned count;
								// unmatched leaves add nothing.
								num += 1;
							}
							string text3 = "";
							string text4 = "";
							string text5 = "";
							string input = "";
							string text6 = "";
							string text7 = "";
							string logInfo = "";
							// The server parsed from the target URL is written on the url element.
							// The user and password come from Server.GetLogInfo and are stored
							// Base64-encoded.
							BaseUrlOper.AnalyseURL(desGDBUrl, ref text3, ref text4, ref text5, ref input, ref text6);
							XmlElement xmlElement = xmlNode.SelectSingleNode("url") as XmlElement;
							xmlElement.SetAttribute("server", text3);
							Server.GetLogInfo(text3, out text6, out text7);
							xmlElement.SetAttribute("user", Coding.EncodeBase64(text6));
							xmlElement.SetAttribute("password", Coding.EncodeBase64(text7));
							// From here on the layer's url text names the target class, not the
							// template class.
							xmlNode2.InnerText = text;
						}
					}
				}
				result = num;
			}
			return result;
		}

		/// <summary>
		/// Needs the Extend node under the first subnode, and otherwise returns false without
		/// saving. The XML is saved to m_strPrjPath before it is opened as a MapGIS Document,
		/// because the properties are set on that saved file. The document must contain a map at
		/// index 0.
		/// </summary>
		private bool DealWithDoc(XmlDocument xmlDoc, string strPrjSavePath)
		{
			bool result;
			if (xmlDoc == null || string.IsNullOrEmpty(strPrjSavePath))
			{
				result = false;
			}
			else
			{
				XmlNode xmlNode = xmlDoc.SelectSingleNode("datacenter/root/subnode/Extend");
				if (xmlNode != null)
				{
					XmlElement xmlElement = xmlDoc.CreateElement("比例尺");
					xmlNode.AppendChild(xmlElement);
					xmlElement.InnerText = this.m_strScale;
				}
				else
				{
					return false;
				}
				xmlDoc.Save(this.m_strPrjPath);
				Document document = new Document();
				document.Open(this.m_strPrjPath);
				Map map = document.GetMaps().GetMap(0);
				if (map == null)
				{
					result = false;
				}
				else
				{
					document.SetPropertyEx("比例尺", this.m_strScale);
					// This reads m_SRefData without a null check. Init only reaches this point
					// after GetSRefData has returned a value.
					document.SetPropertyEx("空间参考系", this.m_SRefData.SRSName);
					map.SetPropertyEx("InitOpenView", "true");
					document.Save();
					document.Close(true);
					document.Dispose();
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Prepares the project folder. If SysSet.ini is missing, it is copied from the frame ini
		/// folder, and the current subject is then written to its [Subject] Current key. A History
		/// folder is created if needed, and the folder is registered as the current connection.
		/// </summary>
		private bool DealWithFiles()
		{
			string directoryName = Path.GetDirectoryName(this.m_strPrjPath);
			bool result;
			if (string.IsNullOrWhiteSpace(directoryName))
			{
				result = false;
			}
			else
			{
				string directoryName2 = Path.GetDirectoryName(this.m_strPrjPath);
				string text = directoryName2 + "\\SysSet.ini";
				if (!File.Exists(text))
				{
					string text2 = Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini");
					if (!string.IsNullOrEmpty(text2))
					{
						File.Copy(text2, text, true);
					}
				}
				string str = BaseGlobalOper.bridadorGetCurSystemSubject();
				BaseOperate.WritePrivateProfileString("Subject", "Current", str, text);
				string text3 = directoryName2 + "\\History";
				if (!Directory.Exists(text3))
				{
					Directory.CreateDirectory(text3);
				}
				ThisOper.bridadorSetCurConnectionStr(directoryName2);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Opens the saved .mapx and applies m_SRefData to it through SrefSetTool. It returns false
		/// only when the flag is on and either the file or the reference is missing.
		/// </summary>
		private bool UniformSetSRef()
		{
			if (this.n_bSetSref)
			{
				DebugTool.yDebugStr("统设空间参考系");
				if (!File.Exists(this.m_strPrjPath))
				{
					return false;
				}
				if (this.m_SRefData == null)
				{
					return false;
				}
				Document document = new Document();
				document.Open(this.m_strPrjPath);
				SrefSetTool srefSetTool = new SrefSetTool();
				srefSetTool.SetDocSref(document, this.m_SRefData);
				document.Close(false);
				document.Dispose();
			}
			return true;
		}

		/// <summary>
		/// Maps geometry codes to lists: "1" point, "2" line, "3" region, "4" annotation, "5"
		/// object class. It returns the first class whose data name equals strTemplateClsName,
		/// compared with CompareTo. An unknown code, an empty argument or no match returns "", with
		/// strUrl also left as "".
		/// </summary>
		private string GetMatchClsName(string strGeomType, string strTemplateClsName, ref string strUrl)
		{
			strUrl = "";
			string result;
			if (string.IsNullOrEmpty(strGeomType) || string.IsNullOrEmpty(strTemplateClsName))
			{
				result = "";
			}
			else
			{
				ArrayList arrayList = null;
				switch (strGeomType)
				{
				case "1":
					arrayList = this.m_PntLayers;
					break;
				case "2":
					arrayList = this.m_LinLayers;
					break;
				case "3":
					arrayList = this.m_RegLayers;
					break;
				case "4":
					arrayList = this.m_AnnoLayers;
					break;
				case "5":
					arrayList = this.m_OClsLayers;
					break;
				}
				if (arrayList == null)
				{
					result = "";
				}
				else
				{
					foreach (string text in arrayList)
					{
						string dataNameByUrl = BaseUrlOper.GetDataNameByUrl(text);
						if (strTemplateClsName.CompareTo(dataNameByUrl) == 0)
						{
							strUrl = dataNameByUrl;
							result = dataNameByUrl;
							return result;
						}
					}
					result = "";
				}
			}
			return result;
		}

		protected Map GetMap(ref Document doc, ref string strError)
		{
			Map result = null;
			return result;
		}

		/// <summary>
		/// Returns the .mapx path, or "" if Init fails. A .mapx that already exists is returned
		/// straight away.
		/// </summary>
		public string GetMapx(ref string strError)
		{
			string result;
			if (this.Init(ref strError) && !string.IsNullOrEmpty(this.m_strPrjPath) && File.Exists(this.m_strPrjPath))
			{
				result = this.m_strPrjPath;
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// The root node comes from datacenter/root and takes its title. Its one child is built
		/// from the first datacenter/root/subnode.
		/// </summary>
		private MatchInfo GetMatchInfoRoot(XmlDocument xmlDoc)
		{
			MatchInfo result = null;
			XmlNode xmlNode = xmlDoc.SelectSingleNode("datacenter/root");
			if (xmlNode == null)
			{
				result = null;
			}
			else
			{
				result = new MatchInfo();
				string text = BridadorArcXmlOper.xmlGetAtt(xmlNode as XmlElement, "title");
				result.StrTemplateLyrCh = text;
				result.Obj = xmlNode;
				List<MatchInfo> list = new List<MatchInfo>();
				XmlNode xmlNodeSubNode = xmlDoc.SelectSingleNode("datacenter/root/subnode");
				MatchInfo matchInfo = this.GetMatchInfo(xmlNodeSubNode);
				list.Add(matchInfo);
				result.Children = list;
			}
			return result;
		}

		/// <summary>
		/// Recursive. A node with subnode children gets a child list and no class name. A leaf gets
		/// the text of its url element as StrTemplateSfclsName and a null Children. Obj keeps the
		/// XmlNode so UpLoadLyr can edit it later.
		/// </summary>
		private MatchInfo GetMatchInfo(XmlNode xmlNodeSubNode)
		{
			MatchInfo result;
			if (xmlNodeSubNode == null)
			{
				result = null;
			}
			else
			{
				MatchInfo matchInfo = new MatchInfo();
				matchInfo.StrTemplateLyrCh = BridadorArcXmlOper.xmlGetAtt(xmlNodeSubNode as XmlElement, "name");
				XmlNodeList xmlNodeList = xmlNodeSubNode.SelectNodes("subnode");
				List<MatchInfo> list = null;
				if (xmlNodeList != null && xmlNodeList.Count > 0)
				{
					list = new List<MatchInfo>();
					foreach (XmlNode xmlNodeSubNode2 in xmlNodeList)
					{
						list.Add(this.GetMatchInfo(xmlNodeSubNode2));
					}
				}
				else
				{
					XmlNode xmlNode = xmlNodeSubNode.SelectSingleNode("url");
					if (xmlNode != null)
					{
						string innerText = xmlNode.InnerText;
						if (!string.IsNullOrEmpty(innerText))
						{
							matchInfo.StrTemplateSfclsName = innerText;
						}
					}
				}
				matchInfo.Children = list;
				matchInfo.Obj = xmlNodeSubNode;
				result = matchInfo;
			}
			return result;
		}
	}
}
