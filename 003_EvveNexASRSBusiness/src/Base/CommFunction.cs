/*
 * Shared static helpers for reading values from sys_config, fetching the database server's current
 * time, and reversible string encryption. Each database helper opens its own DBContext per call.
 * DESEncrypt and DESDecrypt work only as a pair, since the ciphertext carries eight inserted
 * filler characters that DESDecrypt strips before Base64 decoding.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using EvveNex.ASRS.DAL;

namespace EvveNex.ASRS.Business.Base
{
    public class CommFunction
    {    
        /// <summary>
        /// 根据配置项编号获取配置项值
        /// </summary>
        /// <param name="code">配置项编码</param>
        /// <returns></returns>
        public static string GetConFig(string code)
        {
            DBContext context = new DBContext();
            string strSql = string.Format(@"select fi.config_value from sys_config fi where fi.code='{0}' ",code.EscapeSql());
            // SingleOrDefault gives null when no sys_config row has this code and throws when the
            // code occurs more than once.
            string strResult = context.Database.SqlQuery<string>(strSql).SingleOrDefault();
            return strResult;
        }

        /// <summary>
        /// 根据配置项编号获取配置项描述
        /// </summary>
        /// <param name="code">配置项编码</param>
        /// <returns></returns>
        public static string GetConFigDesc(string code)
        {
            DBContext context = new DBContext();
            string strSql = string.Format(@"select fi.config_desc from sys_config fi where fi.code='{0}' ", code.EscapeSql());
            string strResult = context.Database.SqlQuery<string>(strSql).SingleOrDefault();
            return strResult;
        }

        /// <summary>
        /// 获取当前SQL数据库数据
        /// </summary>
        /// <param name="sFormat">时间格式yyyy-MM-dd HH:mm:ss</param>
        /// <returns></returns>
        public static string GetDBDateTime(string sFormat)//sFormat:(yyyy-MM-dd HH:mm:ss)
        {
            string nowTime = string.Empty;
            try
            {
                DBContext context = new DBContext();
                string strSql = " select getdate() ";
                nowTime = string.Empty;
                // A DateTime result is boxed, so obj is never null; an empty result would give
                // DateTime.MinValue, and any database or format error is swallowed, leaving an
                // empty string.
                object obj = context.Database.SqlQuery<DateTime>(strSql).SingleOrDefault();
                if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                {
                    nowTime = ((DateTime)obj).ToString(sFormat);
                }
            }
            catch (Exception)
            {
            }

            return nowTime;
        }

        /// <summary>
        /// Des加密方法
        /// </summary>
        /// <param name="encryptStr"></param>
        /// <returns></returns>
        public static string DESEncrypt(string encryptStr)
        {
            string mKey = "CHANGEME";
            string mIV = "CHANGEME";
            // DES needs an 8-byte key and IV; the first 8 characters give 8 bytes only when each
            // is single-byte in UTF-8, and a shorter string makes Substring throw.
            mKey = mKey.Substring(0, 8);
            mIV = mIV.Substring(0, 8);
            System.Security.Cryptography.SymmetricAlgorithm mCryptoService = new System.Security.Cryptography.DESCryptoServiceProvider();
            mCryptoService.Key = System.Text.Encoding.UTF8.GetBytes(mKey);
            mCryptoService.IV = System.Text.Encoding.UTF8.GetBytes(mIV);

            System.Security.Cryptography.ICryptoTransform ct = mCryptoService.CreateEncryptor();
            byte[] byt = System.Text.Encoding.UTF8.GetBytes(encryptStr);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            //在密文中间随机插入8个字符
            string strResult = Convert.ToBase64String(ms.ToArray());
            Random ran = new Random();
            for (int i = 0; i < 8; i++) {
                // Next(36) yields 0 to 35, so each filler is a character from 'A' (65) to 'd'
                // (100), a range that also holds some punctuation.
                int ranNunber = ran.Next(36);
                char letterOrDigital = Convert.ToChar(ranNunber + 65);
                 
                // Each insertion goes at index 2i+1 of the growing string, so fillers land at odd
                // positions 1, 3, ..., 15: "abcdefgh..." becomes "aXbXcXdXeXfXgXhX..." with X a
                // filler. Base64 of a DES block is at least 12 characters, so the substrings stay
                // in range.
                strResult = strResult.Substring(0,2*i+1) + letterOrDigital.ToString() + strResult.Substring(2*i+1);
            }
            return strResult;
        }

        /// <summary>
        /// Des解密方法
        /// </summary>
        /// <param name="encryptedValue"></param>
        /// <returns></returns>
        public static string DESDecrypt(string encryptedValue)
        {
            string temp = encryptedValue;
            // Null input throws here because Length is read before the try; inputs under 16
            // characters return an empty string.
            if (temp.Length < 16) return "";   //添加代码验证16位字符长度
            for (int i = 0; i < 8; i++) {
                // Removing index i+1 on each pass undoes the insertions. After pass i the first
                // i+1 original characters are contiguous, so the next filler sits at i+1. Example:
                // "aXbXcX..." loses X at 1, then at 2, then at 3.
                temp = temp.Substring(0, i+1) + temp.Substring(i+2);
            }
            encryptedValue = temp;

            string mKey = "CHANGEME";
            string mIV = "CHANGEME";
            mKey = mKey.Substring(0, 8);
            mIV = mIV.Substring(0, 8);

            try
            {
                System.Security.Cryptography.SymmetricAlgorithm mCryptoService = new System.Security.Cryptography.DESCryptoServiceProvider();
                mCryptoService.Key = System.Text.Encoding.UTF8.GetBytes(mKey);
                mCryptoService.IV = System.Text.Encoding.UTF8.GetBytes(mIV);
                System.Security.Cryptography.ICryptoTransform ct = mCryptoService.CreateDecryptor();
                byte[] byt = Convert.FromBase64String(encryptedValue);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                // Bad Base64, wrong padding or any other decryption failure returns an empty
                // string, the same as too-short input.
                return "";
            }
        }
    }
}
