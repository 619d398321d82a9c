/*
 * Adds a sort code BM to CmbContent, and an AddItem overload that fills the code, name and sort
 * code into a new item and hands it to the single-item AddItem.
 */
namespace Bridador
{
    public partial struct CmbContent
    {
        /// <summary>
        /// 排序编码（按补零后的编码排序下拉项；为空时不参与排序）
        /// </summary>
        public string BM;
    }

    public partial class CC_Fld
    {
        /// <summary>
        /// 添加一项下拉内容，带排序编码
        /// </summary>
        public void AddItem(string strCode, string strName, string strBM)
        {
            CmbContent tem = new CmbContent();
            tem.strCode = strCode;
            tem.strName = strName;
            tem.BM = strBM;
            AddItem(tem);
        }
    }
}
