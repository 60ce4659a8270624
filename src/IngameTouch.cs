/*
 * Tracks one finger for note judging: position, id and phase, plus an optional auto-aim target
 * that, once set, replaces the lane the touch started in as ChannelId. Reset and ClearAutoAim
 * restore the sentinels: a -1 channel id means unset, and a distance of 1e9 lets any real
 * candidate distance compare smaller.
 */
using UnityEngine;

public class IngameTouch
{
	public Vector2 Pos;
	public int Id;
	public TouchPhase Phase;

	public int AutoAimChannelId;
	public float AutoAimDistance = 1e+09f;
	public Note AutoAimNote;

	public bool IsNew;
	public int OriginChannelId;
	public int OldChannelId;
	public bool EraseMask;
	
	public IngameTouch()
	{
		Reset();
	}

	public IngameTouch(int id)
	{
		Reset();
		Id = id;
	}

	public int ChannelId
	{
		get
		{
			return IsAlreadyAutoAim ? AutoAimChannelId : OriginChannelId;
		}
	}

	public bool IsChannelMoved
	{
		get
		{
			return ChannelId != OriginChannelId;
		}
	}

	public bool IsAlreadyAutoAim
	{
		get
		{
			return -1 != AutoAimChannelId;			
		}
	}

	public void Reset()
	{
		ClearAutoAim();
		OriginChannelId = -1;
		OldChannelId = -1;
		IsNew = true;
	}

	public void SetAutoAim(int channelId, float distance, Note note)
	{
		AutoAimChannelId = channelId;
		AutoAimDistance = distance;
		AutoAimNote = note;
	}

	public void ClearAutoAim()
	{
		AutoAimChannelId = -1;
		AutoAimDistance = 1e+09f;
		AutoAimNote = null;
	}
}
