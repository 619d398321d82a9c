using System;
using System.Runtime.InteropServices;
using MapGIS;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter.NativeFun
{
    /// <summary>
    /// 变更基础函数库 BaseAlterFun 的实现：库的导出函数（native/BaseAlterFun.c）转到这里的同名方法。
    /// 类以句柄传入；结果数组以指向首元素的指针传入，[0]为个数，其后为ID，调用方按两类中较大的图元数加余量分配
    /// </summary>
    public static partial class BaseAlterFun
    {
        /// <summary>
        /// 比较变更前（pTmp2SFCls）与变更后（pTmpSFCls）的类，得出要新增与要删除的图元
        /// </summary>
        public static bool GetAppendDelectID(IntPtr pTmp2SFCls, IntPtr pTmpSFCls, IntPtr appendIDS, IntPtr deleteIDs)
        {
            SFeatureCls sfclsOld = HandleTable.Get(pTmp2SFCls) as SFeatureCls;
            SFeatureCls sfclsNew = HandleTable.Get(pTmpSFCls) as SFeatureCls;
            int nLen = (int)Math.Max(sfclsOld == null ? 0 : sfclsOld.Count, sfclsNew == null ? 0 : sfclsNew.Count) + 10;
            long[] arrAppend = new long[nLen];
            long[] arrDelete = new long[nLen];
            bool bRet = AlterCommitCls.GetAppendDelectID(sfclsOld, sfclsNew, ref arrAppend, ref arrDelete);
            Marshal.Copy(arrAppend, 0, appendIDS, (int)arrAppend[0] + 1);
            Marshal.Copy(arrDelete, 0, deleteIDs, (int)arrDelete[0] + 1);
            return bRet;
        }
    }
}
