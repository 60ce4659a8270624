/*
 * Stores a numeric or bool value of type T in a CSecureVarBase as raw bytes. Set turns float and
 * double into their IEEE bytes and all other types into the eight bytes of an Int64, then passes
 * them to SetValue. Get reads eight bytes back, picks a decoder by the base class's m_nTypeSize,
 * and converts the result to T.
 */
using System;
using UnityEngine;

namespace SVModule
{
    public class CSecureVar<T> : CSecureVarBase where T : IConvertible
    {
        public CSecureVar()
        {
            Initialize( typeof(T) );
        }

        public CSecureVar( T value )
        {
            Initialize( typeof(T) );

            Set( value );
        }

        public bool Set( T value )
        {
            // Returns false when the size field exceeds eight bytes, the widest form Set produces.
            if ( m_nTypeSize > sizeof(System.UInt64) )
            {
                return false;
            }

            byte[] acBytesValue;

            if ( typeof(T).Equals( typeof(System.Single) ) )
            {
                System.Single flOrigVal = Convert.ToSingle( value );

                acBytesValue = BitConverter.GetBytes( flOrigVal );
            }
            else
            if ( typeof(T).Equals( typeof(System.Double) ) )
            {
                System.Double dbOrigVal = Convert.ToDouble( value );

                acBytesValue = BitConverter.GetBytes( dbOrigVal );
            }
            else
            {
                // bool and integer types go through Int64, so true becomes 1; Convert.ToInt64
                // throws OverflowException for a ulong above Int64.MaxValue.
                System.Int64 nOrigVal = Convert.ToInt64( value );

                acBytesValue = BitConverter.GetBytes( nOrigVal );
            }

            return base.SetValue( acBytesValue, acBytesValue.Length );
        }

        public T Get()
        {
            byte[] acBuff = new byte[sizeof(System.UInt64)];

            GetValue( acBuff, acBuff.Length );

            // If GetValue returns the bytes Set stored, a little-endian host keeps the low bytes
            // of the Int64 first, so reading the leading 1, 2 or 4 bytes recovers values such as
            // int 300.
            switch ( m_nTypeSize )
            {
            case sizeof(byte):
            {
                // for bool
                if ( typeof(T).Equals( typeof(bool) ) )
                    return ConvertBool( acBuff );
            }
            return ConvertInt16( acBuff );
            case sizeof(ushort):
                // ushort is read unsigned because 40000 read as Int16 is -25536, which ChangeType
                // to ushort rejects with OverflowException.
                if ( typeof(T).Equals( typeof(ushort) ) )
                    return (T)Convert.ChangeType( BitConverter.ToUInt16( acBuff, 0 ), typeof(T) );
                return ConvertInt16( acBuff );

            case sizeof(uint):
            {
                // uint is read unsigned for the same reason: 3000000000 read as Int32 is negative.
                if ( typeof(T).Equals( typeof(float) ) )
                    return ConvertFloat( acBuff );
                if ( typeof(T).Equals( typeof(uint) ) )
                    return (T)Convert.ChangeType( BitConverter.ToUInt32( acBuff, 0 ), typeof(T) );
            }
            return ConvertInt32( acBuff );

            case sizeof(System.UInt64):
            {
                if ( typeof(T).Equals( typeof(double) ) )
                    return ConvertDouble( acBuff );
            }
            return ConvertInt64( acBuff );
            }

            return ConvertInt64( acBuff );  // Undefined Size~
        }

        /// <summary>
        /// Each helper reads one number at offset 0 and turns it into T with Convert.ChangeType,
        /// which throws OverflowException when the number doesn't fit T.
        /// </summary>
        protected T ConvertBool( byte[] acBuff )
        {
            bool bTyped = BitConverter.ToBoolean( acBuff, 0 );

            return (T)Convert.ChangeType( bTyped, typeof(T) );
        }

        protected T ConvertInt16( byte[] acBuff )
        {
            Int16 siTyped = BitConverter.ToInt16( acBuff, 0 );

            return (T)Convert.ChangeType( siTyped, typeof(T) );
        }

        protected T ConvertInt32( byte[] acBuff )
        {
            Int32 nTyped = BitConverter.ToInt32( acBuff, 0 );

            return (T)Convert.ChangeType( nTyped, typeof(T) );
        }

        protected T ConvertInt64( byte[] acBuff )
        {
            Int64 llTyped = BitConverter.ToInt64( acBuff, 0 );

            return (T)Convert.ChangeType( llTyped, typeof(T) );
        }

        protected T ConvertFloat( byte[] acBuff )
        {
            Single flTyped = BitConverter.ToSingle( acBuff, 0 );

            return (T)Convert.ChangeType( flTyped, typeof(T) );
        }

        protected T ConvertDouble( byte[] acBuff )
        {
            Double dbTyped = BitConverter.ToDouble( acBuff, 0 );

            return (T)Convert.ChangeType( dbTyped, typeof(T) );
        }
    }
}
