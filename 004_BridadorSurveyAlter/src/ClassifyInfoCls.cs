/*
 * Splits one classification string into code and display-name parts for region, subject, year and
 * scale, and rebuilds a display string from the names. The constructor passes the raw string to
 * BridadorDocOperator.SplitClassifyInfo, which fills a code dictionary and a name dictionary. The
 * properties are copied out of those dictionaries once. Later property sets do not write back to
 * them and do not change what ToString returns.
 */
using System;
using System.Collections.Generic;

namespace Bridador.SurveyAlter
{
    public class ClassifyInfoCls {
        private string _strCalInfo;
        private string _strRegionCode;
        private string _strRegionName;
        private string _strSubject;
        private string _strSubjectName;
        private string _strYear;
        private string _strScale;
        private string _strScaleName;
        private Dictionary<string, string> _dicKeys;
        private Dictionary<string, string> _dicValues;
        public string StrCalInfo {
            get { return _strCalInfo; }
            set { _strCalInfo = value; }
        }
        public string StrRegionCode {
            get { return _strRegionCode; }
            set { _strRegionCode = value; }
        }
        public string StrRegionName {
            get { return _strRegionName; }
            set { _strRegionName = value; }
        }
        public string StrSubject {
            get { return _strSubject; }
            set { _strSubject = value; }
        }
        public string StrSubjectName {
            get { return _strSubjectName; }
            set { _strSubjectName = value; }
        }
        public string StrYear {
            get { return _strYear; }
            set { _strYear = value; }
        }
        public string StrScale {
            get { return _strScale; }
            set { _strScale = value; }
        }
        public string StrScaleName {
            get { return _strScaleName; }
            set { _strScaleName = value; }
        }

        public ClassifyInfoCls(string strCalInfo) {
            // Every property starts empty, so a string the splitter cannot break up leaves the
            // properties empty rather than null.
            _strCalInfo = "";
            _strRegionCode = "";
            _strRegionName = "";
            _strSubject = "";
            _strSubjectName = "";
            _strYear = "";
            _strScale = "";
            _strScaleName = "";
            _dicKeys = new Dictionary<string, string>();
            _dicValues = new Dictionary<string, string>();

            _strCalInfo = strCalInfo;

            Bridador.BaseDC.BridadorDocOperator.SplitClassifyInfo(_strCalInfo, ref _dicKeys, ref _dicValues);
            if (_dicKeys != null && _dicValues != null && _dicKeys.Count > 0 && _dicValues.Count > 0) {
                // TryGetValue assigns null to its out field when the key is absent, so a category
                // missing from a parsed string reads as null here, not as the empty string set
                // above. The year has only a code, with no name lookup.
                _dicKeys.TryGetValue("行政区划代码", out _strRegionCode);
                _dicKeys.TryGetValue("专题", out _strSubject);
                _dicKeys.TryGetValue("年度", out _strYear);
                _dicKeys.TryGetValue("比例尺", out _strScale);
                _dicValues.TryGetValue("行政区划代码", out _strRegionName);
                _dicValues.TryGetValue("专题", out _strSubjectName);
                _dicValues.TryGetValue("比例尺", out _strScaleName);
            }
        }

        public override string ToString() {
            string strCalInfoValue = "";
            // Joins the names in dictionary enumeration order with '|' and then trims trailing
            // separators. For names A and B the loop builds "A|B|" and the result is "A|B".
            // TrimEnd also drops any extra '|' left by empty trailing names.
            foreach (KeyValuePair<string, string> item in _dicValues) {
                strCalInfoValue = strCalInfoValue + item.Value + "|";
            }

            if (strCalInfoValue.Length > 0) {
                strCalInfoValue = strCalInfoValue.TrimEnd('|');
            }

            return strCalInfoValue;
        }
    }
}
