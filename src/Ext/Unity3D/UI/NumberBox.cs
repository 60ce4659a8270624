/*
 * Shows an unsigned number as plain digits in a label; setting Value does the same as SetValue,
 * and it cannot be read back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// NumberBox: a label showing a number
	/////////////////////////////////////////////////////////////////////////////
	public class NumberBox : MonoBehaviour
	{
		[SerializeField] Text number;

		public uint Value
		{
			set { SetValue(value); }
		}

		public void SetValue(uint value)
		{
			number.text = value.ToString();
		}
	}
}
