using SEQ;

namespace com.quaretra.project.app.scene
{
	public partial class IngameLoadingScene
	{
		// Places the note of event n: a play note when its lane is used by the chart's key mode (Step1).
		unsafe void OnLoading_10_PlayNotes_UnsafeCode_Step2(bool[] usedChannels, int n, float noteSync, float cali)
		{
			SEQEvent* raw = Datas.LoadedContext.GetEvent(n);
			bool isPlayNote = usedChannels[raw->channelId];

			Note note = new Note(Datas.LoadedContext, raw, isPlayNote, noteSync, cali, null);
			Datas.LoadedNotes[n] = note;

			if (isPlayNote)
			{
				++Datas.LoadedPlayNoteCount;
				if (!note.IsLongNote)
				{
					Datas.LoadedSingleNotes.Add(note);
				}
			}
		}
	}
}
