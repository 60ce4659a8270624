/*
 * Unity test behaviour that shows an int kept in a SecureValue and sets it to a random value when
 * the Random button is clicked.
 */
using System;
using UnityEngine;

using SvWrap;

public class Tester : MonoBehaviour {

	SecureValue<int> mSvInt = new SecureValue<int>( typeof(int) );

	// Property
	private int SvInt
	{
		get { return mSvInt.get(); }
		set { mSvInt.set( value ); }
	}

	void Start()
	{

	}

	void Update()
	{

	}

	private void OnGUI()
	{
		if ( GUI.Button( new Rect( 0 , Screen.height * 0.1f , Screen.width * 0.1f , Screen.height * 0.1f ) , "Random" ) )
		{
			// Range's int max is exclusive, so Int32.MaxValue itself is never drawn.
			SvInt = UnityEngine.Random.Range( System.Int32.MinValue , System.Int32.MaxValue );
		}

		GUI.Label( new Rect( 0 , 0 , Screen.width * 0.1f , Screen.height * 0.1f ) , SvInt.ToString() );
	}
}
