/*
 * Turns each linear feature into one or two polygon strips laid along it and stores them in a
 * buffer feature class, so that the strips can later be deducted from the parcels they cross. For
 * every line it finds the parcels on its left and right through a region index. It then chooses
 * how the line's width is split between the sides from the deduction share and the deduct codes,
 * fills the strip attributes from those parcels and the line's own fields, and optionally repairs
 * short segments and snaps strip ends to parcels. All strips are appended in one batch while a
 * strip-id-to-line-id map is built in memory. A second batch then reads the buffer class back and
 * writes each line id into its strips. The settings in m_para and the log path in m_logPath decide
 * how much timing and tracing is written along the way.
 */
#region 命名空间引用

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using Bridador.BaseDC;
using Bridador.BaseDC.XzDw;
using Bridador.BaseDC.DC;
using Bridador.BaseDC.FileNames;
using Bridador.BaseDC.MetaData;
using Bridador.BaseDC.GeoAtt;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using Bridador.StatEngine;

using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;


using MapGIS.GeoObjects;

using MapGIS.GISControl;



using MapGIS.RasAnalysis;
using Bridador.JxEdit;

using Bridador.MGBaseSurvey;
using Bridador.BaseSurvey;

using Bridador.BaseRightManage;

#endregion
namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {


        #region BuffXZDW2

        /// <summary>
        /// 图形线状地物缓冲，生成缓冲区要素类，线状地物扣除比例、宽度、扣除座落单位代码1 扣除座落单位代码2 要素类中必须有，如无请调用CreateBuffXZDWCls
        /// 实验
        /// </summary>
        /// <param name="sfclsDLTB">地类图斑要素类</param>
        /// <param name="sfclsXZDW">线状地物要素类</param>
        /// <param name="sfclsBuff">生成的缓冲区要素类，调用前应该转GeoDataBase字段格式转为GeoObject(GeoField)格式，这样就只有一个添加的字段组合</param>
        /// <param name="bSorbEnd">是否在线状地物端头吸附</param>
        /// <param name="dSorbAngle">端头吸附限差角度Θ</param>
        /// <param name="bDelShortLine">是否删除极短线</param>
        /// <param name="dShortLineTole">极短线容差</param>
        /// <param name="bTwoSideBufAll">是否双边缓冲(用于只扣除半宽)</param>
        /// <param name="indexXZDW">线状地物空间索引，为空时按需创建</param>
        /// <returns></returns>
        bool BuffXZDW2(SFeatureCls sfclsDLTB, SFeatureCls sfclsXZDW, SFeatureCls sfclsBuff, bool bSorbEnd, double dSorbAngle, bool bDelShortLine, double dShortLineTole, bool bTwoSideBufAll = false, LinIndex indexXZDW = null)
        {
            // Buffers every linear feature into strips appended to sfclsBuff, then writes each
            // strip's source line id into the FLD_BUFF_XZDWOID field. Returns false only when an
            // input class is null, the line record set cannot be opened, or a required field is
            // missing; a failure on a single line is logged and that line is skipped.
            DateTime dt1 = DateTime.Now;
            // dtLocal starts at the call time and is moved forward at each timed step, so each
            // detail-debug timing reports the time since the previous mark rather than since the
            // call began.
            DateTime dtLocal = dt1;
            // This check comes before any index, cursor or batch is created, so returning false
            // here leaves nothing open and nothing appended.
            if (sfclsDLTB == null || sfclsXZDW == null || sfclsBuff == null)
            {
                return false;
            }


            //获取地类图斑空间索引
            RegIndex indexDLTB = null;
            DebugTool.yDebugStrTime("地类图斑创建空间索引");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("地类图斑创建空间索引", this.m_logPath);

            // The parcel region index is built on every call, even when snapping is off, because
            // every line needs it for the left and right parcel lookup. The same index is also
            // handed to the snap helpers.
            indexDLTB = new RegIndex(sfclsDLTB);
            DebugTool.yDebugStrTime("结束地类图斑创建空间索引");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("结束地类图斑创建空间索引", this.m_logPath);

            //线物端头获取
            LinIndex indexZDW = indexXZDW;
            // The line index is used only by the snap calls, and every use of indexZDW sits inside
            // an if (bSorbEnd) block. When snapping is off, the value passed in is kept as it is
            // and is never read.
            if (bSorbEnd)
            {
                DebugTool.yDebugStrTime("线状地物创建空间索引");
                if (this.m_para.bWriteLog)
                    DebugLog.AddLogByFullPath("线状地物创建空间索引", this.m_logPath);

                // A caller can pass an index it has already built and reuse it across calls. A new
                // one is built only when none was given.
                if (indexZDW == null)
                    indexZDW = new LinIndex(sfclsXZDW);
                DebugTool.yDebugStrTime("结束线状地物创建空间索引");
                if (this.m_para.bWriteLog)
                    DebugLog.AddLogByFullPath("结束线状地物创建空间索引", this.m_logPath);
            }


            // While gl_debug is null, the per-line tracing below follows bDetailDebug. Giving it a
            // line's 标识码 text turns the same tracing on for that one line only.
            string gl_debug = null;

            DebugTool.yDebugStrTime("开始获取线物选择集");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("开始获取线物选择集", this.m_logPath);


            QueryDef queryDef = new QueryDef();
            // No filter is set, so the record set covers every line in the class. The loop below
            // only reads from it.
            queryDef.CursorType = SetCursorType.UpdatableCursor;
           
            // This failure can only happen after the parcel index, and possibly the line index,
            // has already been built. The method still returns false before any strip is written.
            RecordSet recordSetXZDW = sfclsXZDW.Select(queryDef);
            if (recordSetXZDW == null)
            {
                return false;
            }

            DebugTool.yDebugStrTime("结束获取线物选择集");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("结束获取线物选择集", this.m_logPath);



            DebugTool.yDebugStrTime("开始检查字段是存在");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("开始检查字段是存在", this.m_logPath);

            //线物
            IGeometry ig = null;
            // These per-line values are declared outside the loop and are overwritten for each
            // record. Code that reads them before they are assigned in an iteration sees the
            // previous line's values.
            Record retAtt = null;
            IGeometry iGeomBuf = null;            
            // bsm holds the record id from CurrentID, not the 标识码 text. This id is what ends up in
            // the id map and, later, in each strip's line-id field.
            long bsm = 0;
            //线物左区图斑OID
            long regNo1 = 0;
            //线物右区图斑OID
            long regNo2 = 0;

            string strDelCZdm1 = "";
            string strDelCzdm2 = "";
            string strDelTbbh1 = "";
            string strDelTbbh2 = "";
            string qsdwdm1 = "";
            string qsdwdm2 = "";
            string qsdwmc1 = "";
            string qsdwmc2 = "";
            // strBsm lives outside the try block so that the catch handler can log it. If a line
            // fails before its 标识码 is read, the log shows the previous line's value.
            string strBsm = "";
            string qsxz = "";

            // Each lookup is checked with IsFldExist, and a missing required field returns false
            // at once. Because all checks run before the append batch opens, a schema problem
            // never leaves a half-written buffer class.
            int fldInxOfDelCzdm1 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除图斑座落代码1", false);
            if (!IsFldExist(fldInxOfDelCzdm1, "线状地物", "扣除图斑座落代码1"))
                return false;
            int fldInxOfDelCzdm2 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除图斑座落代码2", false);
            if (!IsFldExist(fldInxOfDelCzdm2, "线状地物", "扣除图斑座落代码2"))
                return false;

            //扣除图斑座落代码为空时使用扣除权属单位代码
            int fldInxOfDelDW1 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除权属单位代码1", false);
            // Unlike the fields around them, these two have no existence check. They are used only
            // when both indices are greater than zero, so a class without them is still accepted.
            int fldInxOfDelDW2 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除权属单位代码2", false);

            int fldInxOfDelTbbh1 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除图斑编号1", false);
            if (!IsFldExist(fldInxOfDelTbbh1, "线状地物", "扣除图斑编号1"))
                return false;

            int fldInxOfDelTbbh2 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "扣除图斑编号2", false);
            if (!IsFldExist(fldInxOfDelTbbh2, "线状地物", "扣除图斑编号2"))
                return false;

            int fldInxOfDw1 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "权属单位代码1", false);
            if (!IsFldExist(fldInxOfDw1, "线状地物", "权属单位代码1"))
                return false;
            int fldInxOfDw2 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "权属单位代码2", false);
            if (!IsFldExist(fldInxOfDw2, "线状地物", "权属单位代码2"))
                return false;

            int fldInxOfDwmc1 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "权属单位名称1", false);
            if (!IsFldExist(fldInxOfDwmc1, "线状地物", "权属单位名称1"))
                return false;
            int fldInxOfDwmc2 = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "权属单位名称2", false);
            if (!IsFldExist(fldInxOfDwmc2, "线状地物", "权属单位名称2"))
                return false;


            int fldIndex_dlbm = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "地类编码", false);
            if (!IsFldExist(fldIndex_dlbm, "线状地物", "地类编码"))
                return false;
            int fldIndex_dlmc = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "地类名称", false);
            if (!IsFldExist(fldIndex_dlmc, "线状地物", "地类名称"))
                return false;

            int fldInxOfBsm = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "标识码", false);
            if (!IsFldExist(fldInxOfBsm, "线状地物", "标识码"))
                return false;
            int fldInxOfQsxz = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, "权属性质", false);
            if (!IsFldExist(fldInxOfQsxz, "线状地物", "权属性质"))
                return false;



            // These indices come from the parcel class and are applied to recordBuf1 and
            // recordBuf2, which carry the parcel field set. The variable fldInxOfZldwdm is in fact
            // the position of 地类编码, and the line's land class code is written there.
            int fldInxOfZldwdm = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "地类编码", false);
            if (!IsFldExist(fldInxOfZldwdm, "地类图斑", "地类编码"))
                return false;
            int fldInxOfDlmc = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "地类名称", false);
            if (!IsFldExist(fldInxOfDlmc, "地类图斑", "地类名称"))
                return false;
            int fldInxOfTbbh = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "图斑编号", false);
            if (!IsFldExist(fldInxOfTbbh, "地类图斑", "图斑编号"))
                return false;



            // 座落单位代码 receives the chosen parcel's location code. 权属单位代码, 权属单位名称 and 权属性质 receive
            // the ownership values taken from the line's left or right side.
            int fldInxOfDltb_Zldwdm = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "座落单位代码", false);
            if (!IsFldExist(fldInxOfDltb_Zldwdm, "地类图斑", "座落单位代码"))
                return false;
            int fldInxOfDltb_QSDWDM = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "权属单位代码", false);
            if (!IsFldExist(fldInxOfDltb_QSDWDM, "地类图斑", "权属单位代码"))
                return false;
            int fldInxOfDltb_QSDWMC = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "权属单位名称", false);
            if (!IsFldExist(fldInxOfDltb_QSDWMC, "地类图斑", "权属单位名称"))
                return false;


            int fldInxOfDltb_QSXZ = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "权属性质", false);
            if (!IsFldExist(fldInxOfDltb_QSXZ, "地类图斑", "权属性质"))
                return false;
            // 线状地物宽度 receives half the width for a one-sided strip and the full width for a
            // two-sided strip, so this field must exist in the parcel class.
            int fldInxOfDltb_XZDWKD_Field = BaseFldOper.bridadorGetFieldNo(sfclsDLTB, "线状地物宽度", false);
            if (!IsFldExist(fldInxOfDltb_XZDWKD_Field, "地类图斑", "线状地物宽度"))
                return false;



            int fldInxOfOid = BaseFldOper.bridadorGetFieldNo(sfclsBuff, FLD_BUFF_XZDWOID, false);

            DebugTool.yDebugStrTime("结束检查字段是存在");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("结束检查字段是存在", this.m_logPath);

            // The snap distance used later is the buffer width on that side times the tangent of
            // the snap angle, so a wider strip snaps further. Example: dSorbAngle 30 gives sorbR
            // of about 0.577, and with leftRo 2 the snap distance is about 1.15.
            double sorbR = Math.Tan(dSorbAngle * Math.PI / 180);

            DebugTool.yDebugStrTime("开始缓存地类图斑属性");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("开始缓存地类图斑属性", this.m_logPath);

            //DLTB图层，一次缓存到内存。检索通过空间计算
            Hashtable htDltb = DLTBAttToDic(sfclsDLTB);
            DebugTool.yDebugStrTime("结束缓存地类图斑属性");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("结束缓存地类图斑属性", this.m_logPath);



            // gLine is set in each buffering branch to the line that was read, not to the output
            // of RepairShotLine. The snap helpers therefore always get the unrepaired line, even
            // when the strip was buffered from the repaired lines.
            GeoVarLine gLine = null;

            //缓冲区OID与线物OID对应
            Dictionary<long, long> sorDicDx = new Dictionary<long, long>();

            // k counts every record visited, including lines that are skipped. The logged progress
            // number is therefore a record position, not a count of strips made.
            int k = 0;

            // Every Append inside the loop belongs to this batch. The batch must be closed by
            // EndBatch before the update pass opens its own batch on the same class.
            sfclsBuff.BeginBatch(BatchType.Append);

            //缓冲区要素类属性
            Record recordBuf1 = new Record();
            // Both records are created once and reused for every line. Each SetFldFromStr or
            // set_FldVal overwrites the value for the current line, and any field not written for
            // a line keeps whatever the previous line left in it.
            recordBuf1.Fields = sfclsDLTB.Fields;
            Record recordBuf2 = new Record();
            recordBuf2.Fields = sfclsDLTB.Fields;


            // With an empty line class the body never runs. The append batch is then closed empty,
            // the update pass still walks the buffer class, and the method returns true.
            for (recordSetXZDW.MoveFirst(); !recordSetXZDW.IsBOF && !recordSetXZDW.IsEOF; recordSetXZDW.MoveNext())
            {
                DateTime xwStart = DateTime.Now;

                // The try block covers one line only. Any exception is logged with strBsm, and the
                // loop moves on to the next record. A continue inside the try also jumps straight
                // to the next record, which skips the per-line timing at the end of the loop.
                try
                {
                    k++;

                    // Progress is logged for the first line, every thousandth line and the last
                    // line. In detail-debug mode every line is logged.
                    if (k == 1 || (k % 1000) == 0 || k == sfclsXZDW.Count || this.m_para.bDetailDebug)
                    {
                        DebugTool.yDebugStrTime("正在缓冲第" + k + "个线物");
                        if (this.m_para.bWriteLog)
                            DebugLog.AddLogByFullPath("正在缓冲第" + k + "个线物", this.m_logPath);

                    }
                    // Geometry and attributes are read from the cursor's current position, so all
                    // three reads must happen before MoveNext.
                    bsm = recordSetXZDW.CurrentID;
                    ig = recordSetXZDW.Geometry;
                    retAtt = recordSetXZDW.Att;


                    //扣除比例
                    object objVal = retAtt.get_FldVal("扣除比例");
                    // A line with no deduction share or no width is skipped and yields no strip.
                    if (objVal == null)
                        continue;                    
                    // Convert.ToSingle throws on a value it cannot parse as a number. That
                    // exception is caught below and the line is skipped after being logged.
                    float delScale =Convert.ToSingle(objVal);

                    //宽度
                    objVal = retAtt.get_FldVal("宽度");
                    if (objVal == null)
                        continue;
                    // The width is the total strip width across both sides. For example, a width
                    // of 8 with a share of 0.25 later gives 2 on the left and 6 on the right.
                    float width = Convert.ToSingle(objVal);

                    // A share above 1 is read as a percentage. Example: 50 becomes 0.5, while 0.5
                    // is left as it is. A share of exactly 1 is kept as the whole width on the
                    // left side.
                    if (delScale > 1)
                    {
                        delScale = delScale / 100;
                    }
                    // The deduct parcel numbers and location codes are compared later with the
                    // parcel attributes found on each side to decide which side receives the
                    // share.
                    strDelTbbh1 = retAtt.GetFldToStr(fldInxOfDelTbbh1);
                    strDelTbbh2 = retAtt.GetFldToStr(fldInxOfDelTbbh2);
                    strDelCZdm1 = retAtt.GetFldToStr(fldInxOfDelCzdm1);
                    strDelCzdm2 = retAtt.GetFldToStr(fldInxOfDelCzdm2);
                    //扣除图斑座落代码1为空
                    if (strDelCZdm1 == null || strDelCZdm1 == "")
                    {
                        //两个字段都存在的情况
                        if (fldInxOfDelDW1 > 0 && fldInxOfDelDW2 > 0)
                        {
                            //改用扣除权属单位代码
                            strDelCZdm1 = retAtt.GetFldToStr(fldInxOfDelDW1);
                            strDelCzdm2 = retAtt.GetFldToStr(fldInxOfDelDW2);
                        }
                    }

                    // These ownership codes and names become the left or right strip's ownership
                    // values. qsdwdm2 also helps decide whether one strip or two are produced.
                    qsdwdm1 = retAtt.GetFldToStr(fldInxOfDw1);
                    qsdwdm2 = retAtt.GetFldToStr(fldInxOfDw2);
                    qsdwmc1 = retAtt.GetFldToStr(fldInxOfDwmc1);
                    qsdwmc2 = retAtt.GetFldToStr(fldInxOfDwmc2);
                    strBsm = retAtt.GetFldToStr(fldInxOfBsm);
                    
                    if (strBsm == gl_debug || m_para.bDetailDebug)
                    {
                        DebugTool.yDebugStrTime("标示码= " + strBsm);
                    }

                    string leftQsdwdm = null;
                    string rightQsdwdm = null;
                    string leftQsdwmc = null;
                    string rightQsdwmc = null;
                    if (m_para.bDetailDebug)
                    {
                        DebugTool.yDebugStrTime(string.Format("GetFldToStr:{0}", fldIndex_dlbm));
                    }

                    // The land class code, the land class name and 权属性质 come from the line itself.
                    // They are the same on both strips, whichever parcels the line separates.
                    string dlbm = retAtt.GetFldToStr(fldIndex_dlbm);
                    string dlmc = retAtt.GetFldToStr(fldIndex_dlmc);
                    qsxz = retAtt.GetFldToStr(fldInxOfQsxz);

                    if (m_para.bDetailDebug)
                    {
                        dtLocal = DateTime.Now;
                        TimeSpan ts = dtLocal - xwStart;
                        DebugTool.yDebugStrTime(string.Format("读取线物属性 耗时:{0}ms", ts.TotalMilliseconds));
                    }


                    //缓冲分析
                    GeoVarLine pvarLine = null;

                    // Only GeoVarLine geometry goes further. Every other geometry reaches the
                    // continue in the outer else branch and produces no strip.
                    if (ig is GeoVarLine)
                    {
                        pvarLine = ig as GeoVarLine;

                        // Finds the parcels on the left and right of the line from its first two
                        // points, giving regNo1 for the left side and regNo2 for the right side.
                        indexDLTB.GetLinLRReg(pvarLine.Get2Dots(), ref regNo1, ref regNo2, 0, 0.0001);

                        if (m_para.bDetailDebug)
                        {
                            DateTime dtLast1 = DateTime.Now;
                            TimeSpan ts = dtLast1 - dtLocal;

                            DebugTool.yDebugStrTime(string.Format("GetLinLRReg 耗时:{0}ms", ts.TotalMilliseconds));
                            dtLocal = dtLast1;
                        }


                        if (m_para.bDetailDebug)
                        {
                            DebugTool.yDebugStrTime(string.Format("GetAtt:{0}", regNo1));
                        }
                        // When a parcel is not in the cache, an empty DLTBAtt is used. Its null
                        // ZLDWDM later leaves that side's parcel code and number blank instead of
                        // stopping the line.
                        DLTBAtt att1 = new DLTBAtt();
                        if (htDltb.ContainsKey(regNo1))
                            att1 = (DLTBAtt)htDltb[regNo1];
                        else
                        {
                            DebugTool.yDebugStr(string.Format("线物[BSM={0}]未找到左图斑,不缓冲左区", strBsm));
                        }

                        if (m_para.bDetailDebug)
                        {
                            DebugTool.yDebugStrTime(string.Format("GetAtt:{0}", regNo2));
                        }
                        DLTBAtt att2 = new DLTBAtt();
                        if (htDltb.ContainsKey(regNo2))
                            att2 = (DLTBAtt)htDltb[regNo2];
                        else
                        {
                            DebugTool.yDebugStr(string.Format("线物[BSM={0}]未找到右图斑,不缓冲右区", strBsm));
                        }

                        if (m_para.bDetailDebug)
                        {
                            DebugTool.yDebugStrTime(string.Format("GetAtt End"));
                        }

                        if (strBsm == gl_debug || m_para.bDetailDebug)
                        {
                            DebugTool.yDebugStr("lRegNo= " + regNo1);
                            DebugTool.yDebugStr("rRegNo= " + regNo2);
                        }

                        //缓冲左右扣除
                        double leftRo = delScale * width;
                        double rightRo = (1 - delScale) * width;

                        // When both sides fall in the same parcel, the share is ignored and each
                        // side takes half the width, both strips getting that parcel's code and
                        // number.
                        if (regNo1 == regNo2)
                        {
                            if (strBsm == gl_debug || m_para.bDetailDebug)
                            {
                                DebugTool.yDebugStr(string.Format("线物在图斑内"));
                            }
                            // For example, with a width of 6 and a share of 0.8, both sides still
                            // get 3. The ownership values stay side-specific, with code 1 on the
                            // left and code 2 on the right.
                            leftRo = rightRo = 0.5 * width;

                            // Both strips take att1's code and number here without a null guard. A
                            // parcel missing from the cache writes its null values as they are.
                            recordBuf1.SetFldFromStr(fldInxOfDltb_Zldwdm, att1.ZLDWDM);
                            recordBuf1.SetFldFromStr(fldInxOfTbbh, att1.TBBH);

                            recordBuf2.SetFldFromStr(fldInxOfDltb_Zldwdm, att1.ZLDWDM);
                            recordBuf2.SetFldFromStr(fldInxOfTbbh, att1.TBBH);

                            leftQsdwdm = qsdwdm1;
                            leftQsdwmc = qsdwmc1;

                            rightQsdwdm = qsdwdm2;
                            rightQsdwmc = qsdwmc2;
                        }
                        else
                        {
                            if (strBsm == gl_debug || m_para.bDetailDebug)
                            {
                                DebugTool.yDebugStr(string.Format("线物在两个图斑边界上"));
                            }
                            // A missing parcel is given empty strings instead of nulls. It can
                            // then match the deduct values only when deduct code 1 and deduct
                            // number 1 are also empty.
                            string tbbh1 = "";
                            string zldwdm1 = "";
                            if (att1.ZLDWDM != null)
                            {
                                tbbh1 = att1.TBBH;
                                zldwdm1 = att1.ZLDWDM;
                            }

                            string tbbh2 = "";
                            string zldwdm2 = "";
                            if (att2.ZLDWDM != null)
                            {
                                tbbh2 = att2.TBBH;
                                zldwdm2 = att2.ZLDWDM;
                            }

                            // The share goes to the side whose parcel matches deduct location code
                            // 1 and deduct parcel number 1. When the right parcel matches, the
                            // widths and the ownership values of the two sides are swapped.
                            if (zldwdm1 == strDelCZdm1 && tbbh1 == strDelTbbh1)
                            {
                                if (strBsm == gl_debug || m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStr(string.Format("扣1为左区"));
                                }
                                // For example, with a width of 10 and a share of 0.3 matched on
                                // the left, the left strip is 3 wide and the right strip 7 wide.
                                leftRo = delScale * width;
                                rightRo = (1 - delScale) * width;

                                recordBuf1.SetFldFromStr(fldInxOfDltb_Zldwdm, att1.ZLDWDM);
                                recordBuf1.SetFldFromStr(fldInxOfTbbh, att1.TBBH);

                                recordBuf2.SetFldFromStr(fldInxOfDltb_Zldwdm, att2.ZLDWDM);
                                recordBuf2.SetFldFromStr(fldInxOfTbbh, att2.TBBH);


                                leftQsdwmc = qsdwmc1;
                                rightQsdwmc = qsdwmc2;

                                leftQsdwdm = qsdwdm1;
                                rightQsdwdm = qsdwdm2;
                            }
                            else if (zldwdm2 == strDelCZdm1 && tbbh2 == strDelTbbh1)
                            {
                                if (strBsm == gl_debug)
                                {
                                    DebugTool.yDebugStr(string.Format("扣1为右区"));
                                }
                                // With the same numbers matched on the right, leftRo becomes 7 and
                                // rightRo 3. recordBuf1 still feeds the left strip, so it now
                                // carries the right parcel's code and number.
                                leftRo = (1 - delScale) * width;
                                rightRo = delScale * width;

                                recordBuf1.SetFldFromStr(fldInxOfDltb_Zldwdm, att2.ZLDWDM);
                                recordBuf1.SetFldFromStr(fldInxOfTbbh, att2.TBBH);
                                recordBuf2.SetFldFromStr(fldInxOfDltb_Zldwdm, att1.ZLDWDM);
                                recordBuf2.SetFldFromStr(fldInxOfTbbh, att1.TBBH);

                                leftQsdwmc = qsdwmc2;
                                rightQsdwmc = qsdwmc1;
                                leftQsdwdm = qsdwdm2;
                                rightQsdwdm = qsdwdm1;

                            }
                            else
                            {
                                // When neither side matches the deduct values, the split falls
                                // back to the left-share default and each strip keeps the parcel
                                // found on its own side.
                                leftRo = delScale * width;
                                rightRo = (1 - delScale) * width;

                                recordBuf1.SetFldFromStr(fldInxOfDltb_Zldwdm, att1.ZLDWDM);
                                recordBuf1.SetFldFromStr(fldInxOfTbbh, att1.TBBH);
                                recordBuf2.SetFldFromStr(fldInxOfDltb_Zldwdm, att2.ZLDWDM);
                                recordBuf2.SetFldFromStr(fldInxOfTbbh, att2.TBBH);

                                leftQsdwmc = qsdwmc1;
                                rightQsdwmc = qsdwmc2;
                                leftQsdwdm = qsdwdm1;
                                rightQsdwdm = qsdwdm2;
                            }

                            //两个都缓冲的要素，则为全部按照双边缓冲，单边为半宽
                            if (bTwoSideBufAll)
                            {
                                if (strBsm == gl_debug || m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStr(string.Format("全部双边缓冲的话,全部设置左右距离为半宽."));
                                }
                                leftRo = rightRo = 0.5 * width;
                            }
                        }

                        if (m_para.bDetailDebug)
                        {
                            DateTime dtLast2 = DateTime.Now;
                            TimeSpan ts2 = dtLast2 - dtLocal;
                            DebugTool.yDebugStrTime(string.Format("判断左右区 耗时:{0}", ts2.TotalMilliseconds));
                        }

                        // Two one-sided strips are produced when the two deduct location codes
                        // differ and the share is not the whole width, or when a second ownership
                        // code is present and differs from the first. Otherwise a single two-sided
                        // strip with the first side's attributes is produced.
                        if ((strDelCZdm1 != strDelCzdm2 && delScale != 1) || (qsdwdm2 != "" && qsdwdm2 != null && qsdwdm2 != qsdwdm1))
                        {
                            // For example, deduct codes A and B with a share of 0.4 give two
                            // strips. The same two codes with a share of 1 give a single strip,
                            // unless qsdwdm2 is nonempty and differs from qsdwdm1.
                            if (strBsm == gl_debug || m_para.bDetailDebug)
                            {
                                DebugTool.yDebugStr("左右区座落或者权属不等,分别缓冲");
                            }

                            dtLocal = DateTime.Now;

                            if (recordBuf1 != null)
                            {
                                if (strBsm == gl_debug || m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStr("先缓冲左区");
                                }
                                if(ig is GeoVarLine)
                                {
                                    // gLine is set before buffering so that the snap call below
                                    // works on this same line.
                                    gLine = ig as GeoVarLine;
                                    GeoLines gls = null;
                                    // RepairShotLine is applied to the line before buffering when
                                    // the option is set, using dShortLineTole as the tolerance.
                                    if (bDelShortLine)
                                    {
                                        // RepairShotLine returns a GeoLines result, and the buffer
                                        // is built from that result rather than from gLine.
                                        gls = RepairShotLine(gLine, dShortLineTole);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("开始单边缓冲左区");
                                        }
                                        // With the left distance set and the right distance set to
                                        // 0, this call gives a strip on the left side only.
                                        iGeomBuf = gls.TwoSidesLinBuffer(leftRo, 0, 1);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("结束单边缓冲左区");
                                        }
                                    }
                                    else
                                    {
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("开始单边缓冲左区");
                                        }
                                        iGeomBuf = gLine.TwoSidesLinBuffer(leftRo, 0, 1);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("结束单边缓冲左区");
                                        }
                                    }
                                }
                                else
                                {
                                    // For multi-part geometry only the first part is buffered, and
                                    // the following continue skips the append, so these lines
                                    // yield no strip. The continue also skips the right side.
                                    if (ig is GeoLines)
                                    {
                                        GeoLines gls_src = (GeoLines)ig;
                                        gLine = (GeoVarLine)gls_src[0];
                                        GeoLines gls = null;
                                        if (bDelShortLine)
                                        {
                                            gls = RepairShotLine(gLine, dShortLineTole);
                                            iGeomBuf = gls.TwoSidesLinBuffer(leftRo, 0, 1);
                                        }
                                        else
                                        {
                                            iGeomBuf = gLine.TwoSidesLinBuffer(leftRo, 0, 1);
                                        }
                                    }
                                    continue;
                                }
   

                                // The left strip gets the line's land class code, its land class
                                // name and 权属性质, together with the left-side ownership chosen in
                                // the matching above.
                                recordBuf1.SetFldFromStr(fldInxOfZldwdm, dlbm);
                                recordBuf1.SetFldFromStr(fldInxOfDlmc, dlmc);
                                recordBuf1.SetFldFromStr(fldInxOfDltb_QSDWDM, leftQsdwdm);
                                recordBuf1.SetFldFromStr(fldInxOfDltb_QSDWMC, leftQsdwmc);
                                recordBuf1.SetFldFromStr(fldInxOfDltb_QSXZ, qsxz);
                                // The line area field receives the full width. The line width
                                // field receives half the width, since each one-sided strip covers
                                // one side.
                                recordBuf1.set_FldVal("线状地物面积", width);
                                recordBuf1.set_FldVal(fldInxOfDltb_XZDWKD_Field, width * 0.5);

                                GeoPolygon geoPolygon = null;
                                // If the buffer is neither a GeoPolygon nor a GeoPolygons,
                                // geoPolygon stays null and is passed to the snap call and to
                                // Append as it is.
                                if (iGeomBuf is GeoPolygon)
                                {
                                    geoPolygon = (GeoPolygon)iGeomBuf;
                                }
                                else if (iGeomBuf is GeoPolygons)
                                {
                                    if (strBsm == gl_debug || m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStr("iGeomBuf is GeoPolygons");
                                    }
                                    // A buffer that comes back as several polygons is merged. If
                                    // the merge still gives several, only the first is kept, and
                                    // any other pieces of the strip are dropped.
                                    GeoPolygons geoPolygons = (GeoPolygons)iGeomBuf;
                                    iGeomBuf = geoPolygons.Merge();
                                    if (iGeomBuf is GeoPolygon)
                                    {
                                        geoPolygon = (GeoPolygon)iGeomBuf;
                                    }
                                    else
                                    {
                                        geoPolygons = (GeoPolygons)iGeomBuf;
                                        geoPolygon = geoPolygons[0];
                                    }
                                }

                                if (m_para.bDetailDebug)
                                {
                                    DateTime dtLast = DateTime.Now;
                                    TimeSpan ts = dtLast - dtLocal;
                                    DebugTool.yDebugStrTime(string.Format("缓冲左区 耗时:{0}", ts.TotalMilliseconds));
                                }

                                // The left strip's end is snapped to parcels using a distance
                                // scaled by the left width.
                                if (bSorbEnd)
                                {
                                    // For example, with a leftRo of 3 and a dSorbAngle of 45,
                                    // sorbR is about 1, so the left strip snaps within about 3.
                                    double sorb = leftRo * sorbR;
                                    SorbOneSideBuffXZDWEndToDLTB(gLine, ref geoPolygon, sfclsDLTB, indexZDW, indexDLTB, sorb);
                                }

                                if (m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStrTime("sfclsBuff.Append Start");
                                }
                                // Append stores recordBuf1 with the parcel-class field layout and
                                // returns the new strip's id. That id is the key the update pass
                                // looks up later.
                                long ooid = sfclsBuff.Append(geoPolygon, recordBuf1);
                                if (m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStrTime("sfclsBuff.Append End");
                                }

                                // The id map is filled only when Append returns a positive id, so
                                // a failed append leaves no entry.
                                if (ooid > 0)
                                    sorDicDx.Add(ooid, bsm);
                            }

                            // The timer is reset so that the right-side timing does not include
                            // the left strip's work.
                            dtLocal = DateTime.Now;

                            //缓冲右区
                            if (recordBuf2 != null)
                            {
                                if (strBsm == gl_debug || m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStr("再缓冲右区");
                                }
                                if (ig is GeoVarLine)
                                {
                                    gLine = ig as GeoVarLine;
                                    GeoLines gls = null;
                                    if (bDelShortLine)
                                    {
                                        gls = RepairShotLine(gLine, dShortLineTole);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("开始单边缓冲右区");
                                        }
                                        // With the left distance set to 0, this gives a strip on
                                        // the right side only.
                                        iGeomBuf = gls.TwoSidesLinBuffer(0, rightRo, 1);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("结束单边缓冲右区");
                                        }
                                    }
                                    else
                                    {
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("开始单边缓冲右区");
                                        }
                                        iGeomBuf = gLine.TwoSidesLinBuffer(0, rightRo, 1);
                                        if (m_para.bDetailDebug)
                                        {
                                            DebugTool.yDebugStrTime("结束单边缓冲右区");
                                        }
                                    }
                                }
                                else
                                {
                                    if (ig is GeoLines)
                                    {
                                        GeoLines gls_src = (GeoLines)ig;
                                        gLine = (GeoVarLine)gls_src[0];
                                        GeoLines gls = null;
                                        if (bDelShortLine)
                                        {
                                            gls = RepairShotLine(gLine, dShortLineTole);

                                            iGeomBuf = gls.TwoSidesLinBuffer(0, rightRo, 1);
                                        }
                                        else
                                        {
                                            iGeomBuf = gLine.TwoSidesLinBuffer(0, rightRo, 1);
                                        }
                                    }
                                    continue;
                                }

                                // The right strip mirrors the left one, using the right-side
                                // ownership code and name chosen above.
                                recordBuf2.SetFldFromStr(fldInxOfZldwdm, dlbm);
                                recordBuf2.SetFldFromStr(fldInxOfDlmc, dlmc);
                                recordBuf2.SetFldFromStr(fldInxOfDltb_QSDWDM, rightQsdwdm);
                                recordBuf2.SetFldFromStr(fldInxOfDltb_QSDWMC, rightQsdwmc);
                                recordBuf2.set_FldVal("线状地物面积", width);
                                recordBuf2.set_FldVal(fldInxOfDltb_QSXZ, qsxz);
                                // Each one-sided strip records half the width here, whatever the
                                // split actually was. A 3 and 7 split of 10 still writes 5 on both
                                // strips.
                                recordBuf2.set_FldVal(fldInxOfDltb_XZDWKD_Field, width * 0.5);


                                GeoPolygon geoPolygon = null;
                                if (iGeomBuf is GeoPolygon)
                                {
                                    geoPolygon = (GeoPolygon)iGeomBuf;
                                }
                                else if (iGeomBuf is GeoPolygons)
                                {
                                    if (strBsm == gl_debug || m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStr("iGeomBuf is GeoPolygons");
                                    }
                                    GeoPolygons geoPolygons = (GeoPolygons)iGeomBuf;
                                    iGeomBuf = geoPolygons.Merge();
                                    if (iGeomBuf is GeoPolygon)
                                    {
                                        geoPolygon = (GeoPolygon)iGeomBuf;
                                    }
                                    else
                                    {
                                        geoPolygons = (GeoPolygons)iGeomBuf;
                                        geoPolygon = geoPolygons[0];
                                    }
                                }

                                if (m_para.bDetailDebug)
                                {
                                    DateTime dtLast = DateTime.Now;
                                    TimeSpan ts = dtLast - dtLocal;
                                    DebugTool.yDebugStrTime(string.Format("缓冲右区 耗时:{0}", ts.TotalMilliseconds));
                                }

                                if (bSorbEnd)
                                {
                                    if (strBsm == gl_debug || m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStr("SorbOneSideBuffXZDWEndToDLTB");
                                    }
                                    // When the share is 1 but the ownership codes differ, rightRo
                                    // is 0. The right strip is then buffered with a distance of 0
                                    // and snapped with a distance of 0.
                                    double sorb = rightRo * sorbR;
                                    SorbOneSideBuffXZDWEndToDLTB(gLine, ref geoPolygon, sfclsDLTB, indexZDW, indexDLTB, sorb);
                                }


                                if (m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStrTime("sfclsBuff.Append");
                                }
                                // The right strip is appended separately from the left one, so a
                                // line can contribute two entries to the id map, both pointing to
                                // the same bsm.
                                long orec = sfclsBuff.Append(geoPolygon, recordBuf2);
                                if (m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStrTime("sfclsBuff.Append End");
                                }

                                if (orec > 0)
                                    sorDicDx.Add(orec, bsm);
                            }

                        }
                        else
                        {
                            // This branch makes one strip covering both sides. With a width of 6
                            // and a share of 0.5, it extends 3 on each side of the line.
                            dtLocal = DateTime.Now;
                            //缓冲属性一致,全部缓冲一次
                            if (ig is GeoVarLine)
                            {
                                gLine = ig as GeoVarLine;
                                if (bDelShortLine)
                                {
                                    GeoLines gls = RepairShotLine(gLine, dShortLineTole);
                                    if (m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStrTime("开始双边缓冲");
                                    }
                                    // Both distances are passed at once, so the result is a single
                                    // polygon spanning the line rather than two strips.
                                    iGeomBuf = gls.TwoSidesLinBuffer(leftRo, rightRo, 1);
                                    if (m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStrTime("结束双边缓冲");
                                    }
                                }
                                else
                                {
                                    if (m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStrTime("开始双边缓冲");
                                    }
                                    iGeomBuf =gLine.TwoSidesLinBuffer(leftRo, rightRo, 1);
                                    if (m_para.bDetailDebug)
                                    {
                                        DebugTool.yDebugStrTime("结束双边缓冲");
                                    }
                                }
                            }
                            else
                            {
                                if (ig is GeoLines)
                                {
                                    GeoLines gls_src = (GeoLines)ig;
                                    gLine = (GeoVarLine)gls_src[0];
                                    if (bDelShortLine)
                                    {
                                        GeoLines gls = RepairShotLine(gLine, dShortLineTole);
                                        iGeomBuf = gls.TwoSidesLinBuffer(leftRo, rightRo, 1);
                                    }
                                    else
                                    {
                                        iGeomBuf = gLine.TwoSidesLinBuffer(leftRo, rightRo, 1);
                                    }
                                }
                                continue;
                            }

                            if (recordBuf1 == null)
                                continue;


                            // Only side 1 ownership is written here. The location code and parcel
                            // number on recordBuf1 are whatever the matching above placed there,
                            // which in the swapped case belong to the right parcel.
                            recordBuf1.SetFldFromStr(fldInxOfZldwdm, dlbm);
                            recordBuf1.SetFldFromStr(fldInxOfDlmc, dlmc);
                            recordBuf1.SetFldFromStr(fldInxOfDltb_QSXZ, qsxz);
                            recordBuf1.SetFldFromStr(fldInxOfDltb_QSDWDM, qsdwdm1);
                            recordBuf1.SetFldFromStr(fldInxOfDltb_QSDWMC, qsdwmc1);
                            recordBuf1.set_FldVal("线状地物面积", width);
                            // With one strip covering both sides, the width field receives the
                            // full width, not half.
                            recordBuf1.set_FldVal(fldInxOfDltb_XZDWKD_Field, width);

                            GeoPolygon geoPolygon = null;
                            if (iGeomBuf is GeoPolygon)
                            {
                                geoPolygon = (GeoPolygon)iGeomBuf;
                            }
                            else if (iGeomBuf is GeoPolygons)
                            {
                                if (strBsm == gl_debug || m_para.bDetailDebug)
                                {
                                    DebugTool.yDebugStr("iGeomBuf is GeoPolygons");
                                }
                                GeoPolygons geoPolygons = (GeoPolygons)iGeomBuf;
                                iGeomBuf = geoPolygons.Merge();
                                if (iGeomBuf is GeoPolygon)
                                {
                                    geoPolygon = (GeoPolygon)iGeomBuf;
                                }
                                else
                                {
                                    geoPolygons = (GeoPolygons)iGeomBuf;
                                    geoPolygon = geoPolygons[0];
                                }
                            }
                            if (m_para.bDetailDebug)
                            {
                                DateTime dtLast = DateTime.Now;
                                TimeSpan ts = dtLast - dtLocal;
                                DebugTool.yDebugStrTime(string.Format("双边缓冲 耗时:{0}", ts.TotalMilliseconds));
                            }
                            if (bSorbEnd)
                            {
                                // The single strip snaps using the left width and 0.5 as the last
                                // argument. When the share is not 0.5, the snap distance follows
                                // the left side only.
                                double sorb = leftRo * sorbR;
                                SorbXZDWEndToDLTB(gLine, ref geoPolygon, indexZDW, sfclsDLTB, indexDLTB, sorb, 0.5);
                            }

                            if (m_para.bDetailDebug)
                            {
                                dtLocal = DateTime.Now;
                            }
                            // The single strip adds one map entry for the line.
                            long ooid = sfclsBuff.Append(geoPolygon, recordBuf1);
                            if (m_para.bDetailDebug)
                            {
                                DateTime dtLast = DateTime.Now;
                                TimeSpan ts = dtLast - dtLocal;
                                DebugTool.yDebugStrTime(string.Format("sfclsBuff.Append 耗时:{0}", ts.TotalMilliseconds));
                            }
                            if (ooid > 0)
                                sorDicDx.Add(ooid, bsm);
                        }
                    }
                    else
                    {
                        // Lines that are neither GeoVarLine nor in the earlier branches produce no
                        // strip.
                        continue;
                    }

                }
                catch (System.Exception ex)
                {
                    // Only the error text and the 标识码 are logged. Strips already appended for this
                    // line before the failure stay in the buffer class.
                    Bridador.BaseOper.DebugTool.yDebugStr("缓冲线物失败,BSM=" + strBsm);
                    Bridador.BaseOper.DebugTool.yDebugStr(ex.ToString());
                }



                // This timing is reached only by lines that neither hit a continue nor threw an
                // exception.
                if (m_para.bDetailDebug)
                {
                    DateTime xwEnd = DateTime.Now;
                    TimeSpan ts = xwEnd - xwStart;
                    DebugTool.yDebugStrTime(string.Format("缓冲单个线物耗时:{0}ms", ts.TotalMilliseconds));
                }
            }

            //while循环结束必须闭合
            sfclsBuff.EndBatch();



            DebugTool.yDebugStrTime("批量更新XZDWOID");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("批量更新XZDWOID", this.m_logPath);

            // This index is taken from the buffer class's own layout, because the records read
            // back below come from sfclsBuff and not from the parcel field set.
            int fldInxOfBuffOid = BaseFldOper.bridadorGetFieldNo(sfclsBuff, FLD_BUFF_XZDWOID, false);
            //线物id写入缓冲区要素类
            QueryDef qdUpdateBuff = new QueryDef();
            // The second pass reads the buffer class forward once and updates it in place.
            qdUpdateBuff.CursorType = SetCursorType.UpdatableCursor | SetCursorType.ForwardOnlyCursor;
            // The selection covers every record in the buffer class, including strips written by
            // earlier calls. The map lookup below is what limits the update to this call's strips.
            RecordSet recordSetBuf = sfclsBuff.Select(qdUpdateBuff);
            // The update batch opens only after the append batch has been ended, and it is closed
            // once the cursor reaches the end.
            sfclsBuff.BeginBatch(BatchType.Update);

            recordSetBuf.MoveFirst();
            while (!recordSetBuf.IsEOF)
            {
                // CurrentID matches the ids returned by Append, which is why the map lookup lines
                // up with the strips just created.
                long oidBuf = recordSetBuf.CurrentID;

                long oidXzdw = 0;
                // Strips with no entry in the map are left as they are. These include strips the
                // class held before this call.
                if (sorDicDx.TryGetValue(oidBuf, out oidXzdw) == false)
                { }
                else
                {
                    Record record = recordSetBuf.Att;
                    // The source line id is written as text through SetFldFromStr, so the field
                    // type decides how it is stored.
                    record.SetFldFromStr(fldInxOfBuffOid, oidXzdw.ToString());

                    // The id and the modified record are passed together, and only this record's
                    // attributes change. Its geometry is left as it is.
                    sfclsBuff.UpdateAtt(oidBuf, record);
                }

                // MoveNext runs whether or not the record was updated, so the loop always moves
                // forward and ends at EOF.
                recordSetBuf.MoveNext();
            }

            sfclsBuff.EndBatch();

            DebugTool.yDebugStrTime("结束批量更新XZDWOID");
            if (this.m_para.bWriteLog)
                DebugLog.AddLogByFullPath("结束批量更新XZDWOID", this.m_logPath);

            // True is returned even when some lines were skipped or failed, so the return value
            // does not show how many strips were made.
            return true;
        }

        #endregion
    }
}
