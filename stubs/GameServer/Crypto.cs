// Game server stand-in: the AES wire cipher the client's Cipher (CBC) and CipherSimple (ECB) expect.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class Crypto
	{
		public static readonly byte[] Key = Convert.FromHexString("8c917553a7feadb8f9b9e82750c1f86f349d9b1f588b74e0d1efdf7ce814f725");

		static Aes Create(CipherMode mode)
		{
			Aes aes = Aes.Create();
			aes.Mode = mode;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Key;
			return aes;
		}

		// Base64 of AES-256-CBC/PKCS7 with the IV the client sent (Cipher.decrypt/encrypt).
		public static string DecryptCbc(string iv, string base64)
		{
			using (Aes aes = Create(CipherMode.CBC))
			{
				aes.IV = Encoding.UTF8.GetBytes(iv);
				byte[] data = Convert.FromBase64String(base64);
				return Encoding.UTF8.GetString(aes.DecryptCbc(data, aes.IV));
			}
		}

		public static string EncryptCbc(string iv, string text)
		{
			using (Aes aes = Create(CipherMode.CBC))
			{
				aes.IV = Encoding.UTF8.GetBytes(iv);
				return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
			}
		}

		// Base64 of AES-256-ECB/PKCS7 (CipherSimple.decrypt), for the data tables.
		public static string EncryptEcb(string text)
		{
			using (Aes aes = Create(CipherMode.ECB))
			{
				return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
			}
		}
	}
}
