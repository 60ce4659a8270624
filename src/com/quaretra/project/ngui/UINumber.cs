using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> A number shown with one atlas sprite a digit (leading zeros hidden), and an optional sign sprite. </summary>
	public class UINumber : MonoBehaviour
	{
		public UISprite[] Digits = new UISprite[0];		// the ones digit first
		public string[] DigitSpriteNames = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
		public UISprite Sign;
		public string[] SignSpriteNames = { "+", "-" };
		
		private GameObject cachedGameObject;
		private uint value;
		
		public bool IsInit{ get; private set; }
		
		public GameObject gameObjectCache
		{
			get
			{
				if(!this.cachedGameObject){ this.cachedGameObject = this.gameObject; }
				return this.cachedGameObject;
			}
		}
		
		public uint Value
		{
			get{ return this.value; }
			set{ if(!this.IsInit || this.value != value){ this.ForceSetValue(value); } }
		}
		
		public uint SelectedSign
		{
			set{ if(this.Sign && this.Sign.atlas){ this.Sign.sprite = this.Sign.atlas.GetSprite(this.SignSpriteNames[value]); } }
		}
		
		public void Init()
		{
			this.IsInit = true;
			this.ForceSetValue(this.value);
		}
		
		// shows the value even when it is the one already shown
		public void ForceSetValue(uint value)
		{
			this.value = value;
			uint rest = value;
			for(int i = 0; this.Digits.Length != i; ++i)
			{
				UISprite digit = this.Digits[i];
				bool visible = (0 == i || 0 != rest);
				digit.gameObject.SetActive(visible);
				if(visible){ digit.sprite = digit.atlas.GetSprite(this.DigitSpriteNames[rest % 10]); }
				rest /= 10;
			}
		}
	}
}
