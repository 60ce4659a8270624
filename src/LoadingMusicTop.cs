/*
 * Holds inspector-set references to a box image, album art, three text fields and an emblem; Start
 * and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using com.quaretra.project.app.view.sub;

public class LoadingMusicTop : MonoBehaviour 
{
	public Image topBox;
	public RawImage album;
	public Text musicName;
	public Text groupName;
	public Text difficult;
	public Emblem emblem;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
