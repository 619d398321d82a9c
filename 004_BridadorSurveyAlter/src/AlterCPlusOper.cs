/*
 * Declares P/Invoke entry points into the native libraries BaseSpaAnlyDll, BaseAlterFun and
 * BaseToolDll. Managed callers pass native feature-class handles as IntPtr, along with condition
 * and field strings, tolerances and caller-allocated Int64 arrays. Only one method contains
 * managed logic: the public BalanceEllipseArea overload takes a MapGIS SFeatureCls, resolves its
 * spatial reference, chooses an ellipse type from the geographic coordinate system name, and
 * forwards the handle to one of the private native balance routines. Nothing in this class
 * releases the handles, so each one must stay valid for the whole native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Bridador.SurveyAlter
{
   public partial class AlterCPlusOper
    { 
        //空间分析方法调用  BaseSpaAnlyDll
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorFilterAndCopy")]
        public extern static bool bridadorFilterAndCopy(IntPtr  FromCls, IntPtr  ToCls,IntPtr BaseCls, string strAttCond1, string strAttCond2, int iSpaCond, double dEsp, Int64[] copyList);
        /// <summary>
        /// 将FromCls图层中满足属性条件和空间条件的对象拷贝到BaseCls中 不考虑地类基数控制
        /// </summary>
        /// <param name="FromCls">要素类句柄</param>
        /// <param name="BaseCls">要素类句柄</param>
        /// <param name="strAttCond1">FromCls中所拷贝对象的属性条件</param>
        /// <param name="strAttCond2">BaseCls中所拷贝对象的属性条件</param>
        /// <param name="iSpaCond">空间条件</param>
        /// <param name="dEsp">立体质心的比较误差</param>
        /// <param name="copyList">是否进行了基数控制的列表</param>
        /// <returns>是否拷贝成功</returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorFilterCommFun")]
        public extern static bool bridadorFilterCommFun(IntPtr FromCls, IntPtr BaseCls, string strAttCond1, string strAttCond2, int iSpaCond, double dEsp, Int64[] copyList);
        //拷贝连接线、链接点属性时需要原OID，增加一个参数用于保存拷贝时的对应oid
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorAlterCopyObj")]
        public extern static bool bridadorAlterCopyObj(IntPtr FromCls, IntPtr BaseCls, IntPtr fromOids, IntPtr newOids, string strOldOID);
        /// <summary>
        /// Takes one point OID plus the handles of a point layer and a region layer, and returns
        /// the native 64-bit result unchanged. Nothing on the managed side checks or interprets the
        /// value.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "BaseSpaPntAskNearestReg")]
        public extern static Int64 BaseSpaPntAskNearestReg(IntPtr pSfclsPnt, IntPtr pSfclsReg, Int64 oidPnt);
        /// <summary>
        /// 将线状地物图斑线与线状地物属性线打断
        /// </summary>
        /// <param name="pSfclsDljx"></param>
        /// <param name="pSfclsXzdw">行政单位图层</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorCommLineBreakLine")]
        public extern static Int64 bridadorCommLineBreakLine(IntPtr pSfclsDljx, IntPtr pSfclsXzdw, double dEsp);
        /// <summary>
        /// 将线状地物图斑线与线状地物属性线打断
        /// </summary>
        /// <param name="pSfclsDljx"></param>
        /// <param name="pSfclsXzdw">行政单位图层</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorCommLinBreakLinTogether")]
        public extern static Int64 bridadorCommLinBreakLinTogether(IntPtr pSfclsDljx, IntPtr pSfclsXzdw, double dEsp);
        /// <summary>
        /// 对界线 地类图斑 地类界线 行政单位 的图层进行打断
        /// </summary>
        /// <param name="pSfclsJx">界线</param>
        /// <param name="pSfclsDltb">地类图斑</param>
        /// <param name="pSfclsDljx">地类界线</param>
        /// <param name="pSfclsXzdw">行政单位</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "AddXzdwGraphic")]
        public extern static Int64 AddXzdwGraphic(IntPtr pSfclsJx, IntPtr pSfclsDltb, IntPtr pSfclsDljx, IntPtr pSfclsXzdw, double dEsp = 0.0001);

        /// <summary>
        /// 从From图层中将不相似的线对象复制到To图层中 线类
        /// </summary>
        /// <param name="pSfclsLinFrom">from源图层</param>
        /// <param name="pSfclsLinTo">to目的图层</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "AddNotSimilarLin2Sfcls")]
        public extern static Int64 AddNotSimilarLin2Sfcls(IntPtr pSfclsLinFrom, IntPtr pSfclsLinTo, double dEsp);



        //平差分析调用
        [DllImport("BaseAlterFun", EntryPoint = "GetAppendDelectID")]
        public extern static bool GetAppendDelectID(IntPtr  pTmp2SFCls, IntPtr  pTmpSFCls, Int64[] appendIDS, Int64[] deleteIDs);
        /// <summary>
        /// Takes three raw layer handles. A caller holding an SFeatureCls passes its Handle
        /// property, as the BalanceEllipseArea wrapper below does.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "ReCalcLandArea")]
        public extern static Int64 ReCalcLandArea(IntPtr ipFCDltb, IntPtr ipFCXzdw, IntPtr ipFCLxdw);
        /// <summary>
        /// Single-handle counterpart of ReCalcLandArea, exported by the same library
        /// (BaseAlterFun). It returns the native Int64 result directly.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "ReCalcOnlyKcArea")]
        public extern static Int64 ReCalcOnlyKcArea(IntPtr ipFCDltb);
        
        /// <summary>
        /// 利用闭合区域打断简单线对象进行共线检查 线类
        /// </summary>
        /// <param name="pSfclsJx">简单线</param>
        /// <param name="pSfclsReg">闭合区域</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <param name="bdelReg">删除外部空面</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "SplitRegNoArc")]
        public extern static Int64 SplitRegNoArc(IntPtr pSfclsJx, IntPtr pSfclsReg, double dEsp = 0.0001, bool bdelReg = true);
        /// <summary>
        /// 将闭合多边形打断 结果存在 弧段数据 中
        /// </summary>
        /// <param name="pSfclsSplLine">打断线</param>
        /// <param name="pSfclsReg">闭合区域</param>
        /// <param name="pSfclsArc">弧段</param>
        /// <param name="pSfclsNod">点集</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <param name="bdelReg">删除外部空面</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "SplitRegAndArc")]
        public extern static Int64 SplitRegAndArc(IntPtr pSfclsSplLine, IntPtr pSfclsReg,
            IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp = 0.0001, bool bdelReg = true);
        /// <summary>
        /// 按一个要素类的属性合并一个要素类的闭合区域对象
        /// </summary>
        /// <param name="pSfclsReg">原闭合区域图层</param>
        /// <param name="InOid">原闭合区域Oid集合</param>
        /// <param name="pSfclsArc">弧段</param>
        /// <param name="pSfclsNod">节点集</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <param name="strFldList">分类字段</param>
        /// <param name="strAreaFldList">面积字段</param>
        /// <param name="OutOid">输出的闭合区域</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "UnionRegAndArcByAtt")]
        public extern static Int64 UnionRegAndArcByAtt(IntPtr pSfclsReg, Int64[] InOid, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp, string strFldList, string strAreaFldList, Int64[] OutOid);
        /// <summary>
        /// 保留属性
        /// </summary>
        /// <param name="pSfclsSplLine"></param>
        /// <param name="strFldList"></param>
        /// <param name="strPre"></param>
        /// <returns></returns>
        [DllImport("BaseAlterFun", EntryPoint = "BakFldInfo")]
        public extern static Int64 BakFldInfo(IntPtr pSfclsSplLine,string strFldList, string strPre);

        /// <summary>
        /// This private overload has the same name as the public wrapper below, and the compiler
        /// tells them apart by the first parameter (IntPtr here, SFeatureCls there). With default
        /// DllImport settings, the strings are marshaled as ANSI and bSel as a 4-byte BOOL. The
        /// default of false is compiled into each call site that omits bSel.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "BalanceEllipseArea")]
        private extern static Int64 BalanceEllipseArea(IntPtr ipFCDltb, string strFldName,string strGrpFldName, string strUnit, bool bSel = false);
        /// <summary>
        /// Private, so it can only be reached from inside this class. Its parameter list is
        /// identical to the XA80 routine, so the same argument order applies.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "Balance2000EllipseArea")]
        private extern static Int64 Balance2000EllipseArea(IntPtr ipFCDltb, string strFldName, string strGrpFldName, string strUnit, bool bSel = false);
        /// <summary>
        /// The wrapper calls this routine when the coordinate system name selects GD2000. It passes
        /// the handle, field name, group field name, unit string and bSel in the same order as the
        /// XA80 call.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "Balance2000EllipseAreaN")]
        private extern static Int64 Balance2000EllipseAreaN(IntPtr ipFCDltb, string strFldName, string strGrpFldName, string strUnit, bool bSel = false);
        /// <summary>
        /// ///////////////////将原图中的Reg属性图层中与新图层重合的部分的属性拷贝到新图层中Reg类 只针对于拷贝地类图斑图层
        /// </summary>
        /// <param name="pSfClsA"></param>
        /// <param name="InOid"></param>
        /// <param name="pSfClsB"></param>
        /// <param name="OutOid"></param>
        /// <param name="dTol"></param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "BaseSpaRegContainReg")]
        public extern static Int64 BaseSpaRegContainReg(IntPtr pSfClsA, Int64[] InOid, IntPtr pSfClsB, Int64[] OutOid, double dTol = 0.001);

        /// <summary>
        /// ///////////////////将图层A中的与B图层重合的部分的属性拷贝到新图层中Reg类 pSfClsA和pSfClsB必须是面图层
        /// </summary>
        /// <param name="pSfClsA"></param>
        /// <param name="InOid"></param>
        /// <param name="pSfClsB">目标图层将与pSfClsA重合的部分的属性拷贝到新图层中</param>
        /// <param name="OutOid"></param>
        /// <param name="dTol"></param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "BaseSpaRegLableInRange")]
        public extern static Int64 BaseSpaRegLableInRange(IntPtr pSfClsA, Int64[] InOid, IntPtr pSfClsB, Int64[] OutOid, double dTol = 0.001);
        
        //构造基岩裸露图斑 线类
        [DllImport("BaseSpaAnlyDll", EntryPoint = "AddRegWithTop")]
        public extern static Int64 AddRegWithTop(IntPtr pSfclsJx, IntPtr pSfclsReg, IntPtr pSfclsArc, IntPtr pSfclsNod,
            bool bIsUnionChildReg, double dEsp = 0.0001);
        /// <summary>
        /// pArcIDs and pNodIDs are blittable Int64 arrays, so the marshaler pins them and passes a
        /// pointer. Any values the native side writes appear directly in the caller's arrays. No
        /// length is passed, so the caller must allocate arrays large enough beforehand.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorGetArcNodIDs")]
        public extern static bool bridadorGetArcNodIDs(IntPtr pRegCls, IntPtr pArcCls, IntPtr pNodCls, Int64 plyID, Int64[] pArcIDs, Int64[] pNodIDs);
        /// <summary>
        /// lAndrRegID is passed by pinned pointer with no accompanying length, so the caller sizes
        /// it before the call. CleanRadiu is the tolerance passed through to the native routine.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "BridadorGetLinLRRegExport")]
        public extern static bool BridadorGetLinLRRegExport(IntPtr pRegCls, IntPtr pLinCls, Int64 linID, Int64[] lAndrRegID, double CleanRadiu);

        /// <summary>
        /// Takes the same three handles and X/Y coordinate pair as AddJzdPntOnLine but binds to a
        /// different export. The two entry points cannot be swapped, even though their signatures
        /// match.
        /// </summary>
        [DllImport("BaseToolDll", EntryPoint = "AddJzdPnt")]
        public extern static Int64 AddJzdPnt(IntPtr pQsCls, IntPtr pJzxCls, IntPtr pJzdCls, double X, double Y);

        //添加界址点 依界址线此时需选择的是界址线class 线类
        [DllImport("BaseToolDll", EntryPoint = "AddJzdPntOnLine")]
        public extern static Int64 AddJzdPntOnLine(IntPtr pQsCls, IntPtr pJzxCls, IntPtr pJzdCls, double X, double Y);

        /// <summary>
        /// Returns a 16-bit short rather than the Int64 most entry points here use. Callers must
        /// store the result as short, or the value will be misread.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "DelJzdGraphic")]
        public extern static short DelJzdGraphic(Int64 delID, IntPtr pSfclsJzx, IntPtr pSfclsJzd);
        /// <summary>
        /// /////////////////////////////比较两个图层中用地的几何关系
        /// </summary>
        /// <param name="pJsydgzq">国土图层</param>
        /// <param name="pJsydgzbj">规划图层</param>
        /// <param name="dEsp">捕捉误差</param>
        /// <returns></returns>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "HanldJsydgzBJ")]
        public extern static Int64 HanldJsydgzBJ(IntPtr pJsydgzq, IntPtr pJsydgzbj, double dEsp = 0.0001);
        //更新图形
        [DllImport("BaseAlterFun", EntryPoint = "DcGisIncreasementUpdate")]
        public extern static Int64 DcGisIncreasementUpdate(string strPath,string strLogPath, Int32 nType);

        /// <summary>
        /// 数据入库前检查重叠线
        /// </summary>
        /// <param name="pDataCls"></param>
        /// <param name="lObjNum"></param>
        /// <param name="CleanRadiu"></param>
        /// <returns></returns>
        [DllImport("BaseAlterFun", EntryPoint = "CheckLinOverlapEx")]
        public extern static Int16 CheckLinOverlapEx(IntPtr pDataCls, Int64 lObjNum, double CleanRadiu);
        /// <summary>
        /// shDelMoreArc is marshaled as a 16-bit integer, not a bool. Any nonzero value reaches the
        /// native side exactly as given.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "BaseSpaLinTopo2RegCls")]
        public static extern Int64 BaseSpaLinTopo2RegCls(IntPtr pSfclsLin, IntPtr pSfclsReg, Int16 shDelMoreArc);
        /// <summary>
        /// Both OID arrays are pinned and passed without lengths. shCloseLink defaults to 0, and
        /// that default is baked into callers at compile time rather than read at run time.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "bridadorLinBreakLinTogether")]
        public static extern bool bridadorLinBreakLinTogether(IntPtr pRegCls, Int64[] nRegOid, IntPtr pArcCls, Int64[] nArcOid, double dEsp, Int16 shCloseLink = 0);
        /// <summary>
        /// Exported from BaseAlterFun, not BaseSpaAnlyDll, and returns Int16. The 0.0001 default
        /// tolerance matches several of the other entry points here.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "bridadorLineBreakLineAddPnt")]
        public extern static Int16 bridadorLineBreakLineAddPnt(IntPtr pSfclsSplLine, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp = 0.0001);
        /// <summary>
        /// Takes a line layer handle and a point layer handle. The tolerance defaults to 0.0001
        /// when omitted.
        /// </summary>
        [DllImport("BaseSpaAnlyDll", EntryPoint = "AddNotExistNod2Sfcls")]
        public extern static Int64 AddNotExistNod2Sfcls(IntPtr pSfclsLinFrom, IntPtr pSfclsPntTo, double dEsp = 0.0001);
        //挂接  线类
        [DllImport("BaseToolDll", EntryPoint = "RurCadJzdBreakJzx")]
        public static extern long RurCadJzdBreakJzx(IntPtr pJzdCls, IntPtr pJzxCls, Int64[] pJzdIdsTemp, Int32 idsCount, double dEsp = 0.0001);
        /// <summary>
        /// Takes four handles in a fixed order and returns a 16-bit short. Swapping any two of the
        /// handle arguments still compiles, because all four are IntPtr.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "UpdateCurDataByGxData")]
        public static extern short UpdateCurDataByGxData(IntPtr pSfclsOld, IntPtr pSfclsNew, IntPtr pSfclsGx, IntPtr pSfclsGxgc);
        /// <summary>
        /// strFldName names the field to rewrite and is marshaled as an ANSI string under the
        /// default DllImport CharSet.
        /// </summary>
        [DllImport("BaseAlterFun", EntryPoint = "ReWriteFld")]
        public static extern Int64 ReWriteFld(IntPtr pSfclsFrom, IntPtr pSfclsTo, string strFldName);
        /// <summary>
        /// 这个函数需要添加BaseArcFileGDB项目
        /// </summary>
        /// <param name="szDbPath"></param>
        /// <param name="pSFCls"></param>
        /// <param name="dbVer"></param>
        /// <param name="szDestClsName"></param>
        /// <returns></returns>
        [DllImport("BaseAlterFun", EntryPoint = "AlterCvtMpSFClsToArcMDB")]
        public extern static Int64 AlterCvtMpSFClsToArcMDB(string szDbPath, IntPtr pSFCls, Int32 dbVer, string szDestClsName);

        //输入权属辅助点
        [DllImport("BaseToolDll", EntryPoint = "BridadorInputAccdPos")]
        public extern static Int16 BridadorInputAccdPos(IntPtr pEvaSFCls, Int16 FldNo1, string strCondition, IntPtr pSelectSFCls, string strConditon,
            Int16 lRule, string strRule, Int16 lMethod, double cleanRadiu = 0.0001);

        /// <summary>
        /// / 根据输入的SFCLS和面积字段 与单位平衡地块面积
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <param name="strFldName">字段名称</param>
        /// <param name="strGrpFldName">分类字段名称</param>
        /// <param name="strUnit">单位 KM 为千米  Mu为亩  HM为公顷   M平米   ZX正像 其他为正算面积</param>
        /// <param name="bSel">true选中的对象，false全部对象</param>
        public static Int64 BalanceEllipseArea(MapGIS.GeoDataBase.SFeatureCls sfclsDltb, string strFldName, string strGrpFldName, string strUnit, bool bSel = false)
        {
            // A null layer returns 0 without any native call. Every other early exit below does
            // the same, so a result of 0 cannot be told apart from a native routine that itself
            // returned 0.
            if (sfclsDltb == null)
                return 0;
            // The spatial reference manager is reached through the layer's owning database, so a
            // layer detached from a database ends here with 0.
            MapGIS.GeoDataBase.DataBase db = sfclsDltb.GDataBase;
            // Guards the SpatialRefMng access on the next step.
            if (db == null)
                return 0;
            // Looks up the spatial reference by the layer's SrID. A missing entry yields null and
            // is caught just below.
            MapGIS.GeoObjects.SpatialRef.SRefData pSrf = db.SpatialRefMng.Get(sfclsDltb.SrID);
            // No spatial reference means no coordinate system name to choose an ellipse from, so
            // the method returns 0.
            if (pSrf == null)
                return 0;

            // The geographic coordinate system name is the only input used to pick the native
            // routine.
            string strName = pSrf.GCSName;
            // SM95 is the fallback. It remains in place whenever the name matches neither of the
            // two literals below, and that path ends at the final return 0.
            Bridador.BaseOper.EllipseType elType = Bridador.BaseOper.EllipseType.SM95;
            // The comparison is exact and ordinal, so a name with different spacing or extra
            // characters does not match and keeps SM95.
            if (strName == "西安80坐标系")
            {
                // Selects the XA80 branch, which later calls the private BalanceEllipseArea
                // export.
                elType = Bridador.BaseOper.EllipseType.XA80;
            }
            else if (strName == "中国2000坐标系")
            {
                // Selects the GD2000 branch, which later calls Balance2000EllipseAreaN.
                elType = Bridador.BaseOper.EllipseType.GD2000;
            }

            // Branching on elType rather than repeating the string tests keeps the name-to-routine
            // mapping in one place above.
            if (elType == Bridador.BaseOper.EllipseType.XA80)
            {
                // Because sfclsDltb.Handle is an IntPtr, this call binds to the private extern
                // overload, not to this wrapper, so there is no recursion. For example, a layer
                // whose GCSName equals the XA80 literal sends its handle, field names, unit and
                // bSel here, and the native Int64 result is returned as is.
                return AlterCPlusOper.BalanceEllipseArea(sfclsDltb.Handle, strFldName, strGrpFldName, strUnit, bSel);
              
            }
            else if (elType == Bridador.BaseOper.EllipseType.GD2000)
            {
                // Uses the N variant of the 2000 routine with the same arguments as the XA80 call.
                // Its Int64 result is passed straight back to the caller.
                return AlterCPlusOper.Balance2000EllipseAreaN(sfclsDltb.Handle, strFldName, strGrpFldName, strUnit, bSel);
            }

            // Reached only when elType stayed SM95, so no native routine runs and the caller
            // receives 0.
            return 0;
        }
    }
}
