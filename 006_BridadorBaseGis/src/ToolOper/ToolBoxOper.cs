/*
 * Geometry maintenance for feature classes, plus a picker for a folder or a geodatabase.
 * DelOverlapCoordinate walks every object ID of a class and writes back only those polygons whose
 * rings lost consecutive duplicate points. CombineFeature takes the attribute groups from
 * PolyState and unions each group's geometries through NetTopologySuite into the lowest object ID,
 * deleting the rest. GDBSelectFolderDialog shows either the standard folder browser or a small
 * list of local geodatabases as GDBP URLs. It changes SelectedPath only when the user confirms a
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using Bridador.MGBaseSurvey;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 工具箱的几何处理
    /// </summary>
    public class ToolBoxBaseOper
    {
        /// <summary>
        /// 删去区中相邻重复的坐标点；返回改动的对象数
        /// </summary>
        public static int DelOverlapCoordinate(SFeatureCls sfcls)
        {
            if (sfcls == null)
            {
                // -1 marks a missing class, which callers can tell apart from 0, meaning no
                // polygon needed changing.
                return -1;
            }
            List<long> lstOid = SurveyAttOper.ForEachOid(sfcls);
            int nCount = 0;
            foreach (long lOid in lstOid)
            {
                GeoPolygon poly = sfcls.GetGeometry(lOid) as GeoPolygon;
                if (poly == null)
                {
                    continue;
                }
                // The ring array is edited in place and assigned back to the polygon only if
                // something was removed.
                Dots3D[] arr = poly.Dots;
                bool bChanged = false;
                for (int r = 0; r < arr.Length; r++)
                {
                    Dots3D dots = new Dots3D();
                    foreach (Dot3D d in arr[r])
                    {
                        // Only X and Y are compared, so a point equal in plan to the one kept
                        // before it is dropped even if its Z differs. Ring
                        // (0,0),(0,0),(1,0),(1,0),(0,0) becomes (0,0),(1,0),(0,0); the closing
                        // point stays because it follows a different point.
                        if (dots.Count > 0 && dots[dots.Count - 1].X == d.X && dots[dots.Count - 1].Y == d.Y)
                        {
                            bChanged = true;
                            continue;
                        }
                        dots.Append(d);
                    }
                    arr[r] = dots;
                }
                if (bChanged)
                {
                    poly.Dots = arr;
                    // Only successful updates are counted, so the result can be lower than the
                    // number of polygons that had duplicates.
                    if (sfcls.Update(lOid, poly, null, null))
                    {
                        nCount++;
                    }
                }
            }
            return nCount;
        }
    }

    /// <summary>
    /// 按条件组合要素
    /// </summary>
    public class CombineFeatureByConditonOper
    {
        /// <summary>
        /// 满足条件且各字段值相同的对象合为一个(几何求并，留对象号最小者)
        /// </summary>
        public static bool CombineFeature(SFeatureCls sfcls, List<string> lstFld, string strWhere)
        {
            // Without a class or at least one grouping field there is nothing to group, and the
            // call reports false.
            if (sfcls == null || lstFld == null || lstFld.Count == 0)
            {
                return false;
            }
            Dictionary<string, List<long>> dicGrp = PolyState.StateSameAttOids(sfcls, lstFld.ToArray(), strWhere);
            // Groups with a single object have nothing to merge and are skipped.
            foreach (List<long> lst in dicGrp.Values.Where(l => l.Count > 1))
            {
                // Sorting puts the smallest object ID first. That object receives the union; the
                // others are deleted afterwards.
                lst.Sort();
                NetTopologySuite.Geometries.Geometry g = null;
                foreach (long lOid in lst)
                {
                    NetTopologySuite.Geometries.Geometry gOne = GeomUtil.ToNts(sfcls.GetGeometry(lOid));
                    // The running union starts at the first geometry that converts. Objects whose
                    // geometry converts to null are passed over, so a group with no usable
                    // geometry leaves g null.
                    g = g == null ? gOne : gOne == null ? g : g.Union(gOne);
                }
                // A failed group ends the whole call with false. Groups merged earlier stay
                // merged, and this group keeps all its objects, because deletion only follows a
                // successful update.
                if (g == null || !sfcls.Update(lst[0], GeomUtil.FromNts(g), null, null))
                {
                    return false;
                }
                foreach (long lOid in lst.Skip(1))
                {
                    sfcls.Delete(lOid);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 选库文件夹的类型
    /// </summary>
    public enum FolderType
    {
        /// <summary>
        /// 地理数据库（所选为其URL）
        /// </summary>
        FullGDBType = 0,
        Normal,
    }

    /// <summary>
    /// 选数据库文件夹
    /// </summary>
    public class GDBSelectFolderDialog
    {
        public FolderType FolderType { get; set; }
        public string SelectedPath { get; set; }

        public DialogResult ShowDialog()
        {
            // FullGDBType shows the geodatabase list instead of the folder browser, and
            // SelectedPath then holds a URL rather than a directory.
            if (FolderType == FolderType.FullGDBType)
            {
                return ShowGdbDialog();
            }
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = "选择文件夹";
                // A null SelectedPath is passed as empty, so the browser opens without a
                // preselected folder.
                dlg.SelectedPath = SelectedPath ?? "";
                DialogResult res = dlg.ShowDialog();
                if (res == DialogResult.OK)
                {
                    // SelectedPath changes only on OK; cancelling keeps the previous value.
                    SelectedPath = dlg.SelectedPath;
                }
                return res;
            }
        }

        /// <summary>
        /// 在本机的地理数据库中选一个，SelectedPath为其URL（调用方按URL打开库）
        /// </summary>
        private DialogResult ShowGdbDialog()
        {
            using (Form form = new Form { Text = "选择地理数据库", StartPosition = FormStartPosition.CenterParent })
            {
                ListBox list = new ListBox { Dock = DockStyle.Fill };
                foreach (string strFile in System.IO.Directory.GetFiles(Server.GdbDir, "*" + Server.GdbExt))
                {
                    list.Items.Add("GDBP://MapGISLocal/" + System.IO.Path.GetFileNameWithoutExtension(strFile));
                }
                // The button's DialogResult closes the form with OK when clicked, and AcceptButton
                // makes Enter do the same.
                Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(list);
                form.Controls.Add(btnOK);
                form.AcceptButton = btnOK;
                DialogResult res = form.ShowDialog();
                if (res == DialogResult.OK && list.SelectedItem != null)
                {
                    SelectedPath = (string)list.SelectedItem;
                }
                // Without a selection the result is Cancel even after OK, so a caller that sees OK
                // always has a newly set SelectedPath.
                return list.SelectedItem != null ? res : DialogResult.Cancel;
            }
        }
    }
}
