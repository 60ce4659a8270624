using UnityEngine;
using Ext.Collection.AntiGC;
using com.quaretra.project.app.control;

namespace com.quaretra.project.app.view.scene
{
	public partial class IngameView
	{
		#region enum
		// Index of JudgementCount: the counts are kept by Note.JUDGEMENT.
		public enum JUDGEMENT_TYPE
		{
			MISS = (int)Note.JUDGEMENT.Miss,
			GOOD = (int)Note.JUDGEMENT.Good,
			PERFECT = (int)Note.JUDGEMENT.Perfect,
			SUPER_PERFECT = (int)Note.JUDGEMENT.SuperPerfect,
			STAR_MISS = (int)Note.JUDGEMENT.StarMiss,
			STAR_GOOD = (int)Note.JUDGEMENT.StarGood,
			STAR_PERFECT = (int)Note.JUDGEMENT.StarPerfect,
			STAR_SUPER_PERFECT = (int)Note.JUDGEMENT.StarSuperPerfect
		}
		#endregion enum

		#region Load
		// Reads the chart's info and tempo (index) from the context and sets up the lanes of its key mode:
		// 4K uses every 4th of the 13 lanes, 7K every 2nd, 13K all (as IngameLoadingScene's Step1).
		private unsafe void LoadTrackInfo(int index)
		{
			// Dereferencing copies the structs, so later changes inside the context don't reach
			// SequenceInfo or Tempo.
			SequenceInfo = *Context.Info;
			Tempo = *Context.GetTempo(index);

			BoxCollider2D[] rects;
			BoxCollider2D[] sideRects;
			// Any type other than 13K or 7K is played as 4K.
			if((int)MODE._13K == SequenceInfo.type)
			{
				Mode = MODE._13K;
				TouchTrackStride = 1;
				rects = TouchTrackRects13Key;
				sideRects = TouchTrackRects13KeySide;
			}
			else if((int)MODE._7K == SequenceInfo.type)
			{
				Mode = MODE._7K;
				TouchTrackStride = 2;
				rects = TouchTrackRects7Key;
				sideRects = TouchTrackRects7KeySide;
			}
			else
			{
				Mode = MODE._4K;
				TouchTrackStride = 4;
				rects = TouchTrackRects4Key;
				sideRects = TouchTrackRects4KeySide;
			}
			TouchTrackRectsSelected = rects;
			TouchTrackRectsSideSelected = sideRects;
			// Rects are cached once per load so touch tests don't read the colliders every frame.
			TouchTrackRects = ToRects(rects);
			TouchTrackSideRects = ToRects(sideRects);

			for(int i = 0; i < TRACK_MAX_NUM; ++i)
			{
				// Only lanes on the stride take input; the rest stay None. With stride 4 these are
				// lanes 0, 4, 8 and 12.
				TouchTrackInfo[i].State = (0 == i % TouchTrackStride) ? TrackInfo.TRACK_STATE.Idle : TrackInfo.TRACK_STATE.None;
				TouchTrackInfo[i].Touch = null;
			}
		}

		// A collider's area in the local (NGUI) space the touches are converted to.
		private static Rect[] ToRects(BoxCollider2D[] colliders)
		{
			Rect[] rects = new Rect[colliders.Length];
			for(int i = 0; i < colliders.Length; ++i)
			{
				BoxCollider2D c = colliders[i];
				// The rect is built around the collider's centre: a collider at (100, 0) with size
				// (40, 200) covers x 80..120 and y -100..100.
				Vector2 center = (Vector2)c.transform.localPosition + c.offset;
				rects[i] = new Rect(center.x - c.size.x * 0.5f, center.y - c.size.y * 0.5f, c.size.x, c.size.y);
			}
			return rects;
		}

		// Without loaded data (test mode): the chart and music come from the tool's command line or the test files.
		private unsafe void LoadSequencer_Test()
		{
			string patternUri;
			string audioUri = null;
			int startTick;
			// Tool launch wins; only without its arguments are the bundled test files used.
			IsLoadFromTool = LoadFromTool(out patternUri, out startTick);
			if(!IsLoadFromTool)
			{
				LoadTestUnity(out patternUri, out audioUri);
			}

			Context = new SEQ.SeqContext();
			Context.OpenFromUri(MakeFileUrl.Rebuild(patternUri));
			Sequencer = new SEQ.SeqSequencer();
			Sequencer.Open(Context, startTick, 256);
			LoadTrackInfo(0);

			if(null != audioUri)
			{
				AudioUri = audioUri;
				Audio = MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(audioUri));
			}

			// Each chart event becomes one Note, whether or not it is on an active lane.
			int count = SequenceInfo.eventCount;
			Notes = new FastArray<Note>(count);
			Notes.Resize(count);
			BottomNotes = new CachedList<Note>(count);
			// Long-note capacity is half the event count, at least 4.
			LongNotes = new CachedList<LongNoteInfo>(Mathf.Max(4, count / 2));
			PlayNoteCount = 0;
			float noteSync = NoteSyncSec;
			float cali = CalibrationSec;
			for(int i = 0; i < count; ++i)
			{
				SEQ.SEQEvent* raw = Context.GetEvent(i);
				// Only events on the active lanes are play notes; the others are left out of
				// PlayNoteCount and so out of the score and fever sizing.
				bool isPlayNote = 0 == raw->channelId % TouchTrackStride;
				Notes[i] = new Note(Context, raw, isPlayNote, noteSync, cali, this);
				if(isPlayNote)
				{
					++PlayNoteCount;
				}
			}
			// Second pass, because linking a long note needs every Note of the chart built
			// already.
			for(int i = 0; i < count; ++i)
			{
				if(Notes[i].IsLongStart)
				{
					LongNoteInfo.Create(Notes[i], Notes);
				}
			}

			// Score and fever table are sized from play notes, so LoadCard must have filled Cards
			// first.
			Score = new ScoreData(PlayNoteCount, Cards.Count, Difficult, 0);
			FeverTable = new FeverTableData(PlayNoteCount);
		}
		#endregion Load
	}
}
