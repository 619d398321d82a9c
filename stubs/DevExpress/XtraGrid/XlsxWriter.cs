// Stand-in for DevExpress: writes a table of texts as a one-sheet xlsx workbook (for the grid's export).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace DevExpress.XtraGrid
{
    internal static class XlsxWriter
    {
        public static void Write(string strPath, List<string[]> lstRows)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            foreach (string[] row in lstRows)
            {
                sb.Append("<row>");
                // Every cell is written as an inline string with no formatting, so numbers and
                // dates land in the sheet as text, unlike the DevExpress grid export, which keeps
                // cell types.
                foreach (string s in row) sb.Append("<c t=\"inlineStr\"><is><t>").Append(SecurityElement.Escape(s ?? "")).Append("</t></is></c>");
                sb.Append("</row>");
            }
            sb.Append("</sheetData></worksheet>");
            if (File.Exists(strPath)) File.Delete(strPath);
            using (ZipArchive zip = ZipFile.Open(strPath, ZipArchiveMode.Create))
            {
                Add(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Add(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Add(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Add(zip, "xl/worksheets/sheet1.xml", sb.ToString());
            }
        }

        private static void Add(ZipArchive zip, string strName, string strXml)
        {
            using (StreamWriter sw = new StreamWriter(zip.CreateEntry(strName).Open(), new UTF8Encoding(false)))
            {
                sw.Write(strXml);
            }
        }
    }
}
