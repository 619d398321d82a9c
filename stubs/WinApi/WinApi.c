/* Windows 宿主函数的替身（stand-in）：Mono 下没有 kernel32、user32、gdi32，003 以 DllImport 调用的几个函数由此
 * libWinApi.so 提供，Bridador.Survey.dll.config 把这几个库名映射到它。
 * ini 文件读写真做（节、键、缺省值、缓冲区大小与返回值同 Windows；文本为 Mono 传来的 UTF-8，路径中的 '\\' 换成 '/'）；
 * 鼠标捕获与删除 GDI 对象没有可做的事，直接返回成功。 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

/* Windows 路径转为本机路径 */
static char* LocalPath(const char* strFile)
{
    char* strPath = strdup(strFile);
    char* p;
    for (p = strPath; *p; p++)
    {
        if (*p == '\\')
            *p = '/';
    }
    return strPath;
}

/* 读整个文件（没有时为空串） */
static char* ReadAll(const char* strPath, long* pLen)
{
    FILE* fp = fopen(strPath, "rb");
    long nLen = 0;
    char* strText;
    if (fp != NULL)
    {
        fseek(fp, 0, SEEK_END);
        nLen = ftell(fp);
        fseek(fp, 0, SEEK_SET);
    }
    strText = (char*)malloc(nLen + 1);
    if (fp != NULL)
    {
        nLen = (long)fread(strText, 1, nLen, fp);
        fclose(fp);
    }
    strText[nLen] = 0;
    *pLen = nLen;
    return strText;
}

/* 去掉首尾空白后，[b, e)与str不分大小写相同 */
static int SameName(const char* b, const char* e, const char* str)
{
    size_t n;
    while (b < e && isspace((unsigned char)*b)) b++;
    while (e > b && isspace((unsigned char)e[-1])) e--;
    n = strlen(str);
    return (size_t)(e - b) == n && strncasecmp(b, str, n) == 0;
}

/* ini 中节与键的位置：nSec 节标题行后，nSecEnd 节末（下一节标题或文件尾），nLast 节中最后一个非空行之后，
 * nKey/nKeyEnd 键所在行，pVal/nVal 键的值（去掉首尾空白） */
typedef struct
{
    long nSec, nSecEnd, nLast, nKey, nKeyEnd;
    const char* pVal;
    long nVal;
} IniPos;

static void FindKey(const char* strText, long nLen, const char* strSection, const char* strKey, IniPos* pos)
{
    long i = 0;
    int bIn = 0;
    pos->nSec = pos->nKey = -1;
    pos->pVal = NULL;
    pos->nVal = 0;
    /* UTF-8 文件的 BOM */
    if (nLen >= 3 && memcmp(strText, "\xEF\xBB\xBF", 3) == 0)
        i = 3;
    while (i < nLen)
    {
        long nEnd = i, nNext;
        const char *b = strText + i, *e, *q;
        while (nEnd < nLen && strText[nEnd] != '\n') nEnd++;
        nNext = nEnd < nLen ? nEnd + 1 : nEnd;
        e = strText + nEnd;
        while (b < e && isspace((unsigned char)*b)) b++;
        while (e > b && isspace((unsigned char)e[-1])) e--;
        if (b < e && *b == '[' && (q = memchr(b, ']', e - b)) != NULL)
        {
            if (bIn)
                return;
            bIn = SameName(b + 1, q, strSection);
            if (bIn)
                pos->nSec = pos->nSecEnd = pos->nLast = nNext;
        }
        else if (bIn)
        {
            pos->nSecEnd = nNext;
            if (b < e)
                pos->nLast = nNext;
            q = memchr(b, '=', e - b);
            if (pos->nKey < 0 && strKey != NULL && q != NULL && SameName(b, q, strKey))
            {
                pos->nKey = i;
                pos->nKeyEnd = nNext;
                q++;
                while (q < e && isspace((unsigned char)*q)) q++;
                pos->pVal = q;
                pos->nVal = (long)(e - q);
            }
        }
        i = nNext;
    }
}

/* 读 strFile 中节 strSection 下键 strKey 的值到 retVal（至多 nSize-1 字节），没有时取 strDefault；返回写入的字节数 */
int GetPrivateProfileString(const char* strSection, const char* strKey, const char* strDefault, char* retVal, int nSize, const char* strFile)
{
    const char* pVal = strDefault != NULL ? strDefault : "";
    long nVal = (long)strlen(pVal), nLen;
    char *strPath, *strText;
    IniPos pos;
    if (retVal == NULL || nSize <= 0)
        return 0;
    strPath = LocalPath(strFile != NULL ? strFile : "");
    strText = ReadAll(strPath, &nLen);
    if (strSection != NULL && strKey != NULL)
    {
        FindKey(strText, nLen, strSection, strKey, &pos);
        if (pos.pVal != NULL)
        {
            pVal = pos.pVal;
            nVal = pos.nVal;
        }
    }
    if (nVal > nSize - 1)
    {
        /* 截断时不截在一个 UTF-8 字符的中间 */
        nVal = nSize - 1;
        while (nVal > 0 && ((unsigned char)pVal[nVal] & 0xC0) == 0x80) nVal--;
    }
    memmove(retVal, pVal, nVal);
    retVal[nVal] = 0;
    free(strText);
    free(strPath);
    return (int)nVal;
}

/* 写 strFile 中节 strSection 下键 strKey 的值 strValue（strValue 为 NULL 时删去该键）；没有文件、节或键时新建，
 * 成功返回非0（调用处按 long 接收） */
long WritePrivateProfileString(const char* strSection, const char* strKey, const char* strValue, const char* strFile)
{
    long nLen, nFrom, nTo;
    char *strPath, *strText, *strLine;
    const char* strHead = "";
    IniPos pos;
    FILE* fp;
    if (strSection == NULL || strKey == NULL || strFile == NULL)
        return 0;
    strPath = LocalPath(strFile);
    strText = ReadAll(strPath, &nLen);
    FindKey(strText, nLen, strSection, strKey, &pos);
    strLine = (char*)malloc(strlen(strSection) + strlen(strKey) + (strValue != NULL ? strlen(strValue) : 0) + 16);
    strLine[0] = 0;
    if (pos.nKey >= 0)
    {
        /* 改写或删去键所在行 */
        nFrom = pos.nKey;
        nTo = pos.nKeyEnd;
        if (strValue != NULL)
            sprintf(strLine, "%s=%s\r\n", strKey, strValue);
    }
    else if (strValue == NULL)
    {
        free(strLine);
        free(strText);
        free(strPath);
        return 1;
    }
    else if (pos.nSec >= 0)
    {
        /* 加在节中最后一个非空行之后 */
        nFrom = nTo = pos.nLast;
        if (nFrom > 0 && strText[nFrom - 1] != '\n')
            strHead = "\r\n";
        sprintf(strLine, "%s%s=%s\r\n", strHead, strKey, strValue);
    }
    else
    {
        /* 加新节于文件尾 */
        nFrom = nTo = nLen;
        if (nLen > 0 && strText[nLen - 1] != '\n')
            strHead = "\r\n";
        sprintf(strLine, "%s[%s]\r\n%s=%s\r\n", strHead, strSection, strKey, strValue);
    }
    fp = fopen(strPath, "wb");
    if (fp != NULL)
    {
        fwrite(strText, 1, nFrom, fp);
        fputs(strLine, fp);
        fwrite(strText + nTo, 1, nLen - nTo, fp);
        fclose(fp);
    }
    free(strLine);
    free(strText);
    free(strPath);
    return fp != NULL;
}

/* 鼠标捕获：窗口由 Mono 的 WinForms 管理，这里不用做事；返回前一个捕获窗口（没有） */
void* SetCapture(void* hWnd)
{
    return NULL;
}

int ReleaseCapture(void)
{
    return 1;
}

/* 删除 GDI 对象：Mono 的位图句柄由 libgdiplus 管理，这里不用做事 */
int DeleteObject(void* hObject)
{
    return 1;
}
