/*
 * Drives a web-view overlay: it shows or hides its root, styles the title and colours from query
 * values, and animates a progress bar from short load-state messages. Awake saves the default
 * colours and starts a coroutine that polls loadState every 0.02 s. CheckStateMessage and
 * CheckStateLoadingFail only set that state, and the coroutine turns it into fill changes. Back
 * and close clicks go to callbacks set from outside, and the back button's interactable flag also
 * serves as CanGoBack.
 */
namespace Webview {

using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.project.app;
using UnityEngine;
using UnityEngine.UI;

public class WebviewView : com.quaretra.project.app.view.View, IWebviewView {

	/// <summary>
	/// Progress phases. The coroutine checks them with successive ifs rather than else-if, so a
	/// state set in one block is handled in the same tick: Start resets the bar and then already
	/// adds the first Loading step.
	/// </summary>
	enum LOAD {
		Start   ,
		Loading ,
		LoadEnd ,
		Filling ,
		FillEnd ,
		Idle    ,
		Fail    ,
	};

	[SerializeField] private GameObject root          ;
	[SerializeField] private Image backgroundImage    ;
	[SerializeField] private Transform bar            ;
	[SerializeField] private Image barImage           ;
	[SerializeField] private Image progressImage      ;
	[SerializeField] private GameObject title         ;
	[SerializeField] private Text titleText           ;
	[SerializeField] private Button backBtn           ;
	[SerializeField] private Image backImage          ;
	[SerializeField] private Sprite backOn            ;
	[SerializeField] private Sprite backOff           ;

	private Dictionary<string, Color> defaultColorDict;
	/// <summary>
	/// Starts at FillEnd, so the first coroutine tick zeroes the bar and leaves it in Idle.
	/// </summary>
	private LOAD loadState = LOAD.FillEnd;

	[SerializeField]
	private float loadFillAmount = 0f;
	[SerializeField]
	private float loadFillAmountIngAdd = 0.005f;
	[SerializeField]
	private float loadFillAmountEndAdd = 0.01f;
	
	private Action btnBackAction;
	private Action btnCloseAction;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	/// <remarks>
	/// Awake():	가장 먼저 실행되는 이벤트 함수입니다.
	//				
	//				게임 실행시 스크립트마다 한번씩 호출됩니다.
	//				
	//				스크립트가 비활성화 되어있더라도 호출됩니다.
	//				
	//				Start 메서드를 사용해 초기화하고 싶을경우
	//				
	//				GameObject.SetActive(false) 로 비활성화 되어있는 객체에 붙어있는 스크립트를 실행시키고 싶을때 사용합니다.
	/// </remarks>
	private void Awake()
	{
		SetActiveRoot(false);

		// Snapshot of the inspector colours under the same keys the query uses, so SetViewByQuery
		// can restore any colour a later query leaves out.
		defaultColorDict = new Dictionary<string, Color>{
			{"tic", titleText.color},
			{"bgc", backgroundImage.color},
			{"bc", barImage.color},
			{"pc", progressImage.color},
		};

		StartCoroutine(UpdateProgress(0.02f));
	}

	private IEnumerator UpdateProgress(float waitForSec)
	{
		var wfs = new WaitForSeconds(waitForSec);
		while (true)
		{
			yield return wfs;
			
			if(loadState == LOAD.Start)
			{
				progressImage.fillAmount = loadFillAmount = 0f;
				loadState = LOAD.Loading;
			}
			if(loadState == LOAD.Loading)
			{
				// At 0.005 per 0.02 s tick, reaching 0.8 takes about 160 ticks, roughly 3.2 s.
				if(loadFillAmount < 0.8f)
				{
					progressImage.fillAmount = loadFillAmount += loadFillAmountIngAdd;
				}
				else
				{
					loadState = LOAD.LoadEnd;
				}
			}
			if(loadState == LOAD.LoadEnd)
			{
				// Sized so the rest fills in about five steps: from 0.8 the step is 0.04 (0.84,
				// 0.88 … 1.0), and a LoadEnd from 0.3 steps by 0.14.
				loadFillAmountEndAdd= (1f - loadFillAmount) * 0.2f;

				loadState = LOAD.Filling;
			}
			if(loadState == LOAD.Filling)
			{
				if(loadFillAmount < 1f)
				{
					progressImage.fillAmount = loadFillAmount += loadFillAmountEndAdd;
				}
				else
				{
					loadState = LOAD.FillEnd;
				}
			}
			if(loadState == LOAD.FillEnd)
			{
				progressImage.fillAmount = loadFillAmount = 0f;
				loadState = LOAD.Idle;
			}
			if(loadState == LOAD.Fail)
			{
				progressImage.fillAmount = loadFillAmount = 0f;
				loadState = LOAD.Idle;
			}
		}
	}

	public void SetBtnBackAction(Action action)
	{
		btnBackAction = action;
	}

	public void SetBtnCloseAction(Action action)
	{
		btnCloseAction = action;
	}
	
	public void Init()
	{
		backBtn.interactable = false;
		// loadState is not touched, so a fill in progress carries on from zero on the next tick.
		progressImage.fillAmount = loadFillAmount = 0f;

	}

	public void SetActiveRoot(bool active = true)
	{
		root.SetActive(active);
	}

	public void SetViewByQuery(Dictionary<string, string> dict)
	{
		// 5가지 요소만 파싱하고 나머지는 파싱하지 않는다. (tit)타이틀, (bgc)배경색, (tic)타이틀색, (bc)바색, (pc)진행색

		string key;
		string value;

		// Each matched key is removed from the caller's dictionary, so afterwards it holds only
		// the entries this method does not handle.
		if(dict.TryGetValue(key = "tit", out value))
		{
			dict.Remove(key);
			title.SetActive(true);
			titleText.text = value;
		}
		else
		{
			title.SetActive(false);
		}

		if(dict.TryGetValue(key = "tic", out value))
		{
			dict.Remove(key);
			titleText.color = value.HexToColor();
		}
		else
		{
			// key still holds the name assigned in the condition above, so the default is looked
			// up under the same key; this relies on Awake having filled defaultColorDict.
			titleText.color = defaultColorDict[key];
		}

		if(dict.TryGetValue(key = "bgc", out value))
		{
			dict.Remove(key);
			backgroundImage.color = value.HexToColor();
		}
		else
		{
			backgroundImage.color = defaultColorDict[key];
		}

		if(dict.TryGetValue(key = "bc", out value))
		{
			dict.Remove(key);
			barImage.color = value.HexToColor();
		}
		else
		{
			barImage.color = defaultColorDict[key];
		}

		if(dict.TryGetValue(key = "pc", out value))
		{
			dict.Remove(key);
			progressImage.color = value.HexToColor();
		}
		else
		{
			progressImage.color = defaultColorDict[key];
		}

	}

	public void CheckStateLoadingFail()
	{
		loadState = LOAD.Fail;
	}

	public bool CheckStateMessage(string msg)
	{
		switch (msg)
		{
			case "ls":
				loadState = LOAD.Start;
				return true;
			case "lecb":
				loadState = LOAD.LoadEnd;
				// lecb and le both jump to LoadEnd from the current fill and differ only in
				// whether the back button becomes usable.
				backBtn.interactable = true;
				return true;
			case "le":
				loadState = LOAD.LoadEnd;
				backBtn.interactable = false;
				return true;
			case "lf":
			    CheckStateLoadingFail();
				return true;
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// True only after a lecb message, until Init or an le message clears it.
	/// </summary>
	public bool CanGoBack { get { return backBtn.interactable; } }

	public void OnClickButtonBack()
	{
		
		if(btnBackAction == null)
			return;
		btnBackAction();
	}

	public void OnClickButtonClose()
	{
		if(btnCloseAction == null)
			return;
		btnCloseAction();
	}
	
}

public static class WebviewExtention {
	[System.Diagnostics.DebuggerStepThrough]
	[System.Diagnostics.DebuggerHidden]
	public static Color HexToColor(this uint hex)
	{
		const float oneByteMul = 1f/255;

		Color color = Color.black;
			// The value is read as RRGGBBAA with red in the top byte: 0xFF000080 gives r 1, g 0, b
			// 0 and a about 0.5.
			color.r =	oneByteMul * ((hex >> 24) & 0xff);
			color.g =	oneByteMul * ((hex >> 16) & 0xff);
			color.b =	oneByteMul * ((hex >>  8) & 0xff);
			color.a =	oneByteMul * ((hex >>  0) & 0xff);

		return color;
	}

	public static Color HexToColor(this string hex)
	{
		uint hex2 = 0;
		try
		{
			// A six-digit string such as FF0000 parses to 0x00FF0000, which gives green 1 and
			// alpha 0, so all eight digits are needed.
			hex2 = uint.Parse(hex, System.Globalization.NumberStyles.HexNumber);
		}
		catch(Exception)
		{
			UnityEngine.Debug.LogWarningFormat("uint.Parse Error : {0}", hex);
		}
		// On a parse failure hex2 stays 0 and the result is fully transparent black.
		return hex2.HexToColor();
	}
}
}// namespace Webview
