/* 变更基础函数库 BaseAlterFun：按椭球面积调平面积字段，由 Bridador.SurveyAlter.NativeFun.BaseAlterFun 的同名方法实现 */
#include "../bridge.h"

/* 西安80椭球 */
int64_t BalanceEllipseArea(void* ipFCDltb, const char* strFldName, const char* strGrpFldName, const char* strUnit, int bSel)
{
    uint8_t b = bSel != 0;
    void* args[] = { &ipFCDltb, bridge_str(strFldName), bridge_str(strGrpFldName), bridge_str(strUnit), &b };
    return bridge_int64(bridge_invoke("BaseAlterFun", "BalanceEllipseArea", args, 5));
}

/* 2000国家大地坐标系椭球 */
int64_t Balance2000EllipseAreaN(void* ipFCDltb, const char* strFldName, const char* strGrpFldName, const char* strUnit, int bSel)
{
    uint8_t b = bSel != 0;
    void* args[] = { &ipFCDltb, bridge_str(strFldName), bridge_str(strGrpFldName), bridge_str(strUnit), &b };
    return bridge_int64(bridge_invoke("BaseAlterFun", "Balance2000EllipseAreaN", args, 5));
}
