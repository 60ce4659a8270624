/// <summary> What a Note asks of the in-game view that plays it. </summary>
public interface NoteDelegate
{
	void HideNoteGuide(Note note);
}
