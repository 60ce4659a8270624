/*
 * Encrypts and decrypts UTF-8 strings as Base64 with Rijndael in ECB mode with PKCS7 padding. It
 * uses either a lazily opened shared instance with a fixed key or a fresh instance that Ceate
 * builds from a caller's key. With no IV, the same text and key always give the same output.
 * encryptAsync and decryptAsync take transforms from the shared instance on the calling thread,
 * run the work on a new thread and report through an Async handle whose Progress steps toward 1,
 * with an optional callback at the end.
 */
namespace com.quaretra.project.client {

using System;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CipherSimple {
	
	private static Rijndael cryptoAlg = null;
	
	public static void open() {
		cryptoAlg = Rijndael.Create();
		cryptoAlg.Mode = CipherMode.ECB;
		cryptoAlg.Padding = PaddingMode.PKCS7;
		
		cryptoAlg.BlockSize = 128;
		cryptoAlg.KeySize = 256;
		cryptoAlg.Key = Convert.FromHexString("8c917553a7feadb8f9b9e82750c1f86f349d9b1f588b74e0d1efdf7ce814f725");
	}

	/// <summary>
	/// Builds a separate instance that never touches cryptoAlg. The key must be a legal Rijndael
	/// length of 16, 24 or 32 bytes, and a shorter legal key replaces the 256-bit size set just
	/// before.
	/// </summary>
	public static Rijndael Ceate(byte[] key) {
		Rijndael algo = Rijndael.Create();
		algo.Mode = CipherMode.ECB;
		algo.Padding = PaddingMode.PKCS7;
		
		algo.BlockSize = 128;
		algo.KeySize = 256;
		algo.Key = key;
		return algo;
	}

	public static void close() {
		cryptoAlg = null;
	}

	public static string encrypt(string data, ICryptoTransform transform = null) {

		if(cryptoAlg == null)
			open();

		byte[] bytes;
		using(MemoryStream cipherStream = new MemoryStream())
		{
			// A supplied transform is used as given; otherwise a new encryptor comes from the
			// shared instance.
			if(transform == null)
				transform = createEncryptor();
			
			using(CryptoStream cryptoStream = new CryptoStream(cipherStream, transform , CryptoStreamMode.Write))
			{
				byte[] bytes2 = Encoding.UTF8.GetBytes(data);
				cryptoStream.Write(bytes2, 0, bytes2.Length);	
			}
			// Read after the CryptoStream is disposed, so the padded final block is included.
			bytes = cipherStream.ToArray();
		}
		return Convert.ToBase64String(bytes);
	}

	public static string decrypt(string data, ICryptoTransform transform = null) {
		
		if(cryptoAlg == null)
			open();
		
		// Decoding sits before the try, so bad Base64 throws instead of returning null.
		byte[] bytes = Convert.FromBase64String(data);
		byte[] decryptBytes = null;
		try
		{
			using(MemoryStream cipherStream	= new MemoryStream())
			{
				if(transform == null)
					transform = createDecryptor();

				using(CryptoStream  cryptoStream   = new CryptoStream(cipherStream, transform , CryptoStreamMode.Write))
				{
					cryptoStream.Write(bytes,0,bytes.Length);
				}
				decryptBytes = cipherStream.ToArray();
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
	
	
	public static string encrypt(string data, byte[] customKey){

		byte[] bytes;
		using(MemoryStream cipherStream = new MemoryStream())
		{
			// A new instance is built on every call; a key of illegal length throws here, outside
			// any try.
			var decryptor = Ceate(customKey);
			ICryptoTransform transform = decryptor.CreateEncryptor();
			
			using(CryptoStream cryptoStream = new CryptoStream(cipherStream, transform , CryptoStreamMode.Write))
			{
				byte[] bytes2 = Encoding.UTF8.GetBytes(data);
				cryptoStream.Write(bytes2, 0, bytes2.Length);	
			}
			bytes = cipherStream.ToArray();
		}
		return Convert.ToBase64String(bytes);
	}

	public static string decrypt(byte[] data, byte[] customKey){
		var bytes = data;
		byte[] decryptBytes = null;
		try
		{
			using(MemoryStream cipherStream	= new MemoryStream())
			{
				// Here Ceate is inside the try, so an illegal key length is logged and gives null.
				var decryptor = Ceate(customKey);
				ICryptoTransform transform = decryptor.CreateDecryptor();
				
				using(CryptoStream  cryptoStream   = new CryptoStream(cipherStream, transform , CryptoStreamMode.Write))
				{
					cryptoStream.Write(bytes,0,bytes.Length);
				}
				decryptBytes = cipherStream.ToArray();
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

	public static string decryptForBase64(string base64Str, byte[] customKey){
		// A FormatException from bad Base64 escapes, because decoding runs before decrypt's try.
		return decrypt(Convert.FromBase64String(base64Str), customKey);
	}

	/// <summary>
	/// Shared between the worker and the caller. Progress reaches 1 on success, cancellation and
	/// failure alike, so check Result and Except. Result stays null on cancellation, and only the
	/// decrypt worker sets Except.
	/// </summary>
	public sealed class Async {
		public Ext.Async.CancellableSignal Signal;
		public float Progress;
		public Thread Thread;
		public String Result;
		public Exception Except;
	}
	
	/// <summary>
	/// Bundles the inputs for a worker thread, since ParameterizedThreadStart takes a single
	/// object.
	/// </summary>
	private sealed class Param {
		public String data;
		public ICryptoTransform transform;
		public Action<String, Exception> callback;
		public Async a;
	}

	/// <summary>
	/// Worker body for encryptAsync: a cancel seen at any checkpoint sets Progress to 1 and returns
	/// without calling the callback.
	/// </summary>
	static ParameterizedThreadStart encryptAsync_ = (p) => {
		var p2 = (Param)p;
		var async = p2.a;
		byte[] bytes;
		using(MemoryStream cipherStream = new MemoryStream())
		{
			async.Progress = 0.1f;
			if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
				async.Progress = 1;
				return;
			}
			using(CryptoStream cryptoStream = new CryptoStream(cipherStream, p2.transform , CryptoStreamMode.Write))
			{
				async.Progress = 0.2f;

				if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
					async.Progress = 1;
					return;
				}
				
				byte[] bytes2 = Encoding.UTF8.GetBytes(p2.data);
				async.Progress = 0.4f;

				if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
					async.Progress = 1;
					return;
				}
				
				cryptoStream.Write(bytes2, 0, bytes2.Length);
				async.Progress = 0.6f;
				
				if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
					async.Progress = 1;
					return;
				}
			}
			bytes = cipherStream.ToArray();

			async.Progress = 0.8f;

			if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
				async.Progress = 1;
				return;
			}
		}
		async.Result = Convert.ToBase64String(bytes);
		async.Progress = 1;

		// A cancel that arrives after Result is set still suppresses the callback, though Result
		// keeps the text.
		if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
			async.Progress = 1;
			return;
		}

		// The callback runs on this worker thread, not Unity's main thread, and Except is always
		// null on this path.
		if(p2.callback != null)
			p2.callback(async.Result, async.Except);
	};
	
	public static Async encryptAsync(Ext.Async.CancellableSignal signal, string data_, Action<String, Exception> callback = null) {
		
		if(cryptoAlg == null)
			open();


		var encryptAsyncParam = new Param();
		encryptAsyncParam.data = data_;
		// The transform is built here on the calling thread, so the worker never reads cryptoAlg.
		encryptAsyncParam.transform = createEncryptor();
		encryptAsyncParam.callback = callback;
		encryptAsyncParam.a = new Async();
		
		encryptAsyncParam.a.Signal = signal;
		encryptAsyncParam.a.Thread = new Thread(encryptAsync_);
		encryptAsyncParam.a.Thread.Priority = System.Threading.ThreadPriority.Highest;

		// Returns as soon as the thread starts; Async.Thread can be joined to wait for it.
		encryptAsyncParam.a.Thread.Start(encryptAsyncParam);
		
		return encryptAsyncParam.a;
	}

	static ParameterizedThreadStart decryptAsync_ = (p) => {
		var p2 = (Param)p;
		var async = p2.a;
		// This runs before the try, so malformed Base64 ends the thread without setting Except or
		// calling back.
		var bytes = Convert.FromBase64String(p2.data);
		async.Progress = 0.2f;
		
		if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
			async.Progress = 1;
			return;
		}
		
		byte[] decryptBytes = null;
		try
		{
			using(MemoryStream cipherStream	= new MemoryStream())
			{
				async.Progress = 0.3f;
				
				if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
					async.Progress = 1;
					return;
				}
				
				using(CryptoStream  cryptoStream   = new CryptoStream(cipherStream, p2.transform , CryptoStreamMode.Write))
				{
					async.Progress = 0.4f;
					
					if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
						async.Progress = 1;
						return;
					}
					
					cryptoStream.Write(bytes,0,bytes.Length);
					
					async.Progress = 0.6f;
					
					if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
						async.Progress = 1;
						return;
					}
				}
				decryptBytes = cipherStream.ToArray();
				
				async.Progress = 0.8f;
				
				if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
					async.Progress = 1;
					return;
				}
			}	
		}
		catch(Exception e)
		{
			// Failure path: Result stays null, and the callback gets the exception unless a cancel
			// is seen.
			async.Except = e;
			async.Progress = 1;
			if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
				async.Progress = 1;
				return;
			}

			if(p2.callback != null)
				p2.callback(async.Result, async.Except);
			return;
		}
		
		async.Result = Encoding.UTF8.GetString(decryptBytes);
		async.Progress = 1;
		
		if(Ext.Async.CancellableSignal.IsCanceled(async.Signal)){
			async.Progress = 1;
			return;
		}

		if(p2.callback != null)
			p2.callback(async.Result, async.Except);
	};

	public static Async decryptAsync(Ext.Async.CancellableSignal signal, string data_, Action<String, Exception> callback = null) {
		
		if(cryptoAlg == null)
			open();
		
		var decryptAsyncParam = new Param();
		decryptAsyncParam.data = data_;
		decryptAsyncParam.transform = createDecryptor();
		decryptAsyncParam.callback = callback;
		decryptAsyncParam.a = new Async();

		decryptAsyncParam.a.Signal = signal;
		decryptAsyncParam.a.Thread = new Thread(decryptAsync_);
		decryptAsyncParam.a.Thread.Priority = System.Threading.ThreadPriority.Highest;

		decryptAsyncParam.a.Thread.Start(decryptAsyncParam);
		
		return decryptAsyncParam.a;
	}

	public static ICryptoTransform createEncryptor() {
		if(cryptoAlg == null)
			open();
		// Each call returns a new transform from the shared key and opens the instance first if
		// needed.
		var crypto = cryptoAlg.CreateEncryptor();
		return crypto;
	}
	public static ICryptoTransform createDecryptor() {
		if(cryptoAlg == null)
			open();
		var crypto = cryptoAlg.CreateDecryptor();
		return crypto;
	}
}
}
