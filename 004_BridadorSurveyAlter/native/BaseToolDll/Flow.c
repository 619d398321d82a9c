/* 工具库 BaseToolDll（native/BaseToolDll/*.c 合成 libBaseToolDll.so）：年度变更的流量分析，由 Bridador.SurveyAlter.NativeFun.BaseToolDll 的同名方法实现 */
#include "../bridge.h"

int64_t BridadorAnalysisFlowChange(void* pSfcls_DLTB_SecondSurvey, void* pSfcls_DLTB_ThirdSurvey, void* pSfcls_Des, int AnalysisMode, const char* strRelationPath)
{
    void* args[] = { &pSfcls_DLTB_SecondSurvey, &pSfcls_DLTB_ThirdSurvey, &pSfcls_Des, &AnalysisMode, bridge_str(strRelationPath) };
    return bridge_int64(bridge_invoke("BaseToolDll", "BridadorAnalysisFlowChange", args, 5));
}

int16_t BaseOperAskXzdwAndLxdwByTbAttEx(void* pHisSfclsDltb, void* pSfclsXzdw, void* pSfclsLxdw, void* pSfclsXzdwHis, void* pSfclsLxdwHis)
{
    void* args[] = { &pHisSfclsDltb, &pSfclsXzdw, &pSfclsLxdw, &pSfclsXzdwHis, &pSfclsLxdwHis };
    return bridge_int16(bridge_invoke("BaseToolDll", "BaseOperAskXzdwAndLxdwByTbAttEx", args, 5));
}

int64_t BridadorBalanceDltb(void* pSfclsDltbHis, void* pSfclsDltbGxgc, void* pSfclsDltbGx)
{
    void* args[] = { &pSfclsDltbHis, &pSfclsDltbGxgc, &pSfclsDltbGx };
    return bridge_int64(bridge_invoke("BaseToolDll", "BridadorBalanceDltb", args, 3));
}
