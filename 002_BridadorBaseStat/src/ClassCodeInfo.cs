/*
 * Groups class codes by grade 1 to 3. For a grade it returns that grade's codes followed by those
 * of the grade one lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.BaseStat
{
    public class ClassCodeInfo
    {
        List<string>[] _lstLstClassCode;

        public ClassCodeInfo()
        {
            // Four slots so that a grade can index directly. AddClassCode never fills slot 0, so
            // grade 1 gets nothing from below.
            _lstLstClassCode = new List<string>[4];
            for (int i = 0; i < 4; ++i)
            {
                _lstLstClassCode[i] = new List<string>();
            }
        }

        public static bool IsValidGrade(int nClassGrade)
        {
            if (nClassGrade >= 1 && nClassGrade <= 3)
                return true;
            return false;
        }

        /// <summary>
        /// Silently ignores grades outside 1 to 3, empty codes and codes already held by that
        /// grade.
        /// </summary>
        public void AddClassCode(string classCode, int nClassGrade)
        {
            if (!ClassCodeInfo.IsValidGrade(nClassGrade) || string.IsNullOrEmpty(classCode))
                return;
            
            if (!_lstLstClassCode[nClassGrade].Contains(classCode))
                _lstLstClassCode[nClassGrade].Add(classCode);
        }

        /// <summary>
        /// 获取待调平地类代码序列
        /// </summary>
        /// <param name="nClassGradeToBalance">调平行政区级别，1为省级，2为市级，3为县级</param>
        /// <returns>待调平地类代码序列</returns>
        public List<string> GetClassCodeLstToBalance(int nClassGradeToBalance)
        {
            if (!ClassCodeInfo.IsValidGrade(nClassGradeToBalance))
                return null;
            
            // The list returned is a copy of the stored one, so the parent grade's codes added to
            // it leave the stored grade unchanged, however often this is called.
            List<string> lstClassCodeToBalance = new List<string>(_lstLstClassCode[nClassGradeToBalance]);
            if (lstClassCodeToBalance == null)
                lstClassCodeToBalance = new List<string>();

            // Example: grade 2 holding "11" and grade 1 holding "1" gives ["11", "1"].
            if (_lstLstClassCode[nClassGradeToBalance - 1] != null)
                lstClassCodeToBalance.AddRange(_lstLstClassCode[nClassGradeToBalance - 1].ToArray());
            
            return lstClassCodeToBalance;
        }
    }
}
