/*
 * Balances a fixed area adjustment between inner patch areas and outer areas in steps of 0.01.
 * BalLand works on dicInnerLand with dAreaToLand, and BalIsland works on dicInnerIsLand with
 * dAreaToIsLand. Both methods add the adjustment to the inner entries and take the same amount out
 * of dicOuter, or the reverse when the adjustment is negative. They then refresh dTotalOuterArea
 * through RecalOutArea. The caller fills the dictionaries and totals first. Only the outer total
 * is recomputed, so a land call followed by an island call sees the outer total already changed by
 * the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Bridador.BaseSurvey.Tree;

using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 控制面积平差数据
    /// </summary>
    public class KZMJBalObj
    {
        /// <summary>
        /// 通过面积平差
        /// </summary>
        /// <returns></returns>
		public bool BalLand()
		{
			// Refuses the balance when the inner total would go negative after the adjustment;
			// nothing is changed on a false return.
			if (this.dTotalLandArea + this.dAreaToLand < 0.0)
			{
				return false;
			}
			// Applies the same check to the outer side, which loses what the inner side gains.
			if (this.dTotalOuterArea - this.dAreaToLand < 0.0)
			{
				return false;
			}
			// Largest areas come first so that they are the ones that take the leftover units from
			// the remainder.
			Dictionary<long, double> dicSortedInner = (from o in this.dicInnerLand
			orderby o.Value descending
			select o).ToDictionary(a => a.Key, b => b.Value);
			// Converts the adjustment to a count of 0.01 units; Convert.ToInt32 rounds to the
			// nearest integer, so 0.074 gives 7.
			int iUnitCount = Convert.ToInt32(Math.Abs(this.dAreaToLand) / 0.01);
			// Each entry gets iInnerStep units and the first iInnerRemain entries get one more.
			// The dictionary must hold at least one entry or the division throws. Example: 7 units
			// over 3 entries gives step 2 and remain 1, so the changes are 0.03, 0.02 and 0.02.
			int iInnerStep = iUnitCount / dicSortedInner.Count<KeyValuePair<long, double>>();
			int iInnerRemain = iUnitCount % dicSortedInner.Count<KeyValuePair<long, double>>();
			bool bIncrease = this.dAreaToLand > 0.0;
			Dictionary<long, double> dicNewInner = new Dictionary<long, double>();
			foreach (KeyValuePair<long, double> kvInner in dicSortedInner)
			{
				double dNewInnerArea = kvInner.Value + (double)((bIncrease ? 1 : -1) * (iInnerStep + ((iInnerRemain > 0) ? 1 : 0))) * 0.01;
				dicNewInner.Add(kvInner.Key, dNewInnerArea);
				iInnerRemain--;
			}
			Dictionary<long, double> dicSortedOuter = (from o in this.dicOuter
			orderby o.Value descending
			select o).ToDictionary(a => a.Key, b => b.Value);
			int iOuterStep = iUnitCount / dicSortedOuter.Count<KeyValuePair<long, double>>();
			int iOuterRemain = iUnitCount % dicSortedOuter.Count<KeyValuePair<long, double>>();
			Dictionary<long, double> dicNewOuter = new Dictionary<long, double>();
			foreach (KeyValuePair<long, double> kvOuter in dicSortedOuter)
			{
				// Outer entries move in the opposite direction with the same kind of split, so the
				// total inner change and the total outer change cancel.
				double dNewOuterArea = kvOuter.Value + (double)((bIncrease ? -1 : 1) * (iOuterStep + ((iOuterRemain > 0) ? 1 : 0))) * 0.01;
				dicNewOuter.Add(kvOuter.Key, dNewOuterArea);
				iOuterRemain--;
			}
			// The new dictionaries replace the old ones only after both passes have run.
			this.dicInnerLand = dicNewInner;
			this.dicOuter = dicNewOuter;
			this.RecalOutArea();
			return true;
		}
        /// <summary>
        /// 小岛面积平差
        /// </summary>
        /// <returns></returns>
		public bool BalIsland()
		{
			if (this.dTotalIslandArea + this.dAreaToIsLand < 0.0)
			{
				return false;
			}
			if (this.dTotalOuterArea - this.dAreaToIsLand < 0.0)
			{
				return false;
			}
			Dictionary<long, double> dicSortedInner = (from o in this.dicInnerIsLand
			orderby o.Value descending
			select o).ToDictionary(a => a.Key, b => b.Value);
			// Uses the same unit split as BalLand, applied to the island entries and
			// dAreaToIsLand.
			int iUnitCount = Convert.ToInt32(Math.Abs(this.dAreaToIsLand) / 0.01);
			int iInnerStep = iUnitCount / dicSortedInner.Count<KeyValuePair<long, double>>();
			int iInnerRemain = iUnitCount % dicSortedInner.Count<KeyValuePair<long, double>>();
			bool bIncrease = this.dAreaToIsLand > 0.0;
			Dictionary<long, double> dicNewInner = new Dictionary<long, double>();
			foreach (KeyValuePair<long, double> kvInner in dicSortedInner)
			{
				double dNewInnerArea = kvInner.Value + (double)((bIncrease ? 1 : -1) * (iInnerStep + ((iInnerRemain > 0) ? 1 : 0))) * 0.01;
				dicNewInner.Add(kvInner.Key, dNewInnerArea);
				iInnerRemain--;
			}
			Dictionary<long, double> dicSortedOuter = (from o in this.dicOuter
			orderby o.Value descending
			select o).ToDictionary(a => a.Key, b => b.Value);
			int iOuterStep = iUnitCount / dicSortedOuter.Count<KeyValuePair<long, double>>();
			int iOuterRemain = iUnitCount % dicSortedOuter.Count<KeyValuePair<long, double>>();
			Dictionary<long, double> dicNewOuter = new Dictionary<long, double>();
			foreach (KeyValuePair<long, double> kvOuter in dicSortedOuter)
			{
				double dNewOuterArea = kvOuter.Value + (double)((bIncrease ? -1 : 1) * (iOuterStep + ((iOuterRemain > 0) ? 1 : 0))) * 0.01;
				dicNewOuter.Add(kvOuter.Key, dNewOuterArea);
				iOuterRemain--;
			}
			this.dicInnerIsLand = dicNewInner;
			this.dicOuter = dicNewOuter;
			this.RecalOutArea();
			return true;
		}
        /// <summary>
        /// 重新计算圈内的总面积
        /// </summary>
		private void RecalOutArea()
		{
			// The sum restarts at zero so that repeated calls do not accumulate.
			this.dTotalOuterArea = 0.0;
			foreach (KeyValuePair<long, double> kvOuter in this.dicOuter)
			{
				this.dTotalOuterArea += kvOuter.Value;
			}
		}

        /// <summary>
        /// 是否含有调出的图斑
        /// </summary>
		public bool bHasLandArea = false;
        /// <summary>
        /// 是否含有岛屿图斑
        /// </summary>
        public bool bHasIslandArea = false;
        /// <summary>
        /// 是否含有调入的图斑
        /// </summary>
        public bool bHasOuterArea = false;
		/// <summary>
		/// 保存的是小图斑要调出的揉片的面积
		/// </summary>
		public Dictionary<long, double> dicInnerLand = new Dictionary<long, double>();
		/// <summary>
		/// 保存的是大图斑需要调出的揉片的面积
		/// </summary>
		public Dictionary<long, double> dicOuter = new Dictionary<long, double>();
		/// <summary>
		/// Island patch areas keyed by ID; BalIsland adjusts them the way BalLand adjusts
		/// dicInnerLand.
		/// </summary>
		public Dictionary<long, double> dicInnerIsLand = new Dictionary<long, double>();
		/// <summary>
		/// 待平差的调出陆圈的面积的和
		/// </summary>
		public double dAreaToLand = 0.0;
		/// <summary>
		/// 待平差的调出岛的面积的和
		/// </summary>
		public double dAreaToIsLand = 0.0;
		/// <summary>
		/// 待平差的调出陆圈的面积的和
		/// </summary>
		public double dTotalLandArea = 0.0;
		/// <summary>
		/// 待平差的调出岛屿的面积的和
		/// </summary>
		public double dTotalIslandArea = 0.0;
		/// <summary>
		/// 待平差的调出调入的面积的和
		/// </summary>
		public double dTotalOuterArea = 0.0;
    }
}
