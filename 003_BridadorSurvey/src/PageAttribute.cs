/*
 * Holds a page's parent flow name, parent id and gradient color as plain properties.
 */
using Bridador.DataCheck;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class PageAttribute
    {
        public string StrParentFlowName { get; set; }

        public int ParentId { get; set; }

        //渐变颜色
        public System.Drawing.Color GradientColor { get; set; }
    }
}
