/* 变更基础函数库 BaseAlterFun（native/BaseAlterFun/*.c 合成 libBaseAlterFun.so）：提交时的比较，由 Bridador.SurveyAlter.NativeFun.BaseAlterFun 的同名方法实现 */
#include "../bridge.h"

int GetAppendDelectID(void* pTmp2SFCls, void* pTmpSFCls, int64_t* appendIDS, int64_t* deleteIDs)
{
    void* args[] = { &pTmp2SFCls, &pTmpSFCls, &appendIDS, &deleteIDs };
    return bridge_bool(bridge_invoke("BaseAlterFun", "GetAppendDelectID", args, 4));
}
