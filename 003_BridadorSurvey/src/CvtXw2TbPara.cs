using System;
using Bridador.GisScene3d;

namespace Bridador.Survey
{
    /// <summary>
    /// 转换线文件成面参数列表
    /// </summary>
    public partial class CvtXw2TbPara
    {
        /// <summary>
        /// 最小宽度     默认为0
        /// </summary>
        public double dMinWidth = 0;

        /// <summary>
        /// 最小面积     默认为0
        /// </summary>
        public double dMinArea = 0;

        /// <summary>
        /// 过滤  要素集中满足该过滤的要素进行处理(SQL语言)
        /// </summary>
        public string strFilter = null;

        /// <summary>
        /// 是否拓扑重建
        /// </summary>
        public bool bIsTopoRebuild = true;

        /// <summary>
        /// 吸附节点角度
        /// </summary>
        public double dSorbEndAngle = 30;
        /// <summary>
        /// 线的吸附端点
        /// </summary>
        public bool bSorbEnd = true;
        /// <summary>
        /// 自动合并重复辨别的闭合区
        /// </summary>
        public bool bUnionReg = true;

        /// <summary>
        /// 转换时的重叠属性取舍策略
        /// </summary>
        public OverlapAttType overlapAttType = OverlapAttType.DLBM_FIRST;

        /// <summary>
        /// 添加到图形
        /// </summary>
        public bool bAddToMap = true;

        /// <summary>
        /// 删除短线
        /// </summary>
        public bool bDelShortLine = true;
        /// <summary>
        /// 删除短线限差
        /// </summary>
        public double dDelShortLineTole = 0.5;
        /// <summary>
        /// 在相邻行政单位间吸附断开
        /// </summary>
        public bool bSorbBetweenXZDW = true;

        /// <summary>
        /// 是否根据图框边界裁切行政区范围
        /// </summary>
        public bool bClipByXZQ = true;

        /// <summary>
        /// 是否将两侧的界线全部转换
        /// </summary>
        public bool bTwoSideBufAll = false;

        /// <summary>
        /// 是否将小图斑自动合并
        /// </summary>
        public Boolean bUnionSmallReg = true;

        /// <summary>
        /// 小图斑面积
        /// </summary>
        public double dSmallRegArea = 30;

        /// <summary>
        /// 输出日志
        /// </summary>
        public Boolean bWriteLog = false;

        /// <summary>
        /// 分类修改信息表
        /// </summary>
        public Boolean bClsInfoModify = false;

        /// <summary>
        /// 是否使用空间更新区界核心算法
        /// </summary>
        public bool bUseNewVersionUnion = false;

        /// <summary>
        /// 是否转SHP
        /// </summary>
        public bool bSaveAsSFCls = false;
        /// <summary>
        /// 是否输出转换过程中的文件，
        /// 用于详细问题分析
        /// </summary>
        public bool bDetailDebug = false;
        /// <summary>
        /// 是否叠加行政区
        /// </summary>
        public bool bOverLayXZQ = false;

        /// <summary>
        /// 叠加行政区的区域面积限差
        /// 为了控制叠加的最后的图斑面积，减少遗失图斑
        /// </summary>
        public double dOverLayXZQAreaTolo = 30;
        /// <summary>
        /// 输出重叠面
        /// </summary>
        public Boolean bOutputOverlapReg = false;

        /// <summary>
        /// 重叠面面积限差
        /// </summary>
        public double dOverlapRegArea = 0;

        /// <summary>
        /// 进入调试状态
        /// </summary>
        public bool bTestVersion = false;

        /// <summary>
        /// 权属调查坤图阿尕转换
        /// </summary>
        public bool bEvaXXTBKD = false;

    }
}
