/*
 * Turns one raw sequence event into a playable note. The constructor copies the event, shifts its
 * seconds by a sync offset and a calibration offset, converts those seconds to ticks, and
 * classifies long notes by Property; Resync repeats the timing step. SetJudgement records a result
 * and counts it once into a caller-owned array. For long notes it also updates the shared
 * LongNoteInfo, where a single miss turns into a miss for every unjudged note in the chain.
 */
using UnityEngine;

public sealed class Note
{	
	/// <summary>
	/// Each star value sits 4 above its plain counterpart, which OnJudgement relies on when
	/// counting special notes.
	/// </summary>
	public enum JUDGEMENT
	{
		None			= -1,		// 判定外
		Miss			= 0,		// Miss
		Good			= 1,		// Good
		Perfect			= 2,		// Perfect
		SuperPerfect	= 3,		// SuperPerfect
		StarMiss		= 4,		// StarMiss
		StarGood		= 5,		// StarGood
		StarPerfect		= 6,		// StarPerfect
		StarSuperPerfect= 7,		// StarSuperPerfect
		MaxNum			= 8,
	}

	public enum NOTE_TYPE 
	{
		None		= -1,
		Default		=  0,		// 基本ノート
		LongStart	=  1,		// ロング始点
		Long		=  2,		// ロング中間
	}	
		
	/// <summary>
	/// Optional callback, used only to hide the guides of notes missed along with their long-note
	/// chain.
	/// </summary>
	private NoteDelegate _delegate;

	public SEQ.SEQEvent 	Raw;							// rawノート情報
	
	// 判定用
	public bool			IsPlayNote;					// 演奏するノートかどうか(Judge情報は無効)
	public bool			IsFirst;						// ロングノートの始点か
	public bool			IsEnd;						// ロングノートの終点か
	public float 		JudgeRate;					// 判定レート
	public int			JudgeTick;					// 判定時のTick
	public JUDGEMENT	Judge;						// 判定	

	// sqdataから
	public int			Id;						// イベント全体の固有id。交渉の余地あり unsigned
	public int			ChannelId;				// 書かれているレーン
	public int			IndexInChannel;			// レーン判定に使用する
	
	public int			TickOrigin;				// sqdata情報のTickTime
	public int			TickEndOrigin;			// sqdata情報の終了TickTime
	
	public int			Tick;						// SyncするTickTime
	public int			TickEnd;					// 終了TickTime

	public int			TickCali;					// 判定誤差込みのTicktime
	public int			TickEndCali;				// 判定誤差込み終了TickTime
	
	public float		SecOrigin;				// sqdata情報
	public float		SecEndOrigin;				// sqdata情報

	public float		Sec;						// 曲のタイミングで合わせたタイム
	public float		SecEnd;					// 〃

	public float		SecCali;					// 判定誤差込みの曲のタイミングで合わせたタイム
	public float		SecCaliEnd;				// 〃

	public bool			IsView;						// 可視判定情報

	public int			Duration;					// 持続時間

	public int			ObjectId;					// オブジェクトID
	public int			Property;					// ノートプロパティ(Rawのままだとlongとslideの情報がありわかりにくいので)


	public float		PosOrigin01;				// 出現原本座標値(横軸)
	public float		Pos01;					// 出現座標値(横軸)
	public float		PosAccel01;				// 加速度がかかった後の横軸位置
	public float		PosCali01;				// 判定誤差込みの出現座標値(横軸)
	public float		PosCaliAccel01;			// 判定誤差込みの加速度がかかった後の横軸位置

	// DC2d
	public Vector2		Pos2d;					// 2およびのビジュアル位置(z = 0)(出現原本座標で計算した座標値)
	public Vector2		PosCali2d;				// 2dでの判定ノート範囲内にからんでいるかを判別する為のもの
	public Vector2		Size2d;					// 2dビジュアルサイズ
	public Vector2		RenderSize2d;				// 2dビジュアル描画サイズ
	public Rect			Rect2d;					// 2dでの判定エリア
	public Vector2		TouchSize2d;				// 2dタッチエリア
	public Rect			TouchRect2d;				// 2dでのタッチエリア(下の拡張本座標で算出値)
	
	// ロングノート情報
	public LongNoteInfo	LongInfo;	
	public Note			LongPrev;					// 先行したノート
	public Note			LongNext;					// 次のノート
	public bool			IsLongNote;				// ロングか
	public bool			IsLongSlide;				// スライドか

	public bool			IsSpecial;				// スペシャルノートか?
	public int			SpecialType = -1;			// スペシャルノートの場合折り返しのタイプ

	public NOTE_TYPE	NoteType;					// NOTEタイプ
	
	/// <summary>
	/// raw is dereferenced and copied, so later changes at that address do not reach this note. For
	/// example, a raw sec of 1.5 with noteSyncSec 0.1 and calibrationSec -0.05 gives Sec 1.6 and
	/// SecCali 1.45, and context converts each to ticks.
	/// </summary>
	public unsafe Note(SEQ.SeqContext context, SEQ.SEQEvent* raw, bool isPlayNote, float noteSyncSec, float calibrationSec, NoteDelegate _delegate)
	{
		this._delegate = _delegate;
		Raw = *raw;		
		IsPlayNote = isPlayNote;

		Id = Raw.eventId;						
		ChannelId = Raw.channelId;
		IndexInChannel = Raw.indexInChannel;
		SecOrigin = Raw.sec;
		SecEndOrigin = Raw.secEnd;
		Sec = Raw.sec+noteSyncSec;
		SecEnd = Raw.secEnd+noteSyncSec;
		SecCali = Raw.sec+calibrationSec;
		SecCaliEnd = Raw.secEnd+calibrationSec;
		TickOrigin = Raw.tick;
		TickEndOrigin = Raw.tickEnd;
		Tick = context.SecToTick(Sec);
		TickEnd = context.SecToTick(SecEnd);
		TickCali = context.SecToTick(SecCali);
		TickEndCali = context.SecToTick(SecCaliEnd);
		
		Duration = Raw.duration;

		ObjectId = Raw.objectId;
		Property = Raw.property;
		
		if(isPlayNote)
		{
			// Among play notes, Property 0 is a plain note, 11 or 21 is a long start, and any
			// other value is a long middle; non-play notes get None and never become long.
			if(Property == 0)
			{
				NoteType = NOTE_TYPE.Default;	
			}
			else
			{
				NoteType = (Property == 11 || Property == 21) ? NOTE_TYPE.LongStart : NOTE_TYPE.Long;
				IsLongNote = true;
			}
		}
		else
		{
			NoteType = NOTE_TYPE.None;
		}

		Clear();
	}

	public bool IsLongStart		{ get { return NOTE_TYPE.LongStart == NoteType; } }
	public bool IsLongMiddle	{ get { return NOTE_TYPE.Long == NoteType; } }
	/// <summary>
	/// Also true for a long note that has no successor linked, such as a start whose chain is only
	/// itself.
	/// </summary>
	public bool IsLongEnd		{ get { return IsLongNote && null == LongNext; } }
	public bool IsLongCurrent	{ get { return null != LongInfo && LongInfo.Current == this ; } }
	// そのノートが”延長線”を有しているかを返す。
	// 延長線を有していないものはロングノートの始点ノートでない中で例外的に”終点ノート”もしくははロングノート単体
	public bool HasLongLine		{ get { return IsLongNote && !IsLongEnd; } }

	public void Clear()
	{
		Judge = JUDGEMENT.None;
		JudgeRate = 0;
		JudgeTick = 0;
		IsFirst = true;
		IsEnd = false;
		IsView = false;
		PosOrigin01 = 0.0f;
		Pos01 = 0.0f;
		PosAccel01 = 0.0f;
		PosCali01 = 0.0f;
		PosCaliAccel01 = 0.0f;

		// Only the start clears the shared LongInfo, so clearing every note resets the chain once.
		if(IsLongStart && null != LongInfo)
		{
			LongInfo.Clear();
		}
	}		

	// 基本はリソーステーブルの”score_special_type”を使用するが、
	// 状況に応じてタイプ上書きが必要な場合はsetを使用する
	public void SetSpecial(int specialType)
	{
		// -1 means not special; any other value makes the note special.
		if(-1 != specialType)
		{
			IsSpecial = true;	
		}
		else
		{
			IsSpecial = false;	
		}
		SpecialType = specialType;
	}
	/// <summary>
	/// Raw is left unchanged, so repeated resyncs do not pile up offsets.
	/// </summary>
	public void Resync(SEQ.SeqContext context, float noteSyncSec, float calibrationSec)
	{
		Sec = Raw.sec+noteSyncSec;
		SecEnd = Raw.secEnd+noteSyncSec;
		SecCali = Raw.sec+calibrationSec;
		SecCaliEnd = Raw.secEnd+calibrationSec;
		Tick = context.SecToTick(Sec);
		TickEnd = context.SecToTick(SecEnd);
		TickCali = context.SecToTick(SecCali);
		TickEndCali = context.SecToTick(SecCaliEnd);
	}

	public void SetJudgement(int[] judgementCount, float rate, JUDGEMENT judge, int tick)
	{
		OnJudgement(judgementCount, rate, judge, tick);
	}

	private void OnJudgement(int[] judgementCount, float rate, JUDGEMENT judge, int tick)
	{
		// "判定外"になったときにはジャッジにカウントしない
		if(IsPlayNote && Judge == JUDGEMENT.None && judge != JUDGEMENT.None)
		{
			judgementCount[(int)judge]++;
			if(IsSpecial)//スペシャルタイプの場合、もう片方のspecialにもカウント
			{
				// For example, a special Good at index 1 also adds to StarGood at index 5.
				judgementCount[(int)judge + (int)JUDGEMENT.StarMiss]++;
			}
		}
	
		// Judge is set before the chain walk below, so this note is not judged again during that
		// walk.
		JudgeRate = rate;
		Judge = judge;
		JudgeTick = tick;
		IsFirst = false;// Judgeが入っている場合はすでに"ノートページの現在値"ではない
		if(IsLongNote)
		{
			// Long notes need LongInfo to be set, as LongNoteInfo.Create does.
			if(judge == JUDGEMENT.Miss)
			{
				// 全体ミス判定済みならば抜ける
				if(!LongInfo.IsMiss)
				{
					LongInfo.IsMiss = true;
					LongInfo.IsMissEvenOnce = true;// 一回でもミス判定されていればセット
					LongInfo.Touch = null;
					// 終点ノートまで全部ミスに設定
					for(Note note = LongInfo.Start; note != null; note = note.LongNext)
					{
						if(note.Judge == JUDGEMENT.None)
						{
							note.OnJudgement(judgementCount, 0, JUDGEMENT.Miss, tick);
							if(note.IsView && null != _delegate)
							{
								_delegate.HideNoteGuide(note);
							}
						}
					}
					// ミス判定の時にカレントが見えなくならないように処理
					LongInfo.Current = this;
				}
			}
			else
			{
				// Any non-miss result moves the chain's current note to this one.
				LongInfo.Current = this;
			}
		}
	}

	public void End()
	{
		// Marks the note finished without touching Judge or the counts.
		IsFirst = false;
		IsEnd = true;
	}
}
