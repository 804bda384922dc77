/*
 * Encrypts and decrypts strings with AES in CBC mode and PKCS7 padding, both methods building
 * identical settings from one static key. Encryption turns UTF-8 text into ciphertext through a
 * write-mode CryptoStream over memory and Base64-encodes it. Decryption Base64-decodes and runs
 * the same pipeline backwards, so text round-trips only between these two methods.
 */
using System;
using System.Text;

using System.Security.Cryptography;
using System.IO;

/// <summary>
/// AES 256 알고리즘 사용 암호화 / 복호화 class 
/// </summary>
public class AES256Cipher
{
	/// <summary>
	/// Its UTF-8 bytes become the key, so it must stay 32 bytes long to give a 256-bit key.
	/// </summary>
	private static string XMLSecurityKey = "REPLACE_WITH_32_BYTE_SECRET_KEY!";
	
	/// <summary>
    /// AES256 Encryption
    /// </summary>
    /// <param name="Input"></param>
    /// <returns></returns>
	public static string AES_encrypt(string Input)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey);
		aes.IV = new byte[16];
		var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
		byte[] xBuff = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
			{
				byte[] xXml = Encoding.UTF8.GetBytes(Input);
				cs.Write(xXml, 0, xXml.Length);
			}
			// Read only after the CryptoStream is disposed, because disposal flushes the final
			// padded block into the memory stream.
			xBuff = ms.ToArray();
		}

		String Output = Convert.ToBase64String(xBuff);
		return Output;
	}

	/// <summary>
    /// AES256 Decryption
    /// </summary>
    /// <param name="Input"></param>
    /// <returns></returns>
	public static string AES_decrypt(string Input)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey);
		aes.IV = new byte[16];
		var decrypt = aes.CreateDecryptor();
		byte[] xBuff = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
			{
				byte[] xXml = Convert.FromBase64String(Input);
				cs.Write(xXml, 0, xXml.Length);
			}
			xBuff = ms.ToArray();
		}

		String Output = Encoding.UTF8.GetString(xBuff);
		return Output;
	}
}
