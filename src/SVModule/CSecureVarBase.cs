using System;
using System.Runtime.InteropServices;

namespace SVModule
{
	/// <summary> Base of the secure variables: the value's bytes are kept masked with a key of their own, never plain in memory. </summary>
	public class CSecureVarBase
	{
		static readonly Random random = new Random();

		/// <summary> Size in bytes of the value type (1 for bool). </summary>
		protected int m_nTypeSize;
		byte[] m_acKey;
		byte[] m_acMasked;

		protected void Initialize(Type type)
		{
			m_nTypeSize = type == typeof(bool) ? sizeof(bool) : Marshal.SizeOf(type);
			m_acKey = new byte[sizeof(UInt64)];
			m_acMasked = new byte[sizeof(UInt64)];
			lock (random)
			{
				random.NextBytes(m_acKey);
			}
			Array.Copy(m_acKey, m_acMasked, m_acKey.Length);
		}

		protected bool SetValue(byte[] value, int length)
		{
			if (value == null || m_acMasked.Length < length)
			{
				return false;
			}
			for (int i = 0; i < m_acMasked.Length; ++i)
			{
				m_acMasked[i] = (byte)((i < length ? value[i] : 0) ^ m_acKey[i]);
			}
			return true;
		}

		protected void GetValue(byte[] buffer, int length)
		{
			for (int i = 0; i < length && i < m_acMasked.Length; ++i)
			{
				buffer[i] = (byte)(m_acMasked[i] ^ m_acKey[i]);
			}
		}
	}
}
