/*
 * Assigns a unit code to each feature of a chosen polygon layer by intersecting it with a village
 * survey-area layer and numbering the pieces per village. Loading the form sets the layer and
 * field combo texts, and their TextChanged handlers fill m_sfclsEva and m_strEvaFld. Either button
 * then calls SetValue, which runs AssignValueThread under a FormProgress dialog. The worker chains
 * the overlay, GetUnitCode and UpdateUnitCode, and reports its outcome only through the process
 * environment variable ThreadStatus, which SetValue reads after the dialog closes. m_bIsNotSet
 * decides whether codes that already exist are kept.
 */
using System;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.Desktop.UI.Controls;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
	public partial class FrmAssignUnitCode : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Set by the layer combo's TextChanged. It stays null when the name matches no feature
		/// class in the current map, and SetValue rejects that case.
		/// </summary>
		private MapGIS.GeoDataBase.SFeatureCls m_sfclsEva = null; //赋值图层
		private string m_strEvaFld = null; //赋值字段
		/// <summary>
		/// False overwrites every matched feature. btnSupplyPart sets it true so that
		/// UpdateUnitCode skips features that already have a code. Nothing in this form sets it
		/// back to false.
		/// </summary>
		private bool m_bIsNotSet = false; //对未赋值的图斑，赋值，标志是统赋，还是补赋
		public FrmAssignUnitCode()
		{
			InitializeComponent();
		}
		private void FrmAssignUnitCode_Load(object sender, EventArgs e)
		{
			Document document = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurDocumet(null);
			if (document == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("当前地图文档为空！");
				return;
			}

			this.layerSelectCmboxLayers.Document = document;
			// Assigning these texts fires both TextChanged handlers, so the target field, the
			// feature class and the field list are filled before either button can be clicked.
			this.cmboxSetFld.Text = "单元编号";
			this.layerSelectCmboxLayers.Text = "耕地等别";
			this.layerSelectCmboxLayers.CanEdit = false;
		}

		private void cmboxSetFld_TextChanged(object sender, EventArgs e)
		{
			m_strEvaFld = cmboxSetFld.Text;
		}
		private void layerSelectCmboxLayers_TextChanged(object sender, EventArgs e)
		{
			// Looks the layer up by its displayed name. A miss leaves m_sfclsEva null and keeps
			// the field list as it was.
			m_sfclsEva = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectCmboxLayers.Text);
			if (m_sfclsEva == null)
				return;
			int iFldCount = m_sfclsEva.Fields.Count;
			if (iFldCount <= 0)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("简单要素类{0}属性结构为空", m_sfclsEva.ClsName), "提示");
				return;
			}

			// The list is cleared only after the new class is known to have fields, so a class
			// with an empty schema keeps the previous layer's entries.
			if (cmboxSetFld.Properties.Items.Count > 0)
				cmboxSetFld.Properties.Items.Clear();
			for (int i = 0; i < iFldCount; i++)
			{
				string fldName = m_sfclsEva.Fields.GetItem(i).FieldName;
				if (string.IsNullOrEmpty(fldName))
					continue;
				// System fields are skipped case-insensitively, so 'mpArea' upper-cases to MPAREA
				// and is dropped. Only string and integer fields are offered.
				if (fldName.ToUpper().Equals("MPAREA") || fldName.ToUpper().Equals("MPPERIMETER") || fldName.ToUpper().Equals("MPLAYER")
					|| fldName.ToUpper().Equals("ID"))
				{
					continue;
				}

				Field fld = m_sfclsEva.Fields.GetItem(i);
				if (fld == null)
					continue;
				if (fld.FieldType == MapGIS.GeoObjects.Att.FieldType.dtString || fld.FieldType == MapGIS.GeoObjects.Att.FieldType.dtInt)
					cmboxSetFld.Properties.Items.Add(fldName);
			}
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		///赋值操作：统赋和补赋
		/// </summary>
		private bool SetValue()
		{
			string evaLay = layerSelectCmboxLayers.Text;
			if (string.IsNullOrEmpty(evaLay))
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("赋值图层不能为空,请选择图层！", "提示");
				return false;
			}

			if (m_sfclsEva == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("当前地图文档中不存在{0}图层,请重新选择", evaLay), "提示");
				return false;
			}

			if (string.IsNullOrEmpty(m_strEvaFld))
			{
				DevExpress.XtraEditors.XtraMessageBox.Show("赋值字段不能为空,请重新选择！", "提示");
				return false;
			}

			// The worker thread is only built here and handed to FormProgress. Whatever
			// ThreadStatus holds when the dialog returns is shown and decides the result, and the
			// form closes in every case that gets this far.
			ParameterizedThreadStart threadStart = new ParameterizedThreadStart(AssignValueThread);
			Thread threadAssign = new Thread(threadStart);
			FormProgress assignForm = new FormProgress("统赋单元编号", threadAssign, null);
			// ThreadStatus is a process-wide environment variable and the only channel back from
			// the worker. Seeding it means a worker that never writes it leaves this in-progress
			// text, which then counts as failure.
			System.Environment.SetEnvironmentVariable("ThreadStatus", "正在统赋单元编号...");
			assignForm.ShowDialog();
			string finalTip = System.Environment.GetEnvironmentVariable("ThreadStatus");
			DevExpress.XtraEditors.XtraMessageBox.Show(finalTip);
			this.Close();
			// Success is an exact string match against the text AssignValueThread writes after
			// UpdateUnitCode returns true.
			return finalTip == "统赋单元编号成功";
		}
		private void btnSetAll_Click(object sender, EventArgs e)
		{
			if (SetValue())
				Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
			else
				Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
		}
		internal void AssignValueThread(object objPara)
		{
			Bridador.BaseOper.DebugTool.yDebugStrTime("开始进行统赋工作.....");
			Dictionary<long, string> dicUnitCode = null;
			// The overlay output goes to a temporary database, in a class named after the current
			// file time, so each run gets a fresh class name.
			DataBase tmpDataBase = DataBase.OpenTempDB();
			SFeatureCls sfclsOverlay = new SFeatureCls(tmpDataBase);
			sfclsOverlay.Create(DateTime.Now.ToFileTime().ToString(), MapGIS.GeoObjects.GeomType.eGTPolygon, 0, 0, null);

			//获取调查区实体类
			MapGIS.GeoDataBase.SFeatureCls sfclsQSJ = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区");
			// Falls back to a second layer name when the survey-area layer is absent. If both are
			// missing, the status is set and the method returns at once.
			if (sfclsQSJ == null)
			{
				//兼容老版本，如果没有调查区，则取地类图斑
				sfclsQSJ = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
				if (sfclsQSJ == null)
				{
					System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("当前地图文档中不存在{0}和{1}图层", "村级调查区", "地类图斑"));
					return;
				}
			}

			#region 叠加获得单元编号
			Bridador.BaseOper.FormProgress.SetTipInfo("第1步:叠加分析");
			Bridador.BaseOper.FormProgress.SetCurPerc(0);
			MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spatialAnJX = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
			MapGIS.Analysis.SpatialAnalysis.SPOverlayOption option = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
			// An intersection that keeps both sides' attributes. GetUnitCode later reads
			// GIS_FID_Class1 from its rows as the feature ID that UpdateUnitCode matches against
			// the assigned layer.
			option.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.eOverlayAnd;
			option.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.eOverlayAttOptBoth;
			option.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.eOverlayInfoOptBoth;
			spatialAnJX.ShowBar = false;
			Bridador.BaseOper.DebugTool.yDebugStrTime("叠加开始");
			spatialAnJX.SP_OverLay(m_sfclsEva, sfclsQSJ, sfclsOverlay, option);
			Bridador.BaseOper.DebugTool.yDebugStrTime("叠加结束");
			if (sfclsOverlay.Count <= 0)
			{
				System.Environment.SetEnvironmentVariable("ThreadStatus", "叠加结果为空");
			}
			else
			{
				Bridador.BaseOper.FormProgress.SetCurPerc(100);
			#endregion

				// GetUnitCode always hands back a dictionary, which may be empty. An empty one
				// still lets UpdateUnitCode report success with nothing written.
				GetUnitCode(sfclsOverlay, out dicUnitCode);

				bool bUpdSucess = UpdateUnitCode(dicUnitCode);
				if (bUpdSucess)
					System.Environment.SetEnvironmentVariable("ThreadStatus", "统赋单元编号成功");
				else
					System.Environment.SetEnvironmentVariable("ThreadStatus", "统赋单元编号失败");
			}
			option.Dispose();
			spatialAnJX.Dispose();
			if (tmpDataBase.HasOpened)
				DataBase.FreeTempDB(tmpDataBase);
			if (sfclsOverlay != null)
				sfclsOverlay.Dispose();
		}
		private void GetUnitCode(MapGIS.GeoDataBase.SFeatureCls sfcls, out Dictionary<long, string> dicUnitCode)
		{
			dicUnitCode = new Dictionary<long, string>();
			if (sfcls == null) return;
			MapGIS.GeoDataBase.QueryDef qryDef = new QueryDef();
			qryDef.CursorType = SetCursorType.eDynamicCursor | SetCursorType.eUpdatableCursor;
			// Ordering by the source feature ID makes the sequence numbers follow feature-ID order
			// within each village.
			qryDef.OrderField = "GIS_FID_Class1";//叠加图斑字段
			RecordSet recordSet = sfcls.Select(qryDef);
			if (recordSet == null)
			{
				Bridador.BaseOper.DebugTool.yDebugStrTime("从叠加结果获取数据失败！");
				qryDef.Dispose();
				return;
			}

			//创建一个字典
			Dictionary<string, int> dicCode = new Dictionary<string, int>();
			//各村流水号,从1开始累加。
			Bridador.BaseOper.FormProgress.SetTipInfo("第2步:获取单元编号");
			Bridador.BaseOper.FormProgress.SetCurPerc(0);//显示0%
			// Walks every overlay piece. A source feature cut by several villages yields several
			// pieces.
			for (bool bFlag = recordSet.MoveFirst(); bFlag && !recordSet.IsBOF && !recordSet.IsEOF; bFlag = recordSet.MoveNext())
			{
				Record recordAtt = recordSet.Att;//记录集属性
				if (recordAtt == null)
					continue;
				int iUnitCode = 1;
				string sxzdwdm = recordAtt.GetFldToStr("座落单位代码");
				if (string.IsNullOrWhiteSpace(sxzdwdm) || sxzdwdm.Length < 12)
					continue;
				// Example: the code '110101001001005' is trimmed to '110101001001'. The third
				// piece with that prefix gets counter 3, padded to '0000003', which gives
				// '1101010010010000003'. Codes shorter than 12 characters are skipped without
				// using up a number.
				sxzdwdm = sxzdwdm.Substring(0, 12);//截取前12位做为单元编号的前12位
				// The counter advances before the feature ID is checked. Pieces with a
				// non-positive ID, or pieces of a feature that already has a code, still consume a
				// number.
				if (dicCode.ContainsKey(sxzdwdm))
				{
					iUnitCode = dicCode[sxzdwdm] + 1;
                    dicCode[sxzdwdm] = iUnitCode;
				}
				else
				{
					dicCode.Add(sxzdwdm, iUnitCode);
				}
				// PadLeft only pads, so counts above 9999999 give eight digits and a longer code.
				string iCode = iUnitCode.ToString().PadLeft(7, '0');//统一补足7位，没有的就补0
                                                                //单元编号=自然村代码（12位）+流水号（7位）
				string strCode = string.Format("{0}{1}", sxzdwdm, iCode);
				long lOid = 0;
				long.TryParse(recordAtt.GetFldToStr("GIS_FID_Class1"), out lOid);
				if (lOid <= 0)
					continue;
				// The first piece seen for a feature fixes its code, and later pieces of the same
				// feature are ignored.
				if (!dicUnitCode.ContainsKey(lOid))
					dicUnitCode[lOid] = strCode;
			}
			Bridador.BaseOper.FormProgress.SetCurPerc(100);//显示 100%
			qryDef.Dispose();
			recordSet.Detach();
			recordSet.Dispose();
		}

		/// <summary>
		/// 更新评价图层的单元编号字段
		/// </summary>
		/// <param name="dicUnitCode"></param>
		/// <returns></returns>
		private bool UpdateUnitCode(Dictionary<long, string> dicUnitCode)
		{
			if (m_sfclsEva == null || dicUnitCode == null)
				return false;

			// If the chosen field is not found by name, the method returns false before any record
			// is touched.
			int iFldEva = BaseFldOper.bridadorGetFieldNo(m_sfclsEva.Fields, m_strEvaFld, false);
			if (iFldEva < 0)
				return false;

			MapGIS.GeoDataBase.QueryDef qryDef = new QueryDef();
			qryDef.CursorType = SetCursorType.eDynamicCursor | SetCursorType.eUpdatableCursor;
			RecordSet recordSet = m_sfclsEva.Select(qryDef);
			if (recordSet == null)
			{
				qryDef.Dispose();
				return false;
			}
			//批量更新获取器
			short[] iFlds = new short[1];
			iFlds[0] = (short)iFldEva;
			// The batch buffer covers only the one target field. Rows are queued with AddRow and
			// flushed once after the loop.
			UpdateBuffer updateBuffer = m_sfclsEva.BatUpdateAtt(iFlds);
			Bridador.BaseOper.FormProgress.SetTipInfo("第3步:统赋单元编号");
			Bridador.BaseOper.FormProgress.SetCurPerc(0);//显示0%
			try
			{
				for (bool bFlag = recordSet.MoveFirst(); bFlag && !recordSet.IsBOF && !recordSet.IsEOF; bFlag = recordSet.MoveNext())
				{
					Record recordAtt = recordSet.Att;
					long lOid = recordSet.CurrentID;
					if (recordAtt == null || lOid < 0)
						continue;
					// Each record scans the whole dictionary for its ID, so the cost grows with
					// records times codes. Keys are unique, so at most one row is queued per
					// record.
					foreach (var unitCode in dicUnitCode)
					{
						if (lOid != unitCode.Key)
							continue;
						if (m_bIsNotSet)
						{
							//获取单元评编号字段值
							string strCode = recordAtt.GetFldToStr("单元编号");
							if (!string.IsNullOrEmpty(strCode))
								continue;
						}
						object[] objV = new object[1];
						objV[0] = unitCode.Value;
						updateBuffer.AddRow(lOid, objV);
					}
				}
				updateBuffer.FlushBuff();//刷新缓存区
				Bridador.BaseOper.FormProgress.SetCurPerc(100);//显示100%
			}
			catch (Exception ex)
			{
				// Any exception is logged and reported as failure. The finally block still
				// releases the query, the record set and the buffer.
				Bridador.BaseOper.DebugTool.yDebugStrTime(ex.Message);
				return false;
			}
			finally
			{
				qryDef.Dispose();
				recordSet.Detach();
				recordSet.Dispose();
				updateBuffer.Dispose();
			}
			return true;
		}
		private void btnSupplyPart_Click(object sender, EventArgs e)
		{
			m_bIsNotSet = true;
			//调用赋值函数
			if (SetValue())
				Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
			else
				Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
		}
	}
}
