/*
 * Encrypts and decrypts UTF-8 strings with one shared Rijndael instance in CBC mode with PKCS7
 * padding and a fixed 256-bit key, and exchanges the ciphertext as Base64. Either method opens the
 * instance lazily, and close drops it. Each call writes the caller's IV into the instance before
 * building its transform, so decryption needs the same IV that encryption used.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

namespace com.quaretra.project.client {
	public static class Cipher {
		
		static Rijndael cryptoAlg = null;
		
		public static void open() {
			cryptoAlg = Rijndael.Create();
			cryptoAlg.Mode = CipherMode.CBC;
			cryptoAlg.Padding = PaddingMode.PKCS7;
			
			cryptoAlg.BlockSize = 128;
			cryptoAlg.KeySize = 256;
			cryptoAlg.Key = Convert.FromHexString("8c917553a7feadb8f9b9e82750c1f86f349d9b1f588b74e0d1efdf7ce814f725");
		}
		public static void close() {
			cryptoAlg = null;
		}

		public static string encrypt(byte[] iv, string data) {
			if(cryptoAlg == null) open();
			// The IV must be 16 bytes to match the 128-bit block, or setting it throws.
			cryptoAlg.IV = iv;

			byte[] bytes;
			using(MemoryStream cipherStream = new MemoryStream())
			{
				using(CryptoStream cryptoStream = new CryptoStream(cipherStream, cryptoAlg.CreateEncryptor() , CryptoStreamMode.Write))
				{
					byte[] bytes2 = Encoding.UTF8.GetBytes(data);
					cryptoStream.Write(bytes2, 0, bytes2.Length);
				}
				// Disposing the CryptoStream first flushes the padded final block: a 5-byte string
				// becomes 16 bytes, which is 24 Base64 characters.
				bytes = cipherStream.ToArray();
			}
			return Convert.ToBase64String(bytes);
		}

		public static string decrypt(byte[] iv, string data) {
			if(cryptoAlg == null) open();
			cryptoAlg.IV = iv;

			// Base64 decoding sits outside the try, so malformed text throws to the caller, while
			// decryption errors inside are logged and give null.
			byte[] bytes = Convert.FromBase64String(data);
			byte[] decryptBytes = null;
			try
			{
				using(MemoryStream cipherStream	= new MemoryStream())
				{
					using(CryptoStream  cryptoStream   = new CryptoStream(cipherStream, cryptoAlg.CreateDecryptor() , CryptoStreamMode.Write))
					{
						cryptoStream.Write(bytes,0,bytes.Length);
					}
					decryptBytes= cipherStream.ToArray();
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogWarning (e);
			}

			if(decryptBytes != null)
				return Encoding.UTF8.GetString(decryptBytes);
			return null;
		}
	}
}
