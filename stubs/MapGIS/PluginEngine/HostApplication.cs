// Stand-in for MapGIS: the host application; holds the map control, the document, the plug-in container and the product tree.
using System.IO;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.UI.Controls;

namespace MapGIS.PluginEngine
{
    /// <summary>宿主应用：主窗口的地图控件显示文档的第一张地图</summary>
    public class HostApplication : IApplication
    {
        public HostApplication(MapControl control)
        {
            ActiveMapControl = control ?? new MapControl();
            PluginContainer = new PluginContainer(this);
            CurrentProductTree = new ProductTree();
            Document = new Document();
            Map map = new Map { Name = "地图" };
            Document.GetMaps().Append(map);
            ActiveMapControl.ActiveMap = map;
        }

        public PluginContainer PluginContainer { get; private set; }
        public ProductTree CurrentProductTree { get; private set; }
        public MapControl ActiveMapControl { get; private set; }
        public Document Document { get; private set; }

        /// <summary>工作空间（地理数据库文件）</summary>
        public DataBase WorkSpace { get; private set; }

        /// <summary>打开地理数据库文件，其要素类、注记类和对象类作为图层加到当前地图；返回加入的图层数，文件不存在为-1</summary>
        public int OpenWorkSpace(string strGdbFile)
        {
            if (string.IsNullOrEmpty(strGdbFile) || !File.Exists(strGdbFile))
            {
                return -1;
            }
            DataBase db = new DataBase();
            if (!db.Open(strGdbFile))
            {
                return -1;
            }
            WorkSpace = db;
            Map map = ActiveMapControl.ActiveMap;
            int nCount = 0;
            foreach (XClsType type in new[] { XClsType.SFCls, XClsType.ACls, XClsType.OCls })
            {
                foreach (int iClsId in db.GetXclses(type))
                {
                    ClsStore cls = type == XClsType.SFCls ? new SFeatureCls(db) : type == XClsType.ACls ? (ClsStore)new AnnotationCls(db) : new ObjectCls(db);
                    if (!cls.Open(iClsId))
                    {
                        continue;
                    }
                    MapLayer layer = type == XClsType.OCls ? (MapLayer)new ObjectLayer() : new VectorLayer(type == XClsType.SFCls ? VectorLayerType.SFclsLayer : VectorLayerType.AnnLayer);
                    layer.AttachData((IBasCls)cls);
                    layer.URL = GDBURLHelp.GetURL(GDBOpenFileDialog.LocalServer, db.Name, type, cls.Name);
                    map.Append(layer);
                    nCount++;
                }
            }
            ActiveMapControl.Restore();
            return nCount;
        }
    }
}
