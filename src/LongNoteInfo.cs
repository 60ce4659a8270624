/*
 * Builds the state that one long note shares across its notes. Create links the id-ordered note
 * array into a doubly linked chain from a start note to its last note, and every linked note
 * points back to the same LongNoteInfo. Matching notes that share one tick are gathered in the
 * static SlideBuffer, and CollectSlide appends them in ascending Property order. MarkSetSlide then
 * flags consecutive same-tick pairs, and Clear resets only the judging fields.
 */
using Ext.Collection.AntiGC;
using System.Text;

public sealed class LongNoteInfo
{
	/// <summary>
	/// Scratch entry for one candidate note at a shared tick; BufferIdx is the entry's own slot, so
	/// CollectSlide can mark the copy it picked as used.
	/// </summary>
	private struct SlideOrderBuffer
	{
		public int Id;
		public int Property;
		public bool Use;
		public int	BufferIdx;

		public override string ToString()
		{
			return string.Concat("id:", Id, ", p:", Property, ", u:", Use, ", bidx:", BufferIdx);
		}
	}

	/// <summary>
	/// Shared scratch space of 16 entries used by every Create call; slideCnt counts the live
	/// entries and is set to zero before each refill.
	/// </summary>
	private static SlideOrderBuffer[] SlideBuffer = new SlideOrderBuffer[16];

	public Note Start;
	public Note Last;
	public Note Current;
	public float ComboDuration;
	public bool IsMiss;
	public bool IsMissEvenOnce;
	public bool IsReleased;
	public bool IsReleasedEvenOnce;
	public bool IsTouchTest;
	public IngameTouch Touch;

	private LongNoteInfo() { }

	public override string ToString()
	{
		return new StringBuilder(256)	.Append("{s:").Append(Start != null ? Start.Id : -1)
										.Append(", l:").Append(Last != null ? Last.Id : -1)
										.Append(", c:").Append(Current != null ? Current.Id : -1)
										.Append(", comboDur:").Append(ComboDuration)
										.Append(", miss:").Append(IsMiss)
										.Append(", missEvenOnce:").Append(IsMissEvenOnce)
										.Append(", released:").Append(IsReleased)
										.Append(", relEvenOnce:").Append(IsReleasedEvenOnce)
										.Append("}").ToString();
	}

	/// <summary>
	/// notes must be indexed by Note.Id, because both scans and CollectSlide read notes[id]. A
	/// start that already has LongInfo is returned at once, so repeated calls never rebuild its
	/// chain.
	/// </summary>
	public static void Create(Note start, FastArray<Note> notes)
	{
		if (null != start.LongInfo)
		{
			return;
		}

		LongNoteInfo info = start.LongInfo = new LongNoteInfo();
		info.Start = info.Last = start;
		// Property 11 selects the slide family: the chain then accepts only notes with Property up
		// to 20, and otherwise only notes with Property 20 or more.
		bool isSlideNote = start.Property == 11;
		int tick = start.Tick;

		int slideCnt = 0;
		SlideOrderBuffer sob = new SlideOrderBuffer();

		// 終点 note からその前のノートを繋げて行く連結リスト作る。(逆順の連結リスト)
		// (終点 note -> ... -> start note)
		// ロングノートにスライド位置のノートがあるとき、それはスライドプロパティ値もしくは出現位置が低いものを 
		// ロングノートで認識出来るように他のものから外します。(分離)
		// スライド外のノートの出現時刻が同じ場所は以下のように調整されて出現するようになるため。
		// ex.) 10tick の同じ位置に touch, slide left, slide right のノートが出現した場合 slide left -> slide right -> touch
		for (int i = start.Id - 1; 0 <= i; --i)
		{
			Note note = notes[i];
			// The backward scan looks only at notes on the start's own tick; at the first earlier
			// tick it links whatever it gathered and stops.
			if (tick != note.Tick)
			{
				if (0 < slideCnt)
				{
					CollectSlide(info, notes, slideCnt);
				}

				break;
			}

			// ロングノートの次ノートで見つける作業を分治して別の場所に移動したので、
			if (true == note.IsLongNote && null == note.LongInfo)
			{
				if (true == note.IsLongStart)
				{
					continue; // NOTE_TYPE.LongStart は分治してない。
				}

				if (false == note.IsLongNote)
				{
					continue; // ロングノートではない場合もスキップ。
				}

				if (true == isSlideNote && 20 < note.Property)
				{
					continue; // start が slide ノートで他のロング記号スキップ
				}

				if (false == isSlideNote && note.Property < 20)
				{
					continue; // start が slide ではないノートで slide ノートのロング記号スキップ
				}

				sob.Id = note.Id;
				sob.Property = note.Property;
				sob.Use = true;
				sob.BufferIdx = slideCnt;
				SlideBuffer[slideCnt++] = sob;
			}
		}

		// note.Tick 上に連続してロングスタートノートが出現する場合、そこで終わる。
		// ex.) 01:01:50 (LongNoteStart Slide Within 20ms), 01:01:50 (LongNoteStart Slide Left)
		bool end = false;

		// 先頭 note からその後のロングノートを繋げて行く連結リスト作る(順方向の連結リスト)
		for (int i = start.Id + 1, cnt = notes.Count; i < cnt; ++i)
		{
			// tick follows each new tick group; once end is set, the scan stops at the next group
			// boundary.
			Note note = notes[i];
			if (tick != note.Tick)
			{
				if (end)
				{
					break;
				}

				tick = note.Tick;
			}

			if (true == note.IsLongNote && null == note.LongInfo)
			{
				if (true == note.IsLongStart)
				{
					// ロングノートスタートノートが現れてスタートノートと違って相づちの
					// ロング記号が見つかれば終わる。
					if (start.Property == note.Property)
					{
						break;
					}
				}
				else
				{
					// ロングスタートノートの次もスライド位置であるのか？
					if (true == isSlideNote && 20 < note.Property)
					{
						continue; // スライド位置の条件に合わないのでスキップ
					}

					if (false == isSlideNote && note.Property < 20)
					{
						continue; // スライド位置の条件に合わないのでスキップ
					}

					// Property値が低いスライド記号をキャッシュする。
					slideCnt = 0;
					// Looks ahead within the same tick for other matching long notes; for example,
					// this note and two more at that tick make three buffer entries, linked in
					// Property order rather than array order.
					for (int j = i + 1; j < cnt; ++j)
					{
						Note slideNote = notes[j];
						if (tick != slideNote.Tick)
						{
							break;
						}

						if (true == slideNote.IsLongStart)
						{
							if (start.Property == slideNote.Property)
							{
								// A same-Property start on this tick ends the chain here, and the
								// current note stays unlinked.
								end = true;
							}

							continue;
						}
						else if (false == slideNote.IsLongNote)
						{
							continue;
						}

						if (true == isSlideNote && 20 < slideNote.Property)
						{
							continue;
						}

						if (false == isSlideNote && slideNote.Property < 20)
						{
							continue;
						}

						sob.Id = slideNote.Id;
						sob.Property = slideNote.Property;
						sob.Use = true;
						sob.BufferIdx = slideCnt;
						SlideBuffer[slideCnt++] = sob;
					}

					if (end)
					{
						break;
					}

					if (0 < slideCnt)
					{
						sob.Id = note.Id;
						sob.Property = note.Property;
						sob.Use = true;
						sob.BufferIdx = slideCnt;
						SlideBuffer[slideCnt++] = sob;
						// The notes linked here get LongInfo set, so the outer loop skips them
						// when it reaches them on this tick.
						CollectSlide(info, notes, slideCnt);
					}
					else
					{
						// note.Tick と同じプロパティ値はみんなスライド記号なのか?
						// slideBufferCount > 0 {note.Tick と Property 同一}
						info.Last.LongNext = note;
						note.LongPrev = info.Last;
						info.Last = note;
						note.LongInfo = info;
					}
				}
			}
		}

		// 曲を始めた後にサーチした結論で IsLongSlide を立てる。
		MarkSetSlide(info);
	}

	// Property値が低い方が先に低い(Property値が高い方がロングノートの記号が先におろされる。)
	private static void CollectSlide(LongNoteInfo thiz, FastArray<Note> notes, int slideCnt)
	{
		// Property値が低い順にロングノートから集めて来る。
		int used = slideCnt;
		// Repeated minimum selection: each round resets the best Property to int.MaxValue and
		// picks the lowest unused entry, keeping the earlier entry on a tie; for example,
		// Properties 13, 12, 14 are linked as 12, 13, 14.
		SlideOrderBuffer oldest = new SlideOrderBuffer();
		for (; 0 < used; used--)
		{
			oldest.Property = int.MaxValue;
			for (int j = 0; j < slideCnt; j++)
			{
				if (false == SlideBuffer[j].Use)
				{
					continue;
				}

				if (oldest.Property > SlideBuffer[j].Property)
				{
					oldest = SlideBuffer[j];
				}
			}

			Note note = notes[oldest.Id];

			thiz.Last.LongNext = note;
			note.LongPrev = thiz.Last;
			thiz.Last = note;
			note.LongInfo = thiz;
			// Marking the chosen slot used keeps it out of later rounds, so each entry is linked
			// once.
			SlideBuffer[oldest.BufferIdx].Use = false;
		}
	}

	private static void MarkSetSlide(LongNoteInfo thiz)
	{
		// Any two consecutive chain notes with equal Tick are both flagged, so a note can be
		// flagged by either neighbour.
		for (Note start = thiz.Start; null != start; start = start.LongNext)
		{
			if (null != start.LongNext
				&& start.Tick == start.LongNext.Tick)
			{
				start.IsLongSlide = true;
				start.LongNext.IsLongSlide = true;
			}
		}
	}

	public void Clear()
	{
		// Resets judging state for a replay; Start, Last and the note links stay.
		IsMiss = IsMissEvenOnce = false;
		IsReleased = IsReleasedEvenOnce = false;
		ComboDuration = 0.0f;
		Current = null;
		Touch = null;
	}
}
