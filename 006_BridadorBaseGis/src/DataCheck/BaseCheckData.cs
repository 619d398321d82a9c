namespace Bridador.DataCheck
{
    public class BaseCheckData
    {
        public BaseCheckData(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode, string strErrLevel)
        {
        }
    }
}
