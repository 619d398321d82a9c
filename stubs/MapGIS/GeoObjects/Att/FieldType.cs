// Stand-in for MapGIS: attribute field types.
namespace MapGIS.GeoObjects.Att
{
    public enum FieldType
    {
        Unknown = 0,
        Str = 1,
        Short = 2,
        Long = 3,
        Int64 = 4,
        Float = 5,
        Double = 6,
        Date = 7,
        Time = 8,
        DateTime = 9,
        Blob = 10,
        Bool = 11,
        Byte = 12,
        FldStr = Str,
        Int = 13,
        String = Str,
        Text = Str,
        FldDouble = Double,
        Char = Str,
        FldLong = Long,
        dbChar = Str,
        eFldTypeChar = Str,
        SmallInt = Short,
        fldUnknown = Unknown,
        enumFldTInteger32 = Long,
        FldTypeSTRING = Str,
        FldTypeFIXPOINT = Long,
        FldFloat = Float,
        zString = Str,
        Null = Unknown,
        dbDouble = Double,
        eFldDouble = Double,
        fldBinary = Blob,
        fldBlob = 14,
        FLD_TYPE_INTEGER32 = Long,
        fldINT64 = Long,
        FldByte = Byte,
        Int32 = Long,
        Real = 15,
        FieldTypeStr = Str,
        FldShort = Short,
        FldInt64 = 16,
        FldDate = Date,
        dbfChar = Str,
        FieldTypeFloat = Float,
        FieldTypeDouble = Double,
        attChar = Str,
        eFldChar = Str,
        fldByte = Byte,
        fldBool = Bool,
        fldTime = Time,
        fldTimeStamp = DateTime,
        fldField_FILE_AOI_MOD = 17,
        fldField_FILE_ATT_MOD = 18,
        fldField_FILE_LNK_MOD = 19,
        fldField_FILE_PNT_MOD = 20,
        fldField_FILE_PRJ_ADD = 21,
        fldField_FILE_SFC_ADD = 22,
        fldField_FILE_TXT_MOD = 23,
        fldField_NT_FILE_ADDR = 24,
        fldStr = Str,
        fldFloat = Float,
        fldDouble = Double,
        fldDate = Date,
        atString = Str,
        fldSTRING = Str,
        dbString = Str,
        Int16 = Short,
        dAtt_String = Str,
        INT16 = 25,
        Boolean = 26,
        Decimal = 27,
        FldNumeric = 28,
        WBMPGIF = Blob,
        unknown = Unknown,
        FldTypeDOUBLE = Double,
        FldTypeFLOAT = Float,
        FldTypeINT32 = 29,
        FldTypeINT64 = 30,
        FldTypeINT16 = Short,
        FldTypeLOGIC = Bool,
        FldTypeInt = Str,
        FldTypeString = Str,
        enumFldVARCHAR = Str,
        enumFldLONGVARCHAR = Long,
        FloatType = Float,
        DoubleType = Double,
        ComplexType = Unknown,
        BlobType = Blob,
        CharType = Str,
        ByteType = Byte,
        UByteType = 31,
        ShortType = Short,
        enumFldTypeFloat = Float,
        enumFldTypeDouble = Double,
        chartype = Str,
        fldShort = Short,
        fldLong = Long,
        fldInt64 = 32,
        fldNumeric = 33,
        fldDOUBLE = Double,
        FldChar = Str,
        dtString = Str,
        dtInt = Long,
        FldBit = Bool,
        FldInt = Long,
        FldSmallInt = Short,
        dbLong = Long,
        dbLongbinary = Blob,
        dbRecnum = Long,
        dbFloat = Float,
        dbSingle = Float,
        /// <summary>用户自定义数据：排在各种存储类型之后（调用者不写此类型起的字段）</summary>
        USData = 100,
        ftInt = Long,
        ftFloat = Float,
        FieldTypeFlt = Float,
        dbfInt32 = Long,
        dbfFloat = Float,
        FT_LONG = Long,
        FloatSingle = Float,
        FLD_STRING = Str,
        AttChar = Str,
        FldTypeText = Str,
        FldTypeDate = Date,
        FldTypeTime = Time,
        TCHAR = Str,
        SByte = Byte,
        enumFldTypeL = Long,
        Doub = 34,
        Varchar = Str,
        Varbin = Blob,
        enumMapGISFieldTypeStr = Str,
        enumMapGISFieldTypeDouble = Double,
        enumMapGISFieldTypeInt = Str,
        enumMapGISFieldTypeLong = Long,
        FieldTypeBlob = Blob,
        Short1 = Short,
        Long1 = Long,
        FieldText = Str,
        FieldDATETIME = DateTime,
        FTDate = Date,
        FTTime = Time,
        FTByte = Byte,
        FTInteger = Long,
        FTSmallint = Short,
        FTLong = Long,
        FTVarchar = Str,
        enumFldTString = Str,
        enumFldTypeChar = Str,
        TimeStamp = DateTime,
        Http = Blob,
        Macro = Blob,
        Picture = Blob,
        Word = Long,
        WYLink = Blob,
        WideText = 35,
        ShortText = 36,
        Money = 37,
        HTML = 38,
        WAV = 39,
        JPEG = 40,
        OLE = 41,
        AU = 42,
        AVI = 43,
        BMPGIF = 44,
        TIFF = 45,
        Unknow = Unknown,
        EChar = 46,
        WChar = 47,
        Decimal2 = 48,
        Decimal3 = 49,
        Decimal4 = 50,
        Decimal5 = 51,
        Decimal6 = 52,
        Decimal7 = 53,
        Decimal8 = 54,
        Float2 = 55,
        Float3 = 56,
        Float4 = 57,
    }

    /// <summary>Same-meaning enum values mapped to one.</summary>
    internal static class FieldKind
    {
        internal static FieldType Canon(FieldType v)
        {
            switch (v)
            {
            case FieldType.Int:
                return FieldType.Long;
            case FieldType.fldBlob:
                return FieldType.Blob;
            case FieldType.Real:
                return FieldType.Float;
            case FieldType.FldInt64:
                return FieldType.Long;
            case FieldType.fldField_FILE_AOI_MOD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_ATT_MOD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_LNK_MOD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_PNT_MOD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_PRJ_ADD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_SFC_ADD:
                return FieldType.Blob;
            case FieldType.fldField_FILE_TXT_MOD:
                return FieldType.Blob;
            case FieldType.fldField_NT_FILE_ADDR:
                return FieldType.Blob;
            case FieldType.INT16:
                return FieldType.Short;
            case FieldType.Boolean:
                return FieldType.Blob;
            case FieldType.Decimal:
                return FieldType.Double;
            case FieldType.FldNumeric:
                return FieldType.Double;
            case FieldType.FldTypeINT32:
                return FieldType.Long;
            case FieldType.FldTypeINT64:
                return FieldType.Long;
            case FieldType.UByteType:
                return FieldType.Byte;
            case FieldType.fldInt64:
                return FieldType.Long;
            case FieldType.fldNumeric:
                return FieldType.Double;
            case FieldType.Doub:
                return FieldType.Double;
            case FieldType.WideText:
                return FieldType.Str;
            case FieldType.ShortText:
                return FieldType.Short;
            case FieldType.Money:
                return FieldType.Double;
            case FieldType.HTML:
                return FieldType.Blob;
            case FieldType.WAV:
                return FieldType.Blob;
            case FieldType.JPEG:
                return FieldType.Blob;
            case FieldType.OLE:
                return FieldType.Blob;
            case FieldType.AU:
                return FieldType.Blob;
            case FieldType.AVI:
                return FieldType.Blob;
            case FieldType.BMPGIF:
                return FieldType.Blob;
            case FieldType.TIFF:
                return FieldType.Blob;
            case FieldType.EChar:
                return FieldType.Str;
            case FieldType.WChar:
                return FieldType.Str;
            case FieldType.Decimal2:
                return FieldType.Double;
            case FieldType.Decimal3:
                return FieldType.Double;
            case FieldType.Decimal4:
                return FieldType.Double;
            case FieldType.Decimal5:
                return FieldType.Double;
            case FieldType.Decimal6:
                return FieldType.Double;
            case FieldType.Decimal7:
                return FieldType.Double;
            case FieldType.Decimal8:
                return FieldType.Double;
            case FieldType.Float2:
                return FieldType.Float;
            case FieldType.Float3:
                return FieldType.Float;
            case FieldType.Float4:
                return FieldType.Float;
            }
            return v;
        }
    }
}
