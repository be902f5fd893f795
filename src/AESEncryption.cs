/*
 * AESEncrypt turns UTF-8 text into Base64 ciphertext using AES in CBC mode with PKCS7 padding, and
 * AESDecipher reverses it. Both build a fresh cipher from the same static key and IV strings, so
 * text round-trips only when key, IV, mode and padding all match.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public class AESEncryption : MonoBehaviour
{
    //秘钥
    private static string aesKey = "YOUR_AES_KEY_16B";

    //向量
    private static string aesIv = "YOUR_AES_IV_16B!";

    /// <summary>
    /// AES加密
    /// </summary>
    /// <param name="content">明文字符串</param>
    /// <returns></returns>
    public static string AESEncrypt(string content)
    {
        // Null or empty input gives null, not an empty ciphertext.
        if (string.IsNullOrEmpty(content))
            return null;

        //UTF8编码转字节数组
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(content);

        //定义高级加密标准（AES）算法，该算法是可变密钥长度的对称密钥块密码
        RijndaelManaged rm = new RijndaelManaged();
        // Key and IV are the UTF-8 bytes of the static strings; a byte length that is not a valid
        // AES key size, or an IV other than 16 bytes, makes these setters throw.
        rm.Key = System.Text.Encoding.UTF8.GetBytes(aesKey);
        rm.IV = System.Text.Encoding.UTF8.GetBytes(aesIv);
        rm.Mode = CipherMode.CBC;
        rm.Padding = PaddingMode.PKCS7;

        // PKCS7 always adds padding, so 5 input bytes become one 16-byte block and 24 Base64
        // characters.
        ICryptoTransform cTransform = rm.CreateEncryptor();

        //加密字节数组
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        cTransform.Dispose();
        rm.Dispose();

        //BASE64编码
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// 解密AES密文
    /// </summary>
    /// <param name="content">密文字符串</param>
    /// <returns>明文字符串</returns>
    public static string AESDecipher(string content)
    {
        // Non-Base64 input throws FormatException; a wrong key or damaged data usually throws
        // CryptographicException while the padding is removed.
        if (string.IsNullOrEmpty(content))
            return null;
        //解密密文字节数组
        byte[] resultArray = Convert.FromBase64String(content);

        //定义高级加密标准（AES）算法，该算法是可变密钥长度的对称密钥块密码
        RijndaelManaged rm = new RijndaelManaged();
        rm.Key = System.Text.Encoding.UTF8.GetBytes(aesKey);
        rm.IV = System.Text.Encoding.UTF8.GetBytes(aesIv);
        rm.Mode = CipherMode.CBC;
        rm.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rm.CreateDecryptor();

        //解密
        byte[] decryptArray = cTransform.TransformFinalBlock(resultArray, 0, resultArray.Length);
        cTransform.Dispose();
        rm.Dispose();

        return UTF8Encoding.UTF8.GetString(decryptArray);
    }

}
