/*
 * Lets the user choose which layers from a VCT conversion XML config to export, and in which
 * forms: a VCT3.0 file, an original-format copy (Shp, MDB, GDB or MapGIS6x), a separate slope-map
 * output and extra tables. A caller may call SetMap, SetMapSheetNo and SetXZQ and set bOutputByTF
 * before showing the form. Load then fills the region code, year and scale, builds the layer grid
 * with Init and GetLyrTable, and computes output paths through the two change handlers. The grid's
 * DataTable m_dt is the shared state: its selection column drives both the config's export flags
 * and the export list, and its output-path column is rewritten whenever the format changes. On
 * Output, the choices are checked, written back into the config file on disk, and packed into
 * LstVectorInfo, dicLyr_SavePath and the Is* flags before the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using Bridador.BaseDC;
using MapGIS.GeoMap;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.DataCheck;
using MapGIS.PluginEngine;
using Bridador.MGBaseSurvey;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using System.Windows.Forms;

namespace Bridador.Survey
{
	public partial class FormOutPutVector2 : XtraForm
	{
		/// <summary>
		/// 当前输出的成果
		/// </summary>
		public List<VectorInfo> LstVectorInfo { get { return m_LstVectorInfo; } }

		/// <summary>
		/// 面板上的控制
		/// </summary>
		public string m_StrXZQDm { get; private set; }
		/// <summary>
		/// These properties, like m_StrXZQDm, are filled only in btnOutPut_Click, so they hold
		/// values only after the user has pressed Output. m_StrScale falls back to "H,1:5000" when
		/// the scale box is empty.
		/// </summary>
		public string m_StrYear { get; private set; }
		public string m_StrScale { get; private set; }
		/// <summary>
		/// Copied from the three "other data" check boxes at the end of a successful
		/// btnOutPut_Click.
		/// </summary>
		public bool IsExportMetadata { get; private set; }
		public bool IsExportQsdwdmb { get; private set; }
		public bool IsExportBztjbb { get; private set; }

		/// <summary>
		/// vct 配置文件路径
		/// </summary>
		private string m_strVCTCfg = "";
		/// <summary>
		/// GisView 属性表
		/// </summary>
		private DataTable m_dt = null;
		/// <summary>
		/// 单个报表的输出参数,外部输入用于获取外部窗口上填写的基础信息
		/// </summary>
		public VectorInfo vecInfo = null;
		/// <summary>
		/// 当前输出的成果集合
		/// </summary>
		private List<VectorInfo> m_LstVectorInfo = null;
		/// <summary>
		/// 图层名称,导出路径
		/// </summary>
		public Dictionary<string, string> dicLyr_SavePath = null;

		/// <summary>
		/// Column names of the grid table built by GetLyrTable. COLNAME_SEL is the Boolean
		/// selection column read when choosing layers to export. COLNAME_LYRNAME holds the layer
		/// name that is matched against each config node's feature attribute.
		/// </summary>
		private const string COLNAME_SEL = "选择";
		private const string COLNAME_LYRNAME = "图层名称";

		/// <summary>
		/// 外部设置地图对象
		/// </summary>
		private Map m_mapOut = null;
		/// <summary>
		/// Defaults supplied through SetMapSheetNo and SetXZQ before the form loads. While
		/// m_strXZQDMDefault stays null, Load derives the region code from the map's 行政区 layer
		/// instead.
		/// </summary>
		private string m_strMapSheetNoDefault = null;
		private string m_strXZQDMDefault = null;
		private string m_strXZQMCDefault = null;

		/// <summary>
		/// When true, paths use the sheet-based marks (TFSHP, TFGDB, TFLANDUSE files) and the map
		/// sheet number is passed to OutPutDirManager.StrSheetCode. It must be set before the form
		/// loads, because Load and the change handlers read it.
		/// </summary>
		public bool bOutputByTF = false;


		public FormOutPutVector2()
		{
			// Uses the VCTCONV_DEFAULT.xml config under the main config folder's VctConfig
			// directory.
			InitializeComponent();
			//信息
			m_strVCTCfg = BaseOperate.GetMainConfigPath();
			m_strVCTCfg += @"\VctConfig\VCTCONV_DEFAULT.xml";
		}
		public FormOutPutVector2(string strVctCfg)
		{
			InitializeComponent();
			// A null path falls back to the same default config that the parameterless constructor
			// uses.
			if (strVctCfg != null)
			{
				m_strVCTCfg = strVctCfg;
			}
			else
			{
				m_strVCTCfg = BaseOperate.GetMainConfigPath();
				m_strVCTCfg += @"\VctConfig\VCTCONV_DEFAULT.xml";
			}
		}
		private void Init()
		{
			// Fills the category combo from the config. Setting SelectedIndex raises
			// comboBoxEditCategorys_TextChanged, which returns early here because m_dt is still
			// null, so the initial row selection comes from the config's export flags.
			List<string> lstCategory = OutPutCommonOper.GetVctCategorys(m_strVCTCfg);
			DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = comboBoxEditCategorys.Properties.Items;
			foreach (string name in lstCategory)
			{
				items.Add(name);
			}
			comboBoxEditCategorys.SelectedIndex = 0;


			m_dt = GetLyrTable(m_strVCTCfg);
			// A null table means the 行政区 layer or the config could not be read; the grid then
			// stays unbound and the column setup below is skipped.
			if (m_dt == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("获取配置文件中图层信息失败!");
				return;
			}
			this.gridControl1.DataSource = m_dt;
			// Columns are addressed by position, in the order GetLyrTable adds them: 0 is the
			// selection, 1 the layer name, 2 the target name.
			this.gridView1.Columns[0].Width = 5;
			this.gridView1.Columns[0].OptionsColumn.AllowMove = false;
			this.gridView1.Columns[1].Width = 150;
			this.gridView1.Columns[1].MaxWidth = 180;
			this.gridView1.Columns[2].Width = 150;
			this.gridView1.Columns[2].MaxWidth = 180;

			this.gridView1.Columns["几何类型"].Visible = false;
			this.gridView1.Columns["几何类型"].OptionsColumn.AllowEdit = false;
			// The loop starts at 1 so the selection column stays freely editable. The other
			// columns let the editor open but are read-only, so their text can be selected but not
			// changed.
			for (int i = 1; i < gridView1.Columns.Count; i++)
			{
				this.gridView1.Columns[i].OptionsColumn.AllowEdit = true;
				this.gridView1.Columns[i].OptionsColumn.ReadOnly = true;
				this.gridView1.Columns[i].OptionsColumn.AllowMove = false;
			}
		}
		/// <summary>
		/// 设置要输出的地图(必须在显示的对话框之前,否者设置的地图无效)
		/// </summary>
		/// <param name="map"></param>
		public void SetMap(Map map)
		{
			// Load falls back to the application's current map while this stays null. GetLyrTable
			// and the slope-map check read layers from whichever map is set.
			m_mapOut = map;
		}
		/// <summary>
		/// 设置图幅号(必须在显示的对话框之前,否者设置的地图无效)
		/// </summary>
		/// <param name="strMapSheetNo"></param>
		public void SetMapSheetNo(string strMapSheetNo)
		{
			// Load reads this default again to select the matching scale entry.
			m_strMapSheetNoDefault = strMapSheetNo;
			this.textEditMapSheet.Text = strMapSheetNo;
		}
		/// <summary>
		/// 设置区划代码,区划名称(必须在显示的对话框之前,否者设置的地图无效)
		/// </summary>
		/// <param name="strXZQDM"></param>
		/// <param name="strXZQMC"></param>
		public void SetXZQ(string strXZQDM, string strXZQMC)
		{
			// Load uses a non-null code directly and skips the lookup in the map's region layer.
			m_strXZQDMDefault = strXZQDM;
			m_strXZQMCDefault = strXZQMC;        
		}
		/// <summary>
		/// 获取第一个非空字段值
		/// </summary>
		/// <param name="iBasCls">要素类或对象类，
		        ///   <para>要素类：注记要素类不会自动过滤!</para></param>
        /// <param name="strFldName">字段名</param>
		/// <returns></returns>
		public static Object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
		{
			// Opens a static cursor over all records of the class and returns the first non-null
			// value of the field. It returns null when the class is null, is neither a feature
			// class nor an object class, lacks the field, or has only null values.
			if (iBasCls == null)
			{
				return null;
			}
			int fldIndex = -1;
			Record record = null;
			Object val = null;
			QueryDef queryDef = new QueryDef();
			queryDef.CursorType = SetCursorType.CursorStatic;
			RecordSet recordSet = null;

			if (iBasCls.ClsType == XClsType.FeatureClass)
			{
				SFeatureCls featureCls = iBasCls as SFeatureCls;
				fldIndex = BaseFldOper.bridadorGetFieldNo(featureCls, strFldName, false);
				
				if (featureCls != null)
					recordSet = featureCls.Select(queryDef);
			}
			else if (iBasCls.ClsType == XClsType.ObjectClass)
			{
				ObjectCls objectCls = iBasCls as ObjectCls;
				fldIndex = BaseFldOper.bridadorGetFieldNo(objectCls, strFldName, false);
				if (objectCls != null)
					recordSet = objectCls.Select(queryDef);
			}
			else
			{
				return null;
			}
			// A negative index means the field was not found in the class.
			if (recordSet == null || fldIndex < 0)
				return null;
			// Stops at the first record whose value is non-null. If no record has one, val holds
			// the null read from the last record.
			for (bool bOk = recordSet.MoveFirst(); bOk && !recordSet.IsBOF && !recordSet.IsEOF; bOk = recordSet.MoveNext())
			{
				record = recordSet.Att;
				if (record != null)
				{
					val = record.get_FldVal(fldIndex);
					if (val != null)
					{
						break;
					}
				}
			}

			return val;
		}

		private void FormOutPutVector_Load(object sender, EventArgs e)
		{
			// Order matters here: Init must build m_dt first, the region code, year and scale are
			// filled next, and the handlers at the end compute paths from those values.
			if (null == m_mapOut)
			{
				m_mapOut = BaseGlobalOper.bridadorGetCurMap(null);
			}

			Init();

			// Without a preset code, the code comes from the first non-null 行政区代码 in the map's 行政区
			// layer. It is cut to the length of the level-4 codes in the region index table.
			if (null == m_strXZQDMDefault)
			{
				//行政区划
				MapGIS.GeoDataBase.SFeatureCls xzqCls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区", true);
				Object retVal = GetFirstValueNotNull(xzqCls, "行政区代码");
				if (retVal == null)
				{
					DevExpress.XtraEditors.XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
				}
				else
				{
					string strXZQDM = retVal.ToString();
					string strXZQMC = "";
					// Default length, used when no row in the region index has level 4.
					int nLev = 6;
					CBaseRegionIndex oXzq = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
					OleDbDataAdapter dta = new OleDbDataAdapter();
					// The "1=1" condition reads the whole region index table.
					DataTable dt = oXzq.GetDataTable("1=1", ref dta);
					oXzq.Close();
					if (dt == null)
					{
						// Returning here also skips the map sheet, year, scale and path setup
						// below.
						return;
					}
					int rowCount = dt.Rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						string level = string.Format("{0}", dt.Rows[i]["级别"]);
						string diqugaocode = string.Format("{0}", dt.Rows[i]["行政区代码"]);
						// The first level-4 row decides the code length. For example, a 9-digit
						// level-4 code sets nLev to 9, so a layer value of 123456789012 becomes
						// 123456789.
						if (level == "4")
						{
							nLev = diqugaocode.Length;
							break;
						}
					}

					// A code shorter than nLev cannot be cut to that length, so it is reported and
					// the code box stays empty.
					if (strXZQDM.Length >= nLev)
					{
						strXZQDM = strXZQDM.Substring(0, nLev);

						oXzq = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));

						strXZQMC = oXzq.GetNameByCode(strXZQDM);

						this.textEditXzqCode.Text = strXZQDM;
					}
					else
					{
						DevExpress.XtraEditors.XtraMessageBox.Show("行政区图层包含有行政区代码长度小于6的属性值，请检查！");
					}
				}
			}
			else
			{
				this.textEditXzqCode.Text = m_strXZQDMDefault;
			}
			if (null != m_strMapSheetNoDefault)
			{
				this.textEditMapSheet.Text = m_strMapSheetNoDefault;
				// Selects the first scale entry whose text starts with the sheet's scale value;
				// for example, "H" would select "H,1:5000".
				MapSheetObject redData = MapSheetTool.GetMapSheetObj(m_strMapSheetNoDefault);
				DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = comboBoxEditScale.Properties.Items;
				for (int i = 0; i < items.Count; i++)
				{
					Object itsobj = items[i];
					if (null == itsobj)
					{
						continue;
					}
					string itemStr = itsobj.ToString();
					if (itemStr.StartsWith(redData.sheetScale))
					{
						this.comboBoxEditScale.SelectedIndex = i;
						break;
					}
				}
			}

			//成果年份
			int year = DateTime.Now.Year;
			// Starts from the current year, then prefers the first summary database found for Y-2,
			// Y-1, Y, Y+1, Y+2, checked in that order. So Y-2.db wins over Y.db when both exist.
			this.textEditYear.Text = year.ToString();


			// Summary databases are stored as <year>.db in the document's History\汇总数据 folder.
			// btnOutPut_Click needs the same file to export the ownership-code table or the
			// summary tables.
			string strYearDbPath = BaseGlobalOper.bridadorGetCurDocumetPath(null) + @"\History" + @"\汇总数据";

			if (Directory.Exists(strYearDbPath))
			{
				List<string> lstYear = new List<string>(){(year-2).ToString(),(year-1).ToString(),year.ToString(),(year+1).ToString(),(year+2).ToString()};
				foreach (string strYear in lstYear)
				{
					if (File.Exists(string.Format(@"{0}\{1}.db", strYearDbPath, strYear)))
					{
						this.textEditYear.Text = strYear;
						break;
					}
				}
			}
			
			

			//比例尺
			string strDocPath = BaseGlobalOper.bridadorGetCurDocumetFilePath(null);
			// A scale stored in the document XML replaces the combo text, including a scale chosen
			// from the map sheet above.
			string strScale = GetScaleFromDoc(strDocPath);
			if (null != strScale)
			{
				this.comboBoxEditScale.Text = strScale;
			}
			// Selects every layer row, overriding both the config's export flags and the
			// category-based selection.
			SelectAll();

			// Called directly to fill the original-format and VCT paths from the values just set;
			// neither handler reads its arguments.
			radioGroupOtherDataTypes_SelectedIndexChanged(null, null);
			chkVCT3_CheckedChanged(null, null);

			string strOutputType = "SHP";
			if (bOutputByTF)
			{
				strOutputType = "TFSHP";
			}


			//设置数据输出路径
			string strPath = OutPutDirManager.GetFolderpathByMark(strOutputType, this.textEditYear.Text, strScale, this.textEditXzqCode.Text, "");
			if (!string.IsNullOrEmpty(strPath) && strPath.Contains(@"\"))
			{
				// Keeps everything before the last backslash, so D:\out\SHP becomes D:\out.
				this.txtDataExportPath.Text = strPath.Substring(0, strPath.LastIndexOf(@"\"));
			}

		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void btnOutPut_Click(object sender, EventArgs e)
		{
			// Recomputes the VCT path first, so buttonEditSavePath reflects the current year,
			// scale and region code before it is copied into VectorInfo.
			chkVCT3_CheckedChanged(null, null);

			string strXZQDm = this.textEditXzqCode.Text;
			string strYear = this.textEditYear.Text;
			// The scale letter is the text before the first comma, so "I,1:2000" gives "I". "I" is
			// also used when the scale text is null.
			string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);
			if (null == strScaleChar)
			{
				strScaleChar = "I";
			}

			if (string.IsNullOrEmpty(strXZQDm))
			{
				XtraMessageBox.Show("请选择行政区代码及行政区名称");
				return;
			}
			// Each property is stored only after its own check passes, so an early return can
			// leave some properties set and others not.
			m_StrXZQDm = strXZQDm;

			if (string.IsNullOrEmpty(strYear))
			{
				XtraMessageBox.Show("请选择成果输出年份");
				return;
			}
			m_StrYear = strYear;

			if (string.IsNullOrEmpty(this.comboBoxEditCategorys.Text))
			{
				XtraMessageBox.Show("请选择成果输出类别");
				return;
			}
			if (string.IsNullOrEmpty(this.comboBoxEditScale.Text))
			{
				m_StrScale = "H,1:5000";
			}
			else
			{
				m_StrScale = this.comboBoxEditScale.Text;
			}
			

			//设置需要输出的图层
			List<string> lstLyrName = new List<string>();
			int count = 0;
			if (m_dt == null)
			{
				return;
			}
			int rocount = m_dt.Rows.Count;
			// Counts the selected rows and collects distinct layer names; a duplicate name is
			// counted twice but listed once.
			for (int i = 0; i < rocount; i++)
			{
				bool b = (bool)m_dt.Rows[i][COLNAME_SEL];
				string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
				if (b)
				{
					if (!lstLyrName.Contains(strLyrName))
						lstLyrName.Add(strLyrName);
					count++;                
				}
			}
			bool bShp = false;
			// Layers are required when VCT3.0 is checked or the original-format choice is anything
			// other than None (value 10). With neither chosen, zero layers are allowed.
			if ((chkVCT3.Checked || !((int)radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value).Equals(10)) && count == 0 )
			{
				XtraMessageBox.Show("请选择汇交成果图层");
				return;
			}
			else
			{
				bShp = true;
			}
			if (!bShp  && !chkEditMetadata.Checked && !chkEditQsdwdmb.Checked && !chkBztjbb.Checked)
			{
				XtraMessageBox.Show("当前未选择任何一类导出数据！");
				return;
			}
			string WorkspaceDirPath = BaseGlobalOper.bridadorGetCurDocumetPath(null);
			string speAttrDirPath = WorkspaceDirPath + @"\History";
			string yearDirPath = speAttrDirPath + @"\" + "汇总数据";
			// The ownership-code table and the summary tables both need <year>.db from an earlier
			// summary run for the chosen year.
			string dbPath = yearDirPath + @"\" + strYear + ".db";
			bool bDbExist = true;
			if (!File.Exists(dbPath))
			{
				bDbExist = false;
			}
			if ((chkBztjbb.Checked || chkEditQsdwdmb.Checked) && !bDbExist)
			{
				XtraMessageBox.Show("要导出权属单位代码表或标准汇总表格需要先进行汇总操作!");
				return;
			}
			//修改相同路径下的VCT配置文件,属性配置生成
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			// Sets every layer node's export attribute, in all categories of the config on disk,
			// to 1 for selected layers and 0 for the rest. The next GetLyrTable load therefore
			// preselects the same layers.
			try
			{
				xmlDoc.Load(m_strVCTCfg);
			}
			catch
			{
				DebugTool.yDebugStrTime("打开配置文件失败失败！");
				return;
			}
			// 得到根节点信息
			XmlNodeList nodelist = xmlDoc.SelectNodes(@"GisDoc/VctConv");
			if (nodelist.Count == 0)
			{
				DebugTool.yDebugStrTime("获取VctConv节点失败...");
				return;
			}
			foreach (XmlNode node in nodelist)
			{
				if (node == null)
				{
					continue;
				}
				if (!node.HasChildNodes)
					continue;
				//node1 为VctConv
				XmlNodeList xmlNodeList = node.ChildNodes;//下层点要素
				foreach (XmlNode xmlNode in xmlNodeList)
				{
					if (xmlNode == null || xmlNode.Attributes == null)
					{
						continue;
					}
					//来自GisView的图层名称
					if (lstLyrName.Contains(xmlNode.Attributes["feature"].Value))
					{
						xmlNode.Attributes["export"].Value = "1";
					}
					else
					{
						xmlNode.Attributes["export"].Value = "0";
					}
				}
			}
			xmlDoc.Save(m_strVCTCfg);

			// Takes the denominator after the colon, so "I,1:2000" gives 2000; the result is 0
			// when it cannot be parsed.
			int nScaleM = GetScaleMFromScale(this.comboBoxEditScale.Text);
			m_LstVectorInfo = new List<VectorInfo>();

			//添加VCT3.0文件
			if (chkVCT3.Checked)
			{
				VectorInfo v1 = new VectorInfo();
				v1.OutType = OutPutVecType.VCT3;
                v1.OutPutPDTData = checkOutPdt.Checked;
				// The region code is padded with zeros to 12 characters, so "123456" becomes
				// "123456000000".
				v1.XzqCode = strXZQDm.PadRight(12, '0');
				v1.Year = strYear;
				v1.strScaleChar = strScaleChar;
				v1.IsAddDh = checkEditAddDh.Checked;
				v1.Category = this.comboBoxEditCategorys.Text.ToString();
				v1.lstLyrName = lstLyrName;
				v1.strCfgPath = m_strVCTCfg;
				
				v1.nScaleM = nScaleM;
				v1.bNoTopoReg2Arc = true;
				v1.bUseInnerBSM = true;
				v1.bWriteRepresentation = false;
				// Takes the .vct file path computed by chkVCT3_CheckedChanged.
				v1.strOutputPath = this.buttonEditSavePath.Text;
				m_LstVectorInfo.Add(v1);
			}
			// EditValue holds the chosen radio item's value (5, 0, 1, 3 or 10). Only the four
			// values compared here add an original-format entry.
			int type = (int)this.radioGroupOtherDataTypes.EditValue;
			if (type == (int)OutPutVecType.SHAPE || type == (int)OutPutVecType.MDB || type == (int)OutPutVecType.FileGDB || type==(int)OutPutVecType.MapGIS6x)//添加原格式数据
			{
				VectorInfo v1 = new VectorInfo();
				v1.OutType = (OutPutVecType)type;
				v1.XzqCode = strXZQDm.PadRight(12, '0');
				v1.Year = strYear;
				v1.strScaleChar = strScaleChar;
				v1.IsAddDh = checkEditAddDh.Checked;
				v1.Category = this.comboBoxEditCategorys.Text.ToString();
				v1.lstLyrName = lstLyrName;
				v1.strCfgPath = m_strVCTCfg;

				v1.nScaleM = nScaleM;
				v1.bNoTopoReg2Arc = true;
				v1.bUseInnerBSM = true;
				v1.bWriteRepresentation = false;
				// Uses the path set by radioGroupOtherDataTypes_SelectedIndexChanged: a folder for
				// Shp and MapGIS6x, a file for MDB, and a GDB path for GDB.
				v1.strOutputPath = this.txtEditStandardTypeSavePath.Text;
				m_LstVectorInfo.Add(v1);
			}

			//添加单个坡度图输出
			int type1 = (int)this.radioGroup1.EditValue;
			// The slope-map entry is added only when its format radio is not None and the map has
			// a 坡度图 layer. It exports that one layer.
			if (type1 == (int)OutPutVecType.SHAPE || type1 == (int)OutPutVecType.MDB || type1 == (int)OutPutVecType.FileGDB || type1 == (int)OutPutVecType.MapGIS6x)
			{
				if (null != m_mapOut)
				{
					MapGIS.GeoMap.MapLayer lyrPdt = BaseMapOper.bridadorMapGetLayer(m_mapOut, "坡度图", true);
					if (lyrPdt != null)
					{
						VectorInfo v1 = new VectorInfo();
						v1.OutType = (OutPutVecType)type1;
						v1.XzqCode = strXZQDm.PadRight(12, '0');
						v1.Year = strYear;
						v1.strScaleChar = strScaleChar;
						v1.IsAddDh = checkEditAddDh.Checked;
						v1.Category = this.comboBoxEditCategorys.Text.ToString();
						v1.lstLyrName = new List<string>() { "坡度图" };
						v1.IsSinglePDT = true;
						// The name is the first six characters of the padded code plus PDT, for
						// example 123456PDT. PadRight(12) guarantees that Substring has enough
						// characters.
						v1.strFileNameWithoutExt = string.Format("{0}PDT", v1.XzqCode.Substring(0, 6));
						v1.strCfgPath = m_strVCTCfg;

						v1.nScaleM = nScaleM;
						v1.bNoTopoReg2Arc = true;
						v1.bUseInnerBSM = true;
						v1.bWriteRepresentation = false;

						string strOutputPath = this.txtEditStandardTypeSavePath.Text;
						// Reuses the original-format path: unless it already ends in 原格式数据, its
						// parent directory is taken, so ...\原格式数据\LANDUSE.mdb becomes ...\原格式数据.
						if (!strOutputPath.EndsWith(@"原格式数据"))
						{
							strOutputPath = Path.GetDirectoryName(strOutputPath);
						}
						// MDB and GDB get their own file, named by strFileNameWithoutExt, inside
						// that folder; the other formats write into the folder itself.
						if (type1 == (int)OutPutVecType.MDB)
						{
							v1.strOutputPath = string.Format(@"{0}\{1}.mdb", strOutputPath, v1.strFileNameWithoutExt);
						}
						else if (type1 == (int)OutPutVecType.FileGDB)
						{
							v1.strOutputPath = string.Format(@"{0}\{1}.gdb", strOutputPath, v1.strFileNameWithoutExt);
						}
						else
						{
							v1.strOutputPath = strOutputPath;
						}

						m_LstVectorInfo.Add(v1);
					}
				}
			}


			if (m_LstVectorInfo.Count == 0)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}

			//设置一一对应属性
			int rocount1 = m_dt.Rows.Count;
			// Maps every row's layer name, selected or not, to its output-path column. GetLyrTable
			// builds one row per distinct name, which keeps the Add calls free of duplicate keys.
			dicLyr_SavePath = new Dictionary<string, string>();
			for (int i = 0; i < rocount1; i++)
			{
				string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
				string strSavePath = m_dt.Rows[i]["输出路径"].ToString();
				dicLyr_SavePath.Add(strLyrName, strSavePath);
			}

			IsExportMetadata = chkEditMetadata.Checked;
			IsExportQsdwdmb = chkEditQsdwdmb.Checked;
			IsExportBztjbb = chkBztjbb.Checked;

			// Closes the modal dialog with OK; the caller then reads LstVectorInfo,
			// dicLyr_SavePath and the Is* flags.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;

		}
		// 获取成果表
		/// <summary>
		/// 获取表格已方便与Gis图层相检查
		/// </summary>
		/// <param name="strConfigPath"></param>
		/// <returns></returns>
		public DataTable GetLyrTable(string strConfigPath)
		{
			//没有坐标系信息时，使用行政区
			SFeatureCls xzqCls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区", true);
			// Every row gets the spatial reference name of the map's 行政区 layer, so without that
			// layer no table is built and Init reports a failure.
			if (xzqCls == null)
			{
				DebugTool.yDebugStrTime("获取行政区图层失败！");
				return null;
			}
			string strXzqSr = xzqCls.GDataBase.SpatialRefMng.Get(xzqCls.SrID).SRSName;
			//用行政区划文件  单个坐标系
			DataTable dtM = new DataTable();
			dtM.Columns.Add(COLNAME_SEL, Type.GetType("System.Boolean"));
			dtM.Columns.Add(COLNAME_LYRNAME);
			dtM.Columns.Add("目的名称");
			dtM.Columns.Add("空间参照系");
			dtM.Columns.Add("输出路径");
			dtM.Columns.Add("几何类型");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(strConfigPath);
			}
			catch
			{
				DebugTool.yDebugStrTime("打开配置文件失败失败！");
				return null;
			}
			string featureName = "";
			string writeTableName = "";
			string exportStr = "";
			string geometryStr = "";
			// dic maps feature to tablename and dic1 maps feature to geometry. The first
			// occurrence wins across all categories, so a layer listed in several VctConv nodes
			// gets one row.
			Dictionary<string, string> dic = new Dictionary<string, string>();
			Dictionary<string, string> dic1 = new Dictionary<string, string>();
			List<string> lstSelected = new List<string>();
			// 得到节点信息
			XmlNodeList nodelist = xmlDoc.SelectNodes(@"GisDoc/VctConv");
			foreach (XmlNode node in nodelist)
			{
				if (node == null)
				{
					continue;
				}
				if (!node.HasChildNodes)
					continue;
				//node1 为VctConv
				XmlNodeList xmlNodeList = node.ChildNodes;//下层点要素
				foreach (XmlNode xmlNode in xmlNodeList)
				{
					if (xmlNode == null ||  xmlNode.Attributes == null)
					{
						continue;
					}
					featureName = xmlNode.Attributes["feature"].Value.ToString();
					writeTableName = xmlNode.Attributes["tablename"].Value.ToString();
					exportStr = xmlNode.Attributes["export"].Value.ToString();
					geometryStr = xmlNode.Attributes["geometry"].Value.ToString();
					// A feature is preselected if any of its nodes, in any category, has
					// export="1". This check runs before nodes with empty names are skipped.
					if (!string.IsNullOrEmpty(exportStr) && exportStr == "1")
					{
						if (!lstSelected.Contains(featureName))
						{
							lstSelected.Add(featureName);
						}
					}
					if (string.IsNullOrEmpty(featureName) || string.IsNullOrEmpty(writeTableName))
						continue;
					if (!dic.ContainsKey(featureName))
					{
						dic.Add(featureName, writeTableName);
					}
					if (!dic1.ContainsKey(featureName))
					{
						dic1.Add(featureName, geometryStr);
					}
				}
			}
			// Rows follow the order in which features first appear in the config. The output-path
			// column stays empty until radioGroupOtherDataTypes_SelectedIndexChanged fills it.
			foreach (string key in dic.Keys)
			{
				DataRow row = dtM.NewRow();
				if (lstSelected.Contains(key))
				{
					row[COLNAME_SEL] = true;
				}
				else
				{
					row[COLNAME_SEL] = false;
				}
				row[COLNAME_LYRNAME] = key;
				row["目的名称"] = dic[key];
				row["空间参照系"] = strXzqSr;
				row["几何类型"] = dic1[key];
				dtM.Rows.Add(row);
			}
			return dtM;
		}
		/// <summary>
		/// 当类型更换时，根据类型内容筛选可用数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void comboBoxEditCategorys_TextChanged(object sender, EventArgs e)
		{
			// Selects exactly the layers listed under the VctConv nodes whose category equals the
			// combo text, and clears all other rows. Typed text that matches no category clears
			// every row.
			if (m_dt == null || m_dt.Rows.Count == 0)
			{
				return;
			}
			string strCategory = this.comboBoxEditCategorys.Text;
			List<string> lst = new List<string>();
			lst.Clear();
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(this.m_strVCTCfg);
			}
			catch
			{
				DebugTool.yDebugStrTime("读取xml配置失败。");
				return;
			}
			XmlNodeList xmlNodeList = xmlDoc.SelectNodes("GisDoc/VctConv");
			foreach (XmlNode node in xmlNodeList)
			{
				if (node.Attributes["category"].Value.ToString() == strCategory)
				{
					XmlNodeList nodeList = node.ChildNodes;
					foreach (XmlNode node1 in nodeList)
					{
						// Skips comments, whitespace and child elements that have no feature
						// attribute.
						if (node1.NodeType != XmlNodeType.Element ||
							node1.Attributes["feature"] == null)
						{
							continue;
						}
						string featureName = node1.Attributes["feature"].Value.ToString();
						if (!lst.Contains(featureName))
						{
							lst.Add(featureName);
						}
					}
				}
			}
			int count = m_dt.Rows.Count;
			if (m_dt == null || count == 0)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				if (lst.Contains(m_dt.Rows[i][COLNAME_LYRNAME]))
				{
					m_dt.Rows[i][COLNAME_SEL] = true;
				}
				else
				{
					m_dt.Rows[i][COLNAME_SEL] = false;
				}            
			}
		}

		private void simpleButtonSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}
		private void SelectAll()
		{
			// Marks every row as selected and re-enables the slope-in-VCT option.
			if (m_dt == null || !(m_dt != null && m_dt.Rows.Count > 0))
			{
				return;
			}
			int count = m_dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				m_dt.Rows[i][COLNAME_SEL] = true;
				this.checkOutPdt.Enabled = true;
			}
		}
		private void simpleButtonSelectOpposite_Click(object sender, EventArgs e)
		{
			// Flips every row. For a row whose target name is PDT in any case, the slope-in-VCT
			// option follows the new state: it is enabled when the row becomes selected, and
			// cleared and disabled when the row becomes unselected.
			if (m_dt == null || m_dt.Rows.Count == 0)
			{
				return;
			}
			int count = m_dt.Rows.Count;
			bool bChoose;
			for (int i = 0; i < count; i++)
			{
				bChoose = (bool)(m_dt.Rows[i][COLNAME_SEL]);
				m_dt.Rows[i][COLNAME_SEL] = !bChoose;
				string strName = m_dt.Rows[i]["目的名称"].ToString();
				if (null != strName && strName.ToUpper().Equals("PDT"))
				{
					if (!bChoose)
					{
						checkOutPdt.Enabled = true;
					}
					else
					{
						checkOutPdt.Checked = false;
						checkOutPdt.Enabled = false;
					}
				}
			}
		}

		private void simpleButtonSelectNull_Click(object sender, EventArgs e)
		{
			// Clears all rows and disables the slope option, since no PDT row remains selected.
			if (m_dt == null || m_dt.Rows.Count == 0)
			{
				return;
			}
			int count = m_dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				m_dt.Rows[i][COLNAME_SEL] = false;
			}
			this.checkOutPdt.Checked = false;
			this.checkOutPdt.Enabled = false;
		}
		/// <summary>
		/// 将当前的选择保存到配置文件中
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSave_Click(object sender, EventArgs e)
		{
			// Appends a new VctConv category, named by the text box, to the config. It copies one
			// layer node per selected feature name from the existing categories, then adds the
			// name to the combo.
			if (string.IsNullOrEmpty(this.textEditSave.Text) || string.IsNullOrWhiteSpace(textEditSave.Text))
			{
				XtraMessageBox.Show("请输入自定义名称");
				return;

			}
			// Names must be unique among the combo's categories.
			if (comboBoxEditCategorys.Properties.Items.Contains(this.textEditSave.Text))
			{
				XtraMessageBox.Show("已存在该自定义选项，请重新自定义！");
				return;
			}
			//修改相同路径下的VCT配置文件,属性配置生成
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(m_strVCTCfg);
			}
			catch
			{
				DebugTool.yDebugStrTime("打开配置文件失败失败！");
				return;
			}

			//节点信息
			XmlNode root = xmlDoc.SelectSingleNode("GisDoc");
			XmlElement xmlNode = xmlDoc.CreateElement("VctConv");
			XmlElement xmlElement = xmlDoc.CreateElement("Layer");
			xmlNode.SetAttribute("category", this.textEditSave.Text);
			// The new category always uses the datamark LANDUSE.VCT, whatever the datamarks of the
			// source categories.
			xmlNode.SetAttribute("datamark", "LANDUSE.VCT");
			List<string> lstLyrName = new List<string>();
			List<string> xmlField = new List<string>();
			int count = m_dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				bool b = (bool)m_dt.Rows[i][COLNAME_SEL];
				string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
				if (b)
				{
					if (!lstLyrName.Contains(strLyrName))
					{
						lstLyrName.Add(strLyrName);                   
					}
				}
			}
			xmlField.Clear();
			XmlNodeList nodeList = xmlDoc.SelectNodes("GisDoc/VctConv");
			foreach (XmlNode node1 in nodeList)
			{
				if (node1 == null ||  node1.Attributes == null)
				{
					continue;
				}
				if (!node1.HasChildNodes)
					continue;
				//node1 为VctConv
				XmlNodeList xmlNodeList1 = node1.ChildNodes;//下层点要素
				foreach (XmlNode xmlNode2 in xmlNodeList1)
				{
					if (xmlNode2 == null || xmlNode2.Attributes == null)
					{
						continue;
					}
					XmlElement xmlElement1 = xmlNode2 as XmlElement;
					string strName = xmlElement1.Attributes["feature"].Value.ToString();
					// xmlField keeps only the first node found for each feature, so a layer listed
					// in several categories is copied once.
					if (lstLyrName.Contains(strName) && !xmlField.Contains(strName))
					{
						// Cloning leaves the source node in its own category; appending the node
						// itself would move it.
						xmlElement = xmlNode2.Clone() as XmlElement;
						xmlNode.AppendChild(xmlElement);
						xmlField.Add(strName);
					}
				}
			}
			root.AppendChild(xmlNode);
			xmlDoc.Save(m_strVCTCfg);
			comboBoxEditCategorys.Properties.Items.Add(this.textEditSave.Text);
			XtraMessageBox.Show("自定义保存完毕！");

		}
		/// <summary>
		/// 文件路径，计算可能的比例尺
		/// </summary>
		/// <param name="strDocPath"></param>
		/// <returns></returns>
		private string GetScaleFromDoc(string strDocPath)
		{
			// Returns the text of the 比例尺 element under datacenter/root/subnode/Extend in the
			// document file. It returns null when the path is null, the file is missing or the
			// element is absent.
			if (null == strDocPath)
			{
				return null;
			}
			if (!File.Exists(strDocPath))
			{
				return null;
			}
			XmlDocument docXml = new XmlDocument();
			docXml.XmlResolver = null;
			docXml.Load(strDocPath);
			XmlNode rootNode = docXml.SelectSingleNode(@"datacenter/root/subnode/Extend/比例尺");
			if (null == rootNode)
			{
				return null;
			}
			return rootNode.InnerText;
		}
		/// <summary>
		/// 文本转比例尺分母数字,计算可能的比例尺
		/// </summary>
		/// <param name="strScale"></param>
		/// <returns></returns>
		private int GetScaleMFromScale(string strScale)
		{
			// Returns 0 for null, for text without a colon, or for a non-numeric denominator;
			// "K,1:500" gives 500.
			if (null == strScale)
			{
				return 0;
			}
			string[] arr = strScale.Split(':');
			if (arr.Length < 2)
			{
				return 0;
			}
			int retVal = 0;
			int.TryParse(arr[1], out retVal);
			return retVal;
		}
		/// <summary>
		/// 计算可能的比例尺
		/// </summary>
		/// <param name="strScale"></param>
		/// <returns></returns>
		private string GetScaleCharFromScale(string strScale)
		{
			// Split returns at least one element for non-null text, so the result is the part
			// before the first comma, and text without a comma comes back whole.
			if (null == strScale)
			{
				return null;
			}
			string[] arr = strScale.Split(',');
			if (arr.Length < 1)
			{
				return null;
			}
			return arr[0];
		}

		private void radioGroupOtherDataTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Recomputes the original-format output location from the chosen format, year, scale
			// letter, region code and, when output is by sheet, the map sheet. The result goes to
			// the path box and to every row's output-path column.
			string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);
			if (null == strScaleChar)
			{
				strScaleChar = "I";
			}

			// Returns early when the selected category has no datamark, leaving the earlier paths
			// in place.
			string datamark = OutPutCommonOper.GetVctdatamark(m_strVCTCfg, this.comboBoxEditCategorys.Text.ToString());
			if (datamark == null)
			{
				return;
			}
			if (datamark.Contains("."))
			{
				datamark = datamark.Substring(0, datamark.LastIndexOf('.'));
			}
			string strFilePath = null;
			string strDir = null;
			string strGdbPath = null;
			string strMapGIS6xDir = null;
			string strSheetCode = this.textEditMapSheet.Text;
			string strShp = "SHP";
			string strGdb = "GDB";
			string strDefaultFileName = "LANDUSE.mdb";
			if (bOutputByTF)
			{
				OutPutDirManager.StrSheetCode = strSheetCode;
				strShp = "TFSHP";
				strGdb = "TFGDB";
				strDefaultFileName = "TFLANDUSE.mdb";
			}

			// Radio values: 5 (MapGIS6x) and 0 (Shp) use the SHP or TFSHP folder, 3 uses the GDB
			// or TFGDB mark, and 1 builds a LANDUSE.mdb or TFLANDUSE.mdb file path. 10 (None)
			// computes nothing.
			if (((int)(radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value)).Equals(5))
			{
				strMapGIS6xDir = OutPutDirManager.GetFolderpathByMark(strShp, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
			}
			else if (((int)(radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value)).Equals(3))
			{
				strGdbPath = OutPutDirManager.GetFolderpathByMark(strGdb, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
			}
			else if (((int)(radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value)).Equals(0))
			{
				strDir = OutPutDirManager.GetFolderpathByMark(strShp, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
			}
			else if (((int)(radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value)).Equals(1))
			{
				strFilePath = OutPutDirManager.GetFilePathbyFileName(strDefaultFileName, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
			}


			if (m_dt != null && m_dt.Rows.Count > 0)
			{
				switch ((OutPutVecType)(int)(radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value))
				{
					case OutPutVecType.SHAPE:
						for (int i = 0; i < m_dt.Rows.Count; i++)
						{
							string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
							string strGeoType = m_dt.Rows[i]["目的名称"].ToString();

							string strPath2 = null;
							// Shapefiles are named from the target-name column, so a target name
							// ABC gives <dir>\ABC.shp.
							strPath2 = strDir + @"\" + strGeoType + ".shp";
							m_dt.Rows[i]["输出路径"] = strPath2;
						}
						this.gridControl1.DataSource = m_dt;
						this.txtEditStandardTypeSavePath.Text = strDir;
						this.txtEditStandardTypeSavePath.Enabled = true;
						break;
                    case OutPutVecType.MapGIS6x:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {
                            string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                            string strGeoType = m_dt.Rows[i]["几何类型"].ToString();
                            string strExtension = ".wt";
                            string outPutname = m_dt.Rows[i]["目的名称"].ToString();
                            // Annotation layers are named after the layer name, with 注记 appended
                            // if it is missing. Other layers use the target name, and the
                            // extension comes from the geometry type.
                            if (strGeoType == "Annotation")
                            {
                                outPutname = strLyrName;//图例标注为图层名称
                                if(!outPutname.EndsWith("注记"))
                                outPutname += "注记";
                            }
                            strExtension = GetMapGIS6xExtensionByGeometryType(strGeoType);
                        

                            string strPath2 = null;
                            strPath2 = strMapGIS6xDir + @"\" + outPutname + strExtension;
                            m_dt.Rows[i]["输出路径"] = strPath2;
                        }
                        this.gridControl1.DataSource = m_dt;
                        this.txtEditStandardTypeSavePath.Text = strMapGIS6xDir;
                        this.txtEditStandardTypeSavePath.Enabled = true;
                        break;
					case OutPutVecType.MDB:
						for (int i = 0; i < m_dt.Rows.Count; i++)
						{
							// All rows share one MDB file path.
							m_dt.Rows[i]["输出路径"] = strFilePath;
						}
						this.txtEditStandardTypeSavePath.Text = strFilePath;
						this.txtEditStandardTypeSavePath.Enabled = true;
						break;
					case OutPutVecType.FileGDB:
						for (int i = 0; i < m_dt.Rows.Count; i++)
						{
							m_dt.Rows[i]["输出路径"] = strGdbPath;
						}
						this.txtEditStandardTypeSavePath.Text = strGdbPath;
						this.txtEditStandardTypeSavePath.Enabled = true;
						break;
					default:
						for (int i = 0; i < m_dt.Rows.Count; i++)
						{
							// None clears every row's path but leaves the path box text as it was.
							m_dt.Rows[i]["输出路径"] = null;
						}
						break;
				}
			}
		}

        /// <summary>
        /// 成果图表层几何类型获取 扩展名
        /// </summary>
        /// <param name="strGeometryType"></param>
        /// <returns></returns>
        private string GetMapGIS6xExtensionByGeometryType(string strGeometryType)
        {
            // Point and annotation layers share .wt. Any other geometry type gets an empty
            // extension, so the path ends with the bare name.
            string strExtension = "";
            switch (strGeometryType)
            {
                case "Point":
                case "Annotation":
                    strExtension = ".wt";
                    break;
                case "Line":
                    strExtension = ".wl";
                    break;
                case "Polygon":
                    strExtension = ".wp";
                    break;
            }
            return strExtension;
        }

		private void chkVCT3_CheckedChanged(object sender, EventArgs e)
		{
			// Keeps the slope-in-VCT option usable only while VCT3.0 is checked, then recomputes
			// the .vct path. This is also called from Load, from the Output button and on year
			// changes.
			this.checkOutPdt.Enabled = chkVCT3.Checked;
            if(!chkVCT3.Checked)
            {
                this.checkOutPdt.Checked= false;
            }

			if (!this.chkVCT3.Checked)
			{
				return;
			}

			string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);
			if (null == strScaleChar)
			{
				strScaleChar = "I";
			}

			string datamark = OutPutCommonOper.GetVctdatamark(m_strVCTCfg, this.comboBoxEditCategorys.Text.ToString());
			if (datamark == null)
			{
				return;
			}
			if (datamark.Contains("."))
			{
				datamark = datamark.Substring(0, datamark.LastIndexOf('.'));
			}
			string strFilePath = null;
			string strSheetCode = this.textEditMapSheet.Text;
			// Uses TFLANDUSE.vct instead when output is by sheet.
			string strDefaultFileName = "LANDUSE.vct";

			if (bOutputByTF)
			{
				OutPutDirManager.StrSheetCode = strSheetCode;
				strDefaultFileName = "TFLANDUSE.vct";
			}

			strFilePath = OutPutDirManager.GetFilePathbyFileName(strDefaultFileName, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");

			this.buttonEditSavePath.Text = strFilePath;
			this.buttonEditSavePath.Enabled = true;
		}

		private void gridView1_MouseDown(object sender, MouseEventArgs e)
		{

		}

		private void gridView1_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			// Reacts only to edits in the selection column on data rows.
			if (null == e || e.Column != this.gridView1.Columns[COLNAME_SEL] || e.RowHandle < 0)
			{
				return; 
			}
			else if (e.RowHandle >= 0)
			{
				DataRow row = gridView1.GetDataRow(e.RowHandle);
				string strName = "";
				if (row != null && row["目的名称"] != null)
				{
					strName = row["目的名称"].ToString();
				}
				// For a PDT row, flips the row's stored selection directly and ties the
				// slope-in-VCT option to the new state, as the invert button does.
				if (null != strName && strName.ToUpper().Equals("PDT"))
				{
					bool bChoose = (bool)(row[COLNAME_SEL]);
					row[COLNAME_SEL] = !bChoose;
					if (!bChoose)
					{
						checkOutPdt.Enabled = true;
					}
					else
					{
						checkOutPdt.Enabled = false;
						checkOutPdt.Checked = false;
					}
				}
			}
		}

		private void textEditYear_TextChanged(object sender, EventArgs e)
		{
			// The year is part of the VCT path, so a year change rebuilds it; the original-format
			// path is not recomputed here.
			chkVCT3_CheckedChanged(null, null);
		}


  
	}
}
