/*
 * A WinForms user control that shows the attribute table of each map layer on its own tab. Given a
 * map, IniControls rebuilds a tab control with one page per layer name and caches each layer's
 * vector class in a dictionary under that name, then loads the first page. A tab switch, or an
 * outside call to UpdatePageChanged, selects the named class's records into one shared AttControl
 * and moves it onto the current page. Tab switches and row selections in that table are raised
 * again to the host as SelectedTblPageChanged and SelectedAttRowChanged.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using DevExpress.XtraTab;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
	public class UCAttDisplay : UserControl
	{
		Map m_map = null;
		XtraTabControl m_tblControl = null;
		Dictionary<string, IVectorCls> m_dicCls = null;
		AttControl m_attCtrl = null;
		private System.ComponentModel.IContainer components = null;
		public UCAttDisplay()
		{
			InitializeComponent();
		}
		/// <summary>
		/// With a null map the control stays empty until IniControls(Map) is called.
		/// </summary>
		public UCAttDisplay(Map mp = null)
		{
			InitializeComponent();
			if (mp != null)
			{
				m_map = mp;
				IniControls();
			}
		}
		public void IniControls(Map mp)
		{
			if (mp != null)
			{
				m_map = mp;
				IniControls();
			}
		}
		/// <summary>
		/// Returns without change when there is no map or no layer. The previous tab control and
		/// table are unhooked and disposed before new ones are built, so a second call with another
		/// map leaves no old handlers firing.
		/// </summary>
		private void IniControls()
		{
			if (m_map == null)
				return;
			if (m_map.LayerCount < 1)
				return;
			////获取地图要素图层个数，则添加TabPage

			//设置TAB控件;
			if (m_tblControl != null)
			{
				m_tblControl.SelectedPageChanged -= m_tblControl_SelectedPageChanged;
				this.Controls.Remove(m_tblControl);
				m_tblControl.Dispose();
			}
			if (m_attCtrl != null)
			{
				m_attCtrl.AttSelRowChanged -= m_attCtrl_AttSelRowChanged;
				m_attCtrl.Dispose();
			}
			m_tblControl = new XtraTabControl();
			this.Controls.Add(m_tblControl);
			m_tblControl.Dock = DockStyle.Fill;
			m_tblControl.SelectedPageChanged += m_tblControl_SelectedPageChanged;

			//设置属性表；
			m_attCtrl = new AttControl();
			m_attCtrl.AttSelRowChanged += m_attCtrl_AttSelRowChanged;

			this.m_dicCls = new Dictionary<string, IVectorCls>();
			XtraTabPage tblPage = null;
			string strLyrName = null;

			List<MapLayer> lyrList = new List<MapLayer>();
			BaseMapOper.bridadorMapGetAllLayer(m_map, ref lyrList);

			if (lyrList != null && lyrList.Count > 0)
			{
				foreach (MapLayer lyr in lyrList)
				{
					if (m_dicCls.ContainsKey(lyr.Name))
						continue;
					tblPage = new XtraTabPage();
					strLyrName = lyr.Name;

					tblPage.Name = strLyrName;
					tblPage.Text = strLyrName;

					//缓存图形图层
					IVectorCls vectCls = lyr.GetData() as IVectorCls;
					// Layer names double as dictionary keys and tab page names, so of two layers with
					// the same name only the first gets a page, as the views find layers by name. A
					// layer whose data is not an IVectorCls is stored as null and fails later in
					// UpdatePageChanged.
					m_dicCls.Add(strLyrName, vectCls);

					//添加TabPage;
					m_tblControl.TabPages.Add(tblPage);
				}
			}

			//显示第一个图层要素表;
			if (m_tblControl.TabPages.Count > 0)
			{
				// The first page is loaded directly here rather than waiting for a tab switch.
				string strName = m_tblControl.TabPages[0].Name;
				if (!string.IsNullOrEmpty(strName) && m_dicCls.ContainsKey(strName))
				{
					UpdatePageChanged(strName);
				}
			}
		}
		/// <summary>
		/// 属性表选择记录行变化引发的记录行变化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void m_attCtrl_AttSelRowChanged(object sender, AttSelRowEventArgs e)
		{
			// Page names are layer names, so the host learns which layer the selected row belongs
			// to.
			string strPageName = m_tblControl.SelectedTabPage.Name;

			if (SelectedAttRowChanged != null)
			{
				// Only an oid above zero is forwarded; a row with oid zero or below raises
				// nothing.
				long oid = e.oid;
				//判断是否为空记录
				if (e.oid > 0)
				{
					SelectedAttRowEventArg attRowE = new SelectedAttRowEventArg(oid, strPageName);
					SelectedAttRowChanged(this, attRowE);
				}
			}
		}
		/// <summary>
		/// TAB页切换
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void m_tblControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
		{
			string strLyrName = e.Page.Name;
			if (!string.IsNullOrEmpty(strLyrName) && m_dicCls.ContainsKey(strLyrName))
			{
				UpdatePageChanged(strLyrName);
			}
		}
		/// <summary>
		/// 当前页属性表信息的更新
		/// </summary>
		/// <param name="strLyrName"></param>
		public void UpdatePageChanged(string strLyrName, bool IsOutInvoke = false)
		{
			try
			{
				IVectorCls vectCls = m_dicCls[strLyrName];

				RecordSet rcdSet = vectCls.Select(null);
				SetAttCtrol(vectCls, rcdSet, m_tblControl.SelectedTabPage);

				//发布当前层被切换的消息事件 
				if (SelectedTblPageChanged != null && !IsOutInvoke)
				{
					SelectedTblPageEventArg pageEvent = new SelectedTblPageEventArg(strLyrName);
					SelectedTblPageChanged(this, pageEvent);
				}
				else
				{
					foreach (XtraTabPage page in m_tblControl.TabPages)
					{
						string strName = page.Name;
						if (strName == strLyrName)
						{
							m_tblControl.SelectedTabPage = page;
							return;
						}
					}
				}
			}
			catch (Exception excp)
			{
				Bridador.BaseOper.DebugTool.yDebugStr(excp.ToString());
			}
		}
		/// <summary>
		/// 设置属性表
		/// </summary>
		/// <param name="vectCls"></param>
		/// <param name="rcdSet"></param>
		/// <param name="selPage"></param>
		private void SetAttCtrol(IVectorCls vectCls, RecordSet rcdSet, XtraTabPage selPage)
		{
			////避免界面断电显示
			if (rcdSet.Count < 1)
			{
				this.m_attCtrl.SetXCls(vectCls, null);
			}
			else
			{
				this.m_attCtrl.SetXCls(vectCls, rcdSet);
			}
			this.m_attCtrl.Parent = selPage;
			this.m_attCtrl.Dock = DockStyle.Fill;
			this.m_attCtrl.Refresh();
		}


		public delegate void SelectedTblPageChangedEventHandler(object sender, SelectedTblPageEventArg e);
		/// <summary>
		/// 属性表显示控件变化事件
		/// </summary>
		public event SelectedTblPageChangedEventHandler SelectedTblPageChanged;
		/// <summary>
		/// 属性表显示当前记录行变化事件
		/// </summary>
		public event SelectedAttRowChangedEventHandler SelectedAttRowChanged;
		public delegate void SelectedAttRowChangedEventHandler(object sender, SelectedAttRowEventArg e);

		//引发TAB页TabPage选择变化 停靠的主界面参数类
		public class SelectedTblPageEventArg
		{
			public SelectedTblPageEventArg(string strPageNameIn)
			{
				strPageName = strPageNameIn;
			}
			public string strPageName { get; set; }

		}
		//引发当前记录变化参数
		public class SelectedAttRowEventArg
		{
			/// <summary>
			/// Carries the selected record's oid and the layer (page) name it came from.
			/// </summary>
			public SelectedAttRowEventArg(long nCurOidIn, string strCurPageNameIn)
			{
				nCurOid = nCurOidIn;
				strCurPageName = strCurPageNameIn;
			}
			public long nCurOid { get; set; }
			public string strCurPageName { get; set; }
		}

		/// <summary>
		/// Selects the first tab once the control loads, if any pages were built.
		/// </summary>
		private void UCAttDisplay_Load(object sender, EventArgs e)
		{
			if (m_tblControl != null && m_tblControl.TabPages.Count > 0)
			{
				m_tblControl.SelectedTabPageIndex = 0;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UCAttDisplay";
			this.Load += new System.EventHandler(this.UCAttDisplay_Load);
			this.ResumeLayout(false);
		}
	}

}
