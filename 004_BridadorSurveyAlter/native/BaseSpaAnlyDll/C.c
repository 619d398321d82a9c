/* 空间分析库 BaseSpaAnlyDll（native/BaseSpaAnlyDll/*.c 合成 libBaseSpaAnlyDll.so）：区的合并，由 Bridador.SurveyAlter.NativeFun.BaseSpaAnlyDll 的同名方法实现 */
#include "../bridge.h"

int64_t UnionRegAndArcByAtt(void* pSfclsReg, int64_t* InOid, void* pSfclsArc, void* pSfclsNod, double dEsp, const char* strFldList, const char* strAreaFldList, int64_t* OutOid)
{
    void* args[] = { &pSfclsReg, &InOid, &pSfclsArc, &pSfclsNod, &dEsp, bridge_str(strFldList), bridge_str(strAreaFldList), &OutOid };
    return bridge_int64(bridge_invoke("BaseSpaAnlyDll", "UnionRegAndArcByAtt", args, 8));
}
