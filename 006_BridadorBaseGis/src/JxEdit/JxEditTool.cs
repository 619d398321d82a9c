/*
 * Keeps one lazily created temporary feature class per geometry kind (point, line, region) in a
 * temporary database, plus a single shared edit window. Show either loads the chosen class into
 * the window directly or first copies given features from a source class into it. ClearAll and
 * ClearCur empty classes and then reload the window so its table matches them. The window's Apply
 * button writes the table back and then calls Apply, which forwards to the ApplyFunction set by
 * the caller. All state is static, so every caller shares the same classes, window and current
 * mode.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.JxEdit
{
    /// <summary>
    /// 解析编辑的对象类型
    /// </summary>
    public enum JxEditMode
    {
        Pnt = 0,
        Lin,
        Reg
    }

    /// <summary>
    /// 组合模式：NULL为单一模式，LinReg为线和区一起编辑
    /// </summary>
    public enum JxMode_ComBin
    {
        NULL = 0,
        LinReg
    }

    /// <summary>
    /// 坐标导入文件类型
    /// </summary>
    public enum JxImpFileType
    {
        YTP = 0
    }

    /// <summary>
    /// 解析编辑(按坐标编辑)：点、线、区各有一个临时要素类，窗口中逐点编辑坐标，应用时回调ApplyFunction
    /// </summary>
    public static class JxEditTool
    {
        public delegate void CallBackApplyFunction();

        /// <summary>
        /// Opened once, on the first request for any class, and shared by all three classes.
        /// </summary>
        private static DataBase s_db;
        private static SFeatureCls s_sfclsPnt;
        private static SFeatureCls s_sfclsLin;
        private static SFeatureCls s_sfclsReg;
        /// <summary>
        /// The user can close this window, which disposes it, so every use checks IsDisposed and a
        /// new window is created when needed.
        /// </summary>
        private static FormJxEdit s_form;

        /// <summary>应用编辑结果时调用</summary>
        public static CallBackApplyFunction ApplyFunction { get; set; }

        /// <summary>坐标导入文件类型</summary>
        public static JxImpFileType jxFileType { get; set; }

        /// <summary>当前编辑模式</summary>
        public static JxEditMode CurMode { get; private set; } = JxEditMode.Lin;

        /// <summary>
        /// Each access builds a new Field object, so no two field lists share one instance.
        /// </summary>
        public static Field DefaultFieldArea
        {
            get { return NewDoubleField("mpArea"); }
        }

        public static Field DefaultFieldPerimeter
        {
            get { return NewDoubleField("mpPerimeter"); }
        }

        public static Field DefaultFieldLength
        {
            get { return NewDoubleField("mpLength"); }
        }

        public static SFeatureCls PntSFCls
        {
            get { return GetCls(ref s_sfclsPnt, "JXPNT", GeomType.Pnt); }
        }

        public static SFeatureCls LinSFCls
        {
            get { return GetCls(ref s_sfclsLin, "JXLIN", GeomType.Lin); }
        }

        public static SFeatureCls RegSFCls
        {
            get { return GetCls(ref s_sfclsReg, "JXREG", GeomType.Reg); }
        }

        /// <summary>
        /// 某模式的临时要素类
        /// </summary>
        public static SFeatureCls GetSFCls(JxEditMode mode)
        {
            // Any mode other than Pnt or Reg maps to the line class.
            return mode == JxEditMode.Pnt ? PntSFCls : (mode == JxEditMode.Reg ? RegSFCls : LinSFCls);
        }

        /// <summary>
        /// 显示(bShow)或隐藏编辑窗口，编辑mode的要素类
        /// </summary>
        public static void Show(bool bShow, JxEditMode mode, bool bTopMost)
        {
            // The mode is recorded even when hiding, so a later ClearCur or ClearAll acts on this
            // mode's class.
            CurMode = mode;
            if (!bShow)
            {
                if (s_form != null && !s_form.IsDisposed)
                {
                    s_form.Hide();
                }
                return;
            }
            if (s_form == null || s_form.IsDisposed)
            {
                s_form = new FormJxEdit();
            }
            s_form.TopMost = bTopMost;
            s_form.LoadCls(GetSFCls(mode));
            s_form.Show();
        }

        /// <summary>
        /// 把sfcls中lstOid的图元复制到同类型的临时要素类后显示编辑窗口
        /// </summary>
        public static void Show(bool bShow, SFeatureCls sfcls, List<long> lstOid, bool bTopMost)
        {
            // Uses the same type-to-mode mapping as GetSFCls. The temporary class is cleared
            // first, so afterwards it holds only the listed objects. IDs that have no geometry are
            // skipped.
            JxEditMode mode = sfcls.GeomType == GeomType.Pnt ? JxEditMode.Pnt : (sfcls.GeomType == GeomType.Reg ? JxEditMode.Reg : JxEditMode.Lin);
            SFeatureCls sfclsJx = GetSFCls(mode);
            sfclsJx.Clear();
            foreach (long lOid in lstOid)
            {
                IGeometry geom = sfcls.GetGeometry(lOid);
                if (geom != null)
                {
                    sfclsJx.Append(geom, null, null);
                }
            }
            Show(bShow, mode, bTopMost);
        }

        /// <summary>
        /// 清空点、线、区临时要素类；bClose时关闭窗口
        /// </summary>
        public static void ClearAll(bool bClose)
        {
            // Classes that were never requested are still null. They are skipped here rather than
            // created.
            foreach (SFeatureCls sfcls in new[] { s_sfclsPnt, s_sfclsLin, s_sfclsReg })
            {
                if (sfcls != null)
                {
                    sfcls.Clear();
                }
            }
            if (bClose && s_form != null && !s_form.IsDisposed)
            {
                s_form.Close();
                // Setting the field to null makes the next Show create a new window.
                s_form = null;
            }
            else if (s_form != null && !s_form.IsDisposed)
            {
                s_form.LoadCls(GetSFCls(CurMode));
            }
        }

        /// <summary>
        /// 清空当前模式的临时要素类
        /// </summary>
        public static void ClearCur()
        {
            GetSFCls(CurMode).Clear();
            if (s_form != null && !s_form.IsDisposed)
            {
                s_form.LoadCls(GetSFCls(CurMode));
            }
        }

        internal static void Apply()
        {
            if (ApplyFunction != null)
            {
                ApplyFunction();
            }
        }

        /// <summary>
        /// The ref parameter writes into the static field, so every later call returns the cached
        /// class without creating it again.
        /// </summary>
        private static SFeatureCls GetCls(ref SFeatureCls sfcls, string strName, GeomType type)
        {
            if (sfcls != null)
            {
                return sfcls;
            }
            if (s_db == null)
            {
                s_db = DataBase.OpenTempDB();
            }
            sfcls = new SFeatureCls(s_db);
            Fields flds = new Fields();
            if (type == GeomType.Reg)
            {
                flds.AppendField(DefaultFieldArea);
                flds.AppendField(DefaultFieldPerimeter);
            }
            else if (type == GeomType.Lin)
            {
                flds.AppendField(DefaultFieldLength);
            }
            // 坐标按当前地图（第一个矢量图层）的参照系输入：临时库中记下该参照系，应用时按它转换到图层的参照系
            MapGIS.GeoMap.Map map = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            MapGIS.GeoMap.MapLayer lyrFirst = map == null ? null : Bridador.BaseGisOper.BaseMapOper.bridadorMapGetFirstLayer(map, true);
            MapGIS.GeoObjects.SpatialRef.SRefData sref = lyrFirst == null ? null : lyrFirst.GetSrefInfo();
            // The spatial reference of the first vector layer in the current map is registered in
            // the temporary database. The ID is 0 when there is no map, layer or reference.
            int iSrId = sref == null ? 0 : s_db.SpatialRefMng.Append(sref);
            // When Create does not return a positive value, an existing class with that name is
            // opened instead.
            if (sfcls.Create(strName, type, 0, iSrId, flds) <= 0)
            {
                sfcls.Open(strName);
            }
            return sfcls;
        }

        private static Field NewDoubleField(string strName)
        {
            // Double field 15 wide with 6 decimal places.
            return new Field { FieldName = strName, FieldType = FieldType.Double, FieldLength = 15, MskLength = 15, PointLength = 6 };
        }
    }
}
