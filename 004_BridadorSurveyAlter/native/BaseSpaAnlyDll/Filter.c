/* 空间分析库 BaseSpaAnlyDll：按属性与空间条件筛选、拷贝图元，由 Bridador.SurveyAlter.NativeFun.BaseSpaAnlyDll 的同名方法实现 */
#include "../bridge.h"

int bridadorFilterCommFun(void* FromCls, void* BaseCls, const char* strAttCond1, const char* strAttCond2, int iSpaCond, double dEsp, int64_t* copyList)
{
    void* args[] = { &FromCls, &BaseCls, bridge_str(strAttCond1), bridge_str(strAttCond2), &iSpaCond, &dEsp, &copyList };
    return bridge_bool(bridge_invoke("BaseSpaAnlyDll", "bridadorFilterCommFun", args, 7));
}

int bridadorFilterAndCopy(void* FromCls, void* ToCls, void* BaseCls, const char* strAttCond1, const char* strAttCond2, int iSpaCond, double dEsp, int64_t* copyList)
{
    void* args[] = { &FromCls, &ToCls, &BaseCls, bridge_str(strAttCond1), bridge_str(strAttCond2), &iSpaCond, &dEsp, &copyList };
    return bridge_bool(bridge_invoke("BaseSpaAnlyDll", "bridadorFilterAndCopy", args, 8));
}

int bridadorAlterCopyObj(void* FromCls, void* BaseCls, void* fromOids, void* newOids, const char* strOldOID)
{
    void* args[] = { &FromCls, &BaseCls, &fromOids, &newOids, bridge_str(strOldOID) };
    return bridge_bool(bridge_invoke("BaseSpaAnlyDll", "bridadorAlterCopyObj", args, 5));
}
