/*
 * One node of a layer tree. Children is null on leaves, and Obj holds the source node.
 */
using System.Collections.Generic;

namespace Bridador.SurveyAlter
{
	public class MatchInfo
	{
		public string StrTemplateLyrCh
		{
			get;
			set;
		}

		public string StrTemplateSfclsName
		{
			get;
			set;
		}

		public string StrMatchSfclsName
		{
			get;
			set;
		}

		public object Obj
		{
			get;
			set;
		}

		public List<MatchInfo> Children
		{
			get;
			set;
		}
	}
}
