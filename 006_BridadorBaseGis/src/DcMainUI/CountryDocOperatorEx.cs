/*
 * Creates a new county project document from settings gathered by an overridable dialog, and saves
 * the host's current document. NewPrj asks ShowNewPrjSetDlg for the project file, layer names with
 * addresses, a time-code table and a spatial reference. It then builds one map holding a layer per
 * address, saves and closes the document, and writes the time-code table beside it. Subclasses
 * override the dialog to supply more than the file path.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.PluginEngine;
using Bridador.BaseDC;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 县级工程文档：新建(按成果图层建地图文档)与保存
    /// </summary>
    public class CountryDocOperatorEx
    {
        protected IApplication m_hook;

        public CountryDocOperatorEx(IApplication hook)
        {
            m_hook = hook;
        }

        /// <summary>
        /// 新建工程：取设置后建文档，一个地图含各成果图层(名称→地址)，时间编码表存于工程旁的 时间编码.xml
        /// </summary>
        public virtual void NewPrj()
        {
            string strPrjPath = "";
            Dictionary<string, string> dicNameAndURL = null;
            DataTable dtCode = null;
            SRefData sref = null;
            // A cancelled dialog or an empty path creates nothing.
            if (!ShowNewPrjSetDlg(ref strPrjPath, ref dicNameAndURL, ref dtCode, ref sref) || string.IsNullOrEmpty(strPrjPath))
            {
                return;
            }
            Document doc = new Document();
            doc.New();
            Map map = new Map();
            // The single map is named after the project file, so a file named 县A.mapx gives a map
            // named 县A.
            map.Name = Path.GetFileNameWithoutExtension(strPrjPath);
            if (sref != null)
            {
                map.SRSInfo = sref;
            }
            // A null layer map adds no layers; an address that yields no layer is skipped
            // silently, and the map is saved without it.
            foreach (KeyValuePair<string, string> kv in dicNameAndURL ?? new Dictionary<string, string>())
            {
                XClsType clsType = XClsType.Unknown;
                int nData = 0, nGeo = 0, nDirect = 0;
                MapLayer layer = BridadorDocOperator.CreatMapLayerByURL(kv.Value, ref clsType, ref nData, ref nGeo, ref nDirect);
                if (layer != null)
                {
                    // The dictionary key, not the class name, becomes the layer name shown in the
                    // map.
                    layer.Name = kv.Key;
                    map.Append(layer);
                }
            }
            doc.GetMaps().Append(map);
            doc.SaveAs(strPrjPath);
            // Closes without a second save, as SaveAs has already written the file.
            doc.Close(false);
            if (dtCode != null)
            {
                // DataTable.WriteXml requires a table name, so an unnamed table is given one
                // before writing.
                if (string.IsNullOrEmpty(dtCode.TableName))
                {
                    dtCode.TableName = "时间编码";
                }
                // GetFullPath makes a relative project path resolve to a real folder. The schema
                // is written with the rows so the table can be read back with its columns.
                dtCode.WriteXml(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(strPrjPath)), "时间编码.xml"), XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>
        /// 保存当前文档
        /// </summary>
        public virtual void SavePrj()
        {
            // Does nothing when there is no host or no open document.
            if (m_hook != null && m_hook.Document != null)
            {
                m_hook.Document.Save();
            }
        }

        /// <summary>
        /// 新建工程的设置；基类只问工程文件
        /// </summary>
        protected virtual bool ShowNewPrjSetDlg(ref string strPrjPath, ref Dictionary<string, string> dicNameAndURL, ref DataTable dtCode, ref SRefData srefData)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = "新建工程";
                dlg.Filter = "地图文档(*.mapx)|*.mapx";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                strPrjPath = dlg.FileName;
            }
            // The base dialog supplies no layers, time codes or spatial reference, so the new map
            // is empty and no time-code file is written.
            dicNameAndURL = new Dictionary<string, string>();
            return true;
        }
    }
}
