/*
 * Holds one Note counter per NOTE_TYPE value before MaxNum, with each note's position in NoteList
 * matching its enum value after Open. Open rebuilds the list with zeroed counts. Callers update
 * Count and IsBest and may reorder the list, and ClearNoteList resets the counters and restores
 * enum order. Close drops the list.
 */
namespace com.quaretra.project.app.control.contents
{
    using System;

    using Ext.Collection.AntiGC;

    using com.quaretra.project.client.model.type;

    using UnityEngine;

    //--------------------------------------------------
    public class ResultControl
    {
        //--------------------------------------------------
        public class Note
        {
            /// <summary>
            /// Equals the NOTE_TYPE value this note stands for; ClearNoteList sorts by it.
            /// </summary>
            public int Index { get; private set; }

            public string NoteURL { get; private set; }

            public string NotePath { get; private set; }

            public int Count { get; set; }

            public bool IsBest { get; set; }

            //--------------------------------------------------

            public Note (int index)
            {
                Index = index;

                Count = 0;
                IsBest = false;
            }
        }

        //--------------------------------------------------

        public enum NOTE_TYPE
        {
            SuperPerfect,
            Perfect,
            Good,
            Miss,

            /// <summary>
            /// Not a note kind. Its value, 4, is the number of kinds declared before it and sizes
            /// NoteList.
            /// </summary>
            MaxNum,
        }

        //--------------------------------------------------

        public static FastArray<Note> NoteList { get; private set; }

        //--------------------------------------------------

        public static bool IsOpened { get; private set; }

        //--------------------------------------------------

        public static void Open ()
        {
            Close ();

            IsOpened = true;

            // One note per kind, created in enum order so that NoteList[i].Index == i.
            NoteList = new FastArray<Note> ((int) NOTE_TYPE.MaxNum);

            for (var i = 0; i < ((int) NOTE_TYPE.MaxNum); i++)
            {
                var note = new Note (i);

                NoteList.Add (note);
            }
        }

        //--------------------------------------------------

        public static void Close ()
        {
            if (IsOpened)
            {
                IsOpened = false;

                NoteList = null;
            }
        }

        //--------------------------------------------------

        public static void ClearNoteList ()
        {
            // Requires Open first; NoteList is null otherwise, and this loop throws
            // NullReferenceException.
            for (var i = 0; i < NoteList.Count; i++)
            {
                var note = NoteList[i];

                note.Count   = 0;
                note.IsBest = false;
            }

            // Restores ascending Index order, undoing any reordering done on the list, so
            // positions again match NOTE_TYPE values.
            NoteList.Sort (
                delegate (Note l, Note r)
                    {
                        return l.Index > r.Index ? 1 : l.Index < r.Index ? -1 : 0;
                    }
                );
        }
    }
}
