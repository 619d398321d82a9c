/*
 * Contract with one method that takes a raw string, whose format each implementer decides.
 */
namespace Bridador.BaseStat
{
    //判断专题是否合法
    public interface IJudgePrecondition
    {
        bool IsLegal(string strParams);
    }
}
