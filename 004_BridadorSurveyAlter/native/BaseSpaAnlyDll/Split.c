/* 空间分析库 BaseSpaAnlyDll：区的包含、切分、由线构区与线的左右区，由 Bridador.SurveyAlter.NativeFun.BaseSpaAnlyDll 的同名方法实现 */
#include "../bridge.h"

int64_t BaseSpaRegContainReg(void* pSfClsA, int64_t* InOid, void* pSfClsB, int64_t* OutOid, double dTol)
{
    void* args[] = { &pSfClsA, &InOid, &pSfClsB, &OutOid, &dTol };
    return bridge_int64(bridge_invoke("BaseSpaAnlyDll", "BaseSpaRegContainReg", args, 5));
}

int64_t SplitRegNoArc(void* pSfclsJx, void* pSfclsReg, double dEsp, int bdelReg)
{
    uint8_t b = bdelReg != 0;
    void* args[] = { &pSfclsJx, &pSfclsReg, &dEsp, &b };
    return bridge_int64(bridge_invoke("BaseSpaAnlyDll", "SplitRegNoArc", args, 4));
}

int64_t SplitRegAndArc(void* pSfclsSplLine, void* pSfclsReg, void* pSfclsArc, void* pSfclsNod, double dEsp, int bdelReg)
{
    uint8_t b = bdelReg != 0;
    void* args[] = { &pSfclsSplLine, &pSfclsReg, &pSfclsArc, &pSfclsNod, &dEsp, &b };
    return bridge_int64(bridge_invoke("BaseSpaAnlyDll", "SplitRegAndArc", args, 6));
}

int64_t BaseSpaLinTopo2RegCls(void* pSfclsLin, void* pSfclsReg, int16_t shDelMoreArc)
{
    void* args[] = { &pSfclsLin, &pSfclsReg, &shDelMoreArc };
    return bridge_int64(bridge_invoke("BaseSpaAnlyDll", "BaseSpaLinTopo2RegCls", args, 3));
}

int BridadorGetLinLRRegExport(void* pRegCls, void* pLinCls, int64_t linID, int64_t* lAndrRegID, double CleanRadiu)
{
    void* args[] = { &pRegCls, &pLinCls, &linID, &lAndrRegID, &CleanRadiu };
    return bridge_bool(bridge_invoke("BaseSpaAnlyDll", "BridadorGetLinLRRegExport", args, 5));
}
