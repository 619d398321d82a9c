/*
 * Distributes the difference between a target total dTFMJ and the current sum dPFMJSum across the
 * areas in dic_OID_PFMJ. The balanced areas are written to dic_OID_PFMJ_PCH. The adjustment unit
 * is 10 to the power of minus shPntLen. areaBalMode chooses either an even split in whole units or
 * a split proportional to each area followed by a unit-by-unit correction. Callers set the input
 * dictionary, dTFMJ, dPFMJSum and shPntLen before calling Bal.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Bridador.BaseSurvey.Tree;
using Bridador.BaseSurvey;

using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 频分面积平差的数据结构
    /// </summary>
    public class PFMJBalObj
    {
        /// <summary>
        /// Input areas keyed by object ID; Bal reads this dictionary but does not change it.
        /// </summary>
        public Dictionary<long, double> dic_OID_PFMJ = new Dictionary<long, double>();
        /// <summary>
        /// 平差后的面积
        /// </summary>
        public Dictionary<long, double> dic_OID_PFMJ_PCH = new Dictionary<long, double>();
        /// <summary>
        /// 土分的面积
        /// </summary>
        public double dTFMJ = 0;
        /// <summary>
        /// 一行上图斑面积的和
        /// </summary>
        public double dPFMJSum = 0;
        /// <summary>
        /// Messages are dropped unless m_bDebug is true.
        /// </summary>
        void Debug(string strMsg)
        {
            if (!m_bDebug) {
                return;
            }
            DebugTool.yDebugStr(strMsg);
        }
        /// <summary>
        /// 平差的面积
        /// </summary>
        double dArea_Diff = 0;
        /// <summary>
        /// 一个单位的面积
        /// </summary>
        double dUnitArea = 0.1;
        /// <summary>
        /// 面积平差的方式
        /// </summary>
        public EnumAreaBalMode areaBalMode = EnumAreaBalMode.Rate;

        //图斑面积截位的位数
        public short shPntLen = 1;
		private bool m_bDebug = false;
        /// <summary>
        /// 平差的方法
        /// </summary>
		public void Bal()
		{
			// A shPntLen of 1 gives a unit of 0.1, and 2 gives 0.01.
			this.dUnitArea = Math.Pow(0.1, (double)this.shPntLen);
			this.dArea_Diff = this.dTFMJ - this.dPFMJSum;
			Dictionary<long, double> dicSorted = (from a in this.dic_OID_PFMJ
			orderby a.Value descending
			select a).ToDictionary(o => o.Key, a => a.Value);
			// Empty input leaves dic_OID_PFMJ_PCH untouched.
			if (dicSorted == null || dicSorted.Count == 0)
			{
				return;
			}
			// A single entry simply takes the whole target area.
			if (this.dic_OID_PFMJ.Count == 1)
			{
				foreach (KeyValuePair<long, double> kvItem in this.dic_OID_PFMJ)
				{
					// Results are added with Add, so dic_OID_PFMJ_PCH must not already hold these
					// keys; calling Bal a second time on the same object throws ArgumentException.
					this.dic_OID_PFMJ_PCH.Add(kvItem.Key, this.dTFMJ);
				}
				return;
			}
			switch (this.areaBalMode)
			{
			case EnumAreaBalMode.Step:
			{
				// Entries below 1.0 are left out of the count that shares the units.
				int iBalNum = dicSorted.Count<KeyValuePair<long, double>>();
				foreach (KeyValuePair<long, double> kvItem in dicSorted)
				{
					if (kvItem.Value < 1.0)
					{
						iBalNum--;
					}
				}
				bool bIncrease = this.dArea_Diff > 0.0;
				long lUnitCount = Convert.ToInt64(Math.Abs(this.dArea_Diff) / this.dUnitArea);
				// An iBalNum of zero gives no step and avoids dividing by zero. Example: a
				// difference of 0.5 with a unit of 0.1 is 5 units; over 2 eligible entries the
				// step is 2 and the remain is 1, so the larger entry gains 0.3 and the next gains
				// 0.2.
				long lStep = (iBalNum > 0) ? lUnitCount / (long)iBalNum : 0L;
				long lRemain = (iBalNum > 0) ? lUnitCount % (long)iBalNum : 0L;
				foreach (KeyValuePair<long, double> kvItem in dicSorted)
				{
					double dNewArea = 0.0;
					if (kvItem.Value > 1.0)
					{
						dNewArea = kvItem.Value + (double)((bIncrease ? 1 : -1) * (lStep + ((lRemain > 0L) ? 1 : 0))) * this.dUnitArea;
						lRemain -= 1L;
					}
					else
					{
						dNewArea = kvItem.Value;
					}
					this.dic_OID_PFMJ_PCH.Add(kvItem.Key, dNewArea);
				}
				break;
			}
			case EnumAreaBalMode.Rate:
			{
				this.Debug(string.Format("比例平差:目标面积[{0}],总面积:[{1}],面积差值为[{2}]", this.dTFMJ, this.dPFMJSum, this.dArea_Diff));
				Dictionary<long, double> dicRateArea = new Dictionary<long, double>();
				foreach (KeyValuePair<long, double> kvItem in dicSorted)
				{
					double dAllotArea = 0.0;
					// A sum within half a unit of zero gives every entry a zero share instead of
					// dividing by that sum.
					if (Math.Abs(this.dPFMJSum) < this.dUnitArea * 0.5)
					{
						dAllotArea = 0.0;
					}
					else
					{
						// Each entry's share of the difference matches its share of dPFMJSum.
						dAllotArea = this.dArea_Diff * kvItem.Value / this.dPFMJSum;
					}
					this.Debug(string.Format("{0}: 面积为[{1}],为其分配面积[{2}]", kvItem.Key, kvItem.Value, dAllotArea));
					dicRateArea.Add(kvItem.Key, dAllotArea);
				}
				double dCutSum = 0.0;
				Dictionary<long, double> dicCutArea = new Dictionary<long, double>();
				foreach (KeyValuePair<long, double> kvRate in dicRateArea)
				{
					double dCutArea = BaseMathOper.KeepPoint(kvRate.Value, (int)this.shPntLen);
					this.Debug(string.Format("{0}: 为其分配面积截位后为[{1}]", kvRate.Key, dCutArea));
					dCutSum += dCutArea;
					dicCutArea.Add(kvRate.Key, dCutArea);
				}
				// A positive value means the cut shares overshoot the difference, and a negative
				// value means they fall short.
				double dRemainDiff = dCutSum - this.dArea_Diff;
				this.Debug(string.Format("按比例分完截位之后,面积差值还差{0}", dRemainDiff));
				// Example: cut shares summing to 0.1 against a difference of 0.2 leave -0.1, so
				// the largest entry gets one more 0.1.
				if (Math.Abs(dRemainDiff) >= this.dUnitArea / 2.0)
				{
					this.Debug("按比例分完截位之后,面积未平,按目标位数的下一位的比例优先来分");
					Dictionary<long, double> dicOrdered = null;
					if (dRemainDiff > 0.0)
					{
                        dicOrdered = (from a in this.dic_OID_PFMJ
                                       orderby a.Value descending
                                       select a).ToDictionary(o => o.Key, a => a.Value);
						// Each entry takes at most one unit, largest first, until the remainder is
						// under half a unit.
						foreach (KeyValuePair<long, double> kvItem in dicOrdered)
						{
							if (Math.Abs(dRemainDiff) < this.dUnitArea / 2.0)
							{
								break;
							}
							dicCutArea[kvItem.Key] = dicCutArea[kvItem.Key] - this.dUnitArea;
							dRemainDiff -= this.dUnitArea;
						}
					}
					else
					{
						dicOrdered = (from a in this.dic_OID_PFMJ
						orderby a.Value descending
						select a).ToDictionary(o => o.Key, a => a.Value);
						foreach (KeyValuePair<long, double> kvItem in dicOrdered)
						{
							if (Math.Abs(dRemainDiff) < this.dUnitArea / 2.0)
							{
								break;
							}
							dicCutArea[kvItem.Key] = dicCutArea[kvItem.Key] + this.dUnitArea;
							dRemainDiff += this.dUnitArea;
						}
					}
				}
				this.Debug(string.Format("写平差后面积:", new object[0]));
				foreach (KeyValuePair<long, double> kvItem in dicSorted)
				{
					// The balanced area is the original area plus its corrected share.
					double dBalArea = kvItem.Value + dicCutArea[kvItem.Key];
					this.Debug(string.Format("{0}:[{1}]", kvItem.Key, dBalArea));
					this.dic_OID_PFMJ_PCH.Add(kvItem.Key, dBalArea);
				}
				break;
			}
			default:
				break;
			}
		}
    }
}
