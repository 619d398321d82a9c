/*
 * Dialog that collects class addresses and imports each class into the current map. The list box
 * holds the addresses, and 确定 either runs ImportDate at once or only closes with OK so the caller
 * can call ImportDate later. ImportDate runs ImportThread in a FormProgress window or inline. The
 * two sides communicate through the process environment: ImportError is cleared before the run,
 * filled by the worker with ';'-separated messages and read afterwards, while ThreadStatus carries
 * the class being imported. Each class is appended to the class behind a same-named layer, or a
 * new class and layer are made in the map's database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 数据导入：选择的类(简单要素类、注记类、对象类)导入当前地图，有同名图层时追加到其类中，
    /// 否则在当前地图所在库中按源类新建同名类并加为图层
    /// </summary>
    public class FrmImportData2 : XtraForm
    {
        /// <summary>
        /// Chosen by the caller; false makes 确定 a pure selection step.
        /// </summary>
        private bool m_bExcuteImport = true;
        private ListBox m_lstBoxUrl = null;

        /// <param name="bExcuteImport">确定时是否立即导入；否则只记下所选数据，由 ImportDate 导入</param>
        /// <param name="lstUrl">预选的类地址，可为空</param>
        public FrmImportData2(bool bExcuteImport, List<string> lstUrl)
        {
            m_bExcuteImport = bExcuteImport;
            Text = "数据导入";
            Size = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            m_lstBoxUrl = new ListBox() { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
            if (lstUrl != null)
            {
                m_lstBoxUrl.Items.AddRange(lstUrl.ToArray());
            }
            SimpleButton btnAdd = new SimpleButton() { Text = "添加", Dock = DockStyle.Left };
            SimpleButton btnRemove = new SimpleButton() { Text = "移除", Dock = DockStyle.Left };
            SimpleButton btnOk = new SimpleButton() { Text = "确定", Dock = DockStyle.Right };
            Panel panelBtn = new Panel() { Dock = DockStyle.Bottom, Height = 30 };
            panelBtn.Controls.Add(btnOk);
            panelBtn.Controls.Add(btnRemove);
            panelBtn.Controls.Add(btnAdd);
            Controls.Add(m_lstBoxUrl);
            Controls.Add(panelBtn);
            btnAdd.Click += (s, e) =>
            {
                GDBOpenFileDialog dlg = new GDBOpenFileDialog() { Filter = "简单要素类|sfcls|注记类|acls|对象类|ocls", Title = "选择导入的数据", Multiselect = true };
                if (dlg.ShowDialog() == DialogResult.OK && dlg.FileNames != null)
                {
                    foreach (string strUrl in dlg.FileNames)
                    {
                        // Addresses already listed are skipped, so picking the same class twice
                        // imports it only once.
                        if (!m_lstBoxUrl.Items.Contains(strUrl))
                        {
                            m_lstBoxUrl.Items.Add(strUrl);
                        }
                    }
                }
            };
            btnRemove.Click += (s, e) =>
            {
                // Removing from the highest selected index down keeps the remaining indices valid.
                // With rows 1 and 3 selected, removing 3 first leaves row 1 where it was.
                for (int i = m_lstBoxUrl.SelectedIndices.Count - 1; i >= 0; i--)
                {
                    m_lstBoxUrl.Items.RemoveAt(m_lstBoxUrl.SelectedIndices[i]);
                }
            };
            btnOk.Click += (s, e) =>
            {
                if (m_lstBoxUrl.Items.Count == 0)
                {
                    XtraMessageBox.Show("请选择需要导入的数据！");
                    return;
                }
                if (m_bExcuteImport)
                {
                    ImportDate(true, Text);
                }
                // The dialog closes with OK even when some imports failed; the failures go only to
                // the debug log.
                DialogResult = DialogResult.OK;
            };
        }

        /// <summary>
        /// 导入所选数据到当前地图
        /// </summary>
        /// <param name="bProgress">是否在进度窗口中执行</param>
        /// <param name="strWorkName">进度窗口标题</param>
        /// <returns>全部导入成功</returns>
        public bool ImportDate(bool bProgress, string strWorkName)
        {
            List<string> lstUrl = new List<string>();
            foreach (object item in m_lstBoxUrl.Items)
            {
                lstUrl.Add(item.ToString());
            }
            // Clearing the variable first keeps messages from an earlier run from being reported
            // again.
            Environment.SetEnvironmentVariable("ImportError", "");
            if (bProgress)
            {
                // The URL list is handed to FormProgress together with a thread on ImportThread,
                // and the error variable is read once ShowDialog returns.
                new FormProgress(string.IsNullOrEmpty(strWorkName) ? Text : strWorkName, new Thread(ImportThread), lstUrl).ShowDialog();
            }
            else
            {
                ImportThread(lstUrl);
            }
            string strError = Environment.GetEnvironmentVariable("ImportError");
            if (!string.IsNullOrWhiteSpace(strError))
            {
                DebugTool.yDebugStrTime(strError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 逐个导入，失败的记入环境变量 ImportError
        /// </summary>
        private static void ImportThread(object objParam)
        {
            List<string> lstUrl = objParam as List<string>;
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (lstUrl == null || map == null)
            {
                Environment.SetEnvironmentVariable("ImportError", "请先打开地图文档！");
                return;
            }
            // The target database is the one behind the map's first layer. If the map has no
            // layer, the database is opened from the current system's local database name.
            MapLayer lyrFirst = BaseMapOper.bridadorMapGetFirstLayer(map, true);
            DataBase gdb = lyrFirst != null ? ((IVectorCls)lyrFirst.GetData()).GDataBase
                : DataBase.OpenByURL("gdbp://MapGisLocal/" + BaseGlobalOper.bridadorGetCurSystemHdfName());
            string strError = "";
            foreach (string strUrl in lstUrl)
            {
                IVectorCls clsSrc = GDBURLHelp.OpenXCls(strUrl) as IVectorCls;
                if (clsSrc == null)
                {
                    strError += string.Format("打开{0}失败;", strUrl);
                    continue;
                }
                Environment.SetEnvironmentVariable("ThreadStatus", "正在导入" + clsSrc.ClsName);
                // An existing layer of the same name is the target, so repeated imports append to
                // its class.
                MapLayer lyr = BaseMapOper.bridadorMapGetLayer(map, clsSrc.ClsName, true);
                IVectorCls clsDes = lyr == null ? null : lyr.GetData() as IVectorCls;
                if (clsDes == null && gdb != null)
                {
                    clsDes = MergeGdbOper.OpenOrCreateCls(gdb, clsSrc, clsSrc.ClsName, clsSrc.SrID);
                    if (clsDes != null)
                    {
                        // The new layer type follows the class: an object layer for object
                        // classes, an annotation layer for annotation classes, otherwise a
                        // simple-feature layer.
                        MapLayer lyrNew = clsDes is ObjectCls ? (MapLayer)new ObjectLayer() : new VectorLayer(clsDes is AnnotationCls ? VectorLayerType.AnnLayer : VectorLayerType.SFclsLayer);
                        lyrNew.Name = clsSrc.ClsName;
                        lyrNew.URL = clsDes.URL;
                        lyrNew.AttachData(clsDes);
                        map.Append(lyrNew);
                    }
                }
                // Also reached when no target class could be opened or created, which counts as a
                // failed import.
                if (clsDes == null || !BaseClsOper.bridadorClsCopy(clsDes, clsSrc, null, false, true))
                {
                    strError += string.Format("导入{0}失败;", clsSrc.ClsName);
                }
                // The source class is closed whether or not the copy succeeded.
                clsSrc.Close();
            }
            Environment.SetEnvironmentVariable("ImportError", strError);
        }
    }
}
