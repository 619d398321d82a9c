/*
 * Checks that the map's administrative-region and land-parcel layers belong to the region in a
 * license code, and ends the process when they don't. BridadorSysIsLicense subscribes once to the
 * document view event. BridadorDataLicense hands both layers to the CheckLic routines.
 * LndyunDataLicense instead samples one random code from each layer through GetRandomValue and
 * compares it with m_strCode through IsCheckOK. On a mismatch, GetMessage decrypts a stored
 * message with the DES helpers, shows it and kills the process.
 */
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Linq;
using MapGIS.GeoObjects.Att;
namespace Bridador.Survey
{
   public partial class BaseLicense
    {     

        #region 授权OA数据库

        /// <summary>
        /// m_IsLicenseData makes this idempotent, so repeated calls attach the handler only once
        /// instead of stacking duplicate subscriptions.
        /// </summary>
        public static void BridadorSysIsLicense()
        {
            if (!m_IsLicenseData)
            {
                Bridador.BaseDC.BridadorDocOperator.AfterViewData += new Bridador.BaseDC.BridadorDocOperator.AfterViewDataHander(BridadorDocOperator_AfterViewData);
                m_IsLicenseData = true;
            }
        }
        private static bool m_IsLicenseData = false;
        /// <summary>
        /// The body is empty, so raising AfterViewData runs no check through this handler.
        /// </summary>
        private static void BridadorDocOperator_AfterViewData(Bridador.BaseDC.ViewDataInfo viewDataInfo)
        {
        }
        public static void BridadorDataLicense()
        {
            Bridador.BaseGisOper.CheckLic.Land_CheckMainSubCode(74449920u, (uint)65536);
            MapGIS.GeoDataBase.SFeatureCls sfclsXzq= Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), "行政区", true);
            MapGIS.GeoDataBase.SFeatureCls sfclsDlTb = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), "地类图斑", true);
            // Both layers are checked under the same system name: the region layer on 行政区代码 and
            // the parcel layer on 座落单位代码.
            Bridador.BaseGisOper.CheckLic.Land_SubSysLicenseCorDataNC("MapGIS第三次国土调查数据库建库系统",sfclsXzq,"行政区代码");
            Bridador.BaseGisOper.CheckLic.Land_SubSysLicenseCorDataNC("MapGIS第三次国土调查数据库建库系统",sfclsDlTb, "座落单位代码");
        }
        private static bool m_IsCode = false;

        private static void LndyunDataLicense()
        {
            // m_strCode is read right after this call, so BridadorGetCode must run first.
            BridadorGetCode();
            // Without a code there is nothing to compare against, so no layer is checked.
            if (string.IsNullOrWhiteSpace(m_strCode))
                return;
            MapGIS.GeoDataBase.SFeatureCls sfclsXzq = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), "行政区", true);
            MapGIS.GeoDataBase.SFeatureCls sfclsDlTb = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(), "地类图斑", true);
            // The method stops here only when both layers are missing or empty; if either has
            // rows, that layer is checked on its own.
            if ((sfclsXzq == null || sfclsXzq.Count <= 0) && (sfclsDlTb == null || sfclsDlTb.Count <= 0))
                return;
            // GetMessage kills the process, so if the region layer fails, the parcel layer is
            // never tested.
            if (sfclsXzq != null && sfclsXzq.Count > 0 && !IsCheckOK(m_strCode, GetRandomValue(sfclsXzq, "行政区代码")))
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("行政区验证不通过,加密县级代码{0}", m_strCode));
                GetMessage();
            }
            if (sfclsDlTb != null && sfclsDlTb.Count > 0 && !IsCheckOK(m_strCode, GetRandomValue(sfclsDlTb, "座落单位代码")))
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("地类图斑验证不通过,加密县级代码{0}", m_strCode));
                GetMessage();
            }
        }

        /// <summary>
        /// The zero pattern of the six-character license code picks the level. For 330000, chars
        /// 2–5 are 0000, so only the first two data chars must match (330102 passes). For 330100,
        /// chars 4–5 are 00, so the first four must match (330102 passes). For 330102, the sampled
        /// code must be equal.
        /// </summary>
        private static bool IsCheckOK(string strCode, string strCodeRandom)
        {
            if (string.IsNullOrEmpty(strCodeRandom))
                return false;
            // Codes under six characters fail, which also keeps the Substring calls below in
            // range.
            if (strCode.Length < 6)
                return false;
            string strde33 = strCode.Substring(4, 2);
            string strde11 = strCode.Substring(2, 4);
            if (strde11 == "0000")
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("省级系统:包{0},数据{1}", strCode, strCodeRandom));
                return (strCodeRandom.Substring(0, 2) + strde11) == strCode;
            }
            else if (strde33 == "00")
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("市级系统:包{0},数据{1}", strCode, strCodeRandom));
                return (strCodeRandom.Substring(0, 4) + strde33) == strCode;
            }
            else
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("县级系统:包{0},数据{1}", strCode, strCodeRandom));

                return strCode == strCodeRandom;
            }

        }

        /// <summary>
        /// Returns the first six characters of one randomly chosen row's field value, or "" when
        /// the layer, field or a usable value is absent.
        /// </summary>
        private static string GetRandomValue(MapGIS.GeoDataBase.SFeatureCls sfcls, string strFldName)
        {
            string strValue = "";
            if (sfcls == null || string.IsNullOrWhiteSpace(strFldName))
                return "";
            int iFldIndex = sfcls.Fields.IndexOf(strFldName);
            if (iFldIndex < 0)
                return "";
            //先获取所有数据值
            Dictionary<int, string> dicResult = new Dictionary<int, string>();
            MapGIS.GeoDataBase.QueryDef qDef = new MapGIS.GeoDataBase.QueryDef();
            qDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorReadonly;
            MapGIS.GeoDataBase.RecordSet recordSet = sfcls.Select(qDef);
            MapGIS.GeoObjects.Att.Record attRecord = null;
            int iCount = 0;
            // Every row is read into dicResult, keyed from 1 upward in read order.
            for (bool bMoved = recordSet.MoveFirst(); bMoved != recordSet.IsBOF && bMoved != recordSet.IsEOF; bMoved = recordSet.MoveNext())
            {
                iCount++;
                attRecord = recordSet.Att;
                string strTest = attRecord.GetFldToStr(iFldIndex);
                dicResult.Add(iCount, strTest);
            }
            if (iCount > 0)
            {
                //产生随机数，如果该数据不存在，则为空
                Random ran = new Random();
                // The upper bound of Random.Next is exclusive, so with 5 rows the index is 1 to 4;
                // with one row, Next(1,1) returns 1.
                int iRndom = ran.Next(1, iCount);
                if (dicResult.ContainsKey(iRndom))
                {
                    strValue = dicResult[iRndom];
                    // Values shorter than six characters become "", which IsCheckOK treats as a
                    // failure.
                    if (strValue.Length >= 6)
                        strValue = strValue.Substring(0, 6);
                    else
                        strValue = "";
                }
            }
            qDef.Dispose();
            recordSet.Dispose();
            return strValue;
        }
        private static void GetMessage()
        {
            string strResoucure = Decrypt(StrMessage);
            DevExpress.XtraEditors.XtraMessageBox.Show(strResoucure);
            // The process ends as soon as the message box is closed, without any cleanup.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private static string m_strCode = "";

        #region 注册码验证
        /// <summary>
        ///DES加密
        /// </summary>
        /// <param name="str">待加密字符</param>
        /// <returns></returns>
        private static string Encrypt(string str)
        {
            System.Security.Cryptography.DESCryptoServiceProvider tds = new System.Security.Cryptography.DESCryptoServiceProvider();
            // The key string's UTF-16 bytes serve as both the DES key and the IV, so they must
            // total the 8 bytes DES requires.
            byte[] pref_key = ASCIIEncoding.Unicode.GetBytes(encryptKey); //字符串转为字节数组
            byte[] datanya = ASCIIEncoding.Unicode.GetBytes(str);
            MemoryStream Ms = new MemoryStream();
            System.Security.Cryptography.CryptoStream tfs = new System.Security.Cryptography.CryptoStream(Ms, tds.CreateEncryptor(pref_key, pref_key), System.Security.Cryptography.CryptoStreamMode.Write);
            tfs.Write(datanya, 0, datanya.Length);
            tfs.FlushFinalBlock();//被加密的文件不一定都是8位，而DES加密规定必须是8位，所以必须加次方法从而强制加密成8位
            return Convert.ToBase64String(Ms.ToArray());//将加密的字节数组转为一个Base64字符串
        }
        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="str">待解密字符</param>
        /// <returns></returns>
        private static string Decrypt(string str)
        {
            System.Security.Cryptography.DESCryptoServiceProvider tds = new System.Security.Cryptography.DESCryptoServiceProvider();
            byte[] pref_key = ASCIIEncoding.Unicode.GetBytes(encryptKey); //字符串转为字节数组
            // Input must be Base64 text produced by Encrypt with the same key; otherwise
            // FromBase64String or FlushFinalBlock can throw.
            byte[] datanya = Convert.FromBase64String(str);
            MemoryStream Ms = new MemoryStream();
            System.Security.Cryptography.CryptoStream tfs = new System.Security.Cryptography.CryptoStream(Ms, tds.CreateDecryptor(pref_key, pref_key), System.Security.Cryptography.CryptoStreamMode.Write);
            tfs.Write(datanya, 0, datanya.Length);
            tfs.FlushFinalBlock();
            // Decoding with Unicode mirrors the encoding used in Encrypt, so the original text is
            // restored.
            return System.Text.Encoding.Unicode.GetString(Ms.ToArray());//加密是使用Unicode编码方式的对应
        }

        private static string encryptKey = "KEY0";//加密密钥

        /// <summary>
        /// Ciphertext of the text GetMessage shows; it is decrypted only when a check fails.
        /// </summary>
        private static string StrMessage = "H8MGwr/GOuKRcF5TwQxzOxdfxv02lgRgSm+baEC9aRM5+utPkEMn9+WTaVvFcfOxCxF3wyVtHDDxJfdick9fHK9Zf/EtHTlG";
        #endregion
        #endregion
    }
}
