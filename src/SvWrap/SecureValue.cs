/*
 * Wraps one CSecureVar<T>, starting it at 0 converted to the given type, and forwards get and set
 * to it.
 */
namespace SvWrap
{
	using System;
	using UnityEngine;

	public class SecureValue<T> where T : IConvertible
	{
		private SVModule.CSecureVar<T> m_handle;

        public SecureValue( Type type )
		{
			// Initialize
			m_handle = new SVModule.CSecureVar<T> ( (T) Convert.ChangeType( 0, type ) );
		}

		public T get()
		{
            return m_handle.Get ();
		}

		public bool set( T value )
		{
            return m_handle.Set( value ) ;
		}
	}
}
