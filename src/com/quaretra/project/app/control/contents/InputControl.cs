/*
 * Loads allowed character ranges from storage and strips out any character that falls outside all
 * of them. Open fills Map only when the range storage is open, and otherwise leaves Map empty.
 * With an empty Map no character is valid, so Filtering returns an empty string for any non-empty
 * text. IsVaild scans every range for each character and needs Open to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using com.quaretra.project.app.util;
using com.quaretra.project.app.view;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.contents
{
	public static class InputControl
	{
		const string CLASSNAME = "InputControl";

		public static bool IsOpened{ get; private set; }

		public static Dictionary<short, Data> Map{ get; private set; }

		public static void Open ()
		{
			Close ();
			IsOpened = true;
			Map = new Dictionary<short, Data> (Storage<short, InputCharRangeData>.Count);
			if (Storage<short, InputCharRangeData>.IsOpened) {
				var lln = Storage<short, InputCharRangeData>.First;
				while (lln != null) {
					var pair = lln.Value;
					lln = lln.Next;
					var data = new Data (pair.Value);
					Map.Add (pair.Key, data);
				}
			}
		}
		public static void Close ()
		{
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}

		public static string Filtering (string text)
		{
			// A null or empty input is returned unchanged, without building a new string.
			if (string.IsNullOrEmpty (text)) {
				return text;
			}
			StringBuilder sb = new StringBuilder ();
			for (int i = 0; i < text.Length; i++) {
				// Each UTF-16 code unit is checked separately, with its numeric value passed as an
				// int.
				bool isAdd = IsVaild (text [i]);
				if (isAdd) {
					sb.Append (text [i]);
				}
			}
			return sb.ToString ();
		}

		public static bool IsVaild (int charNum)
		{
			var enumerator = Map.GetEnumerator ();
			while (enumerator.MoveNext ()) {
				try {
					var data = enumerator.Current.Value;
					// Both bounds are inclusive. The first matching range ends the scan.
					if (data.Min <= charNum && charNum <= data.Max) {
						return true;
					}
				} catch (System.Exception e) {
					UnityEngine.Debug.LogWarning (e);
				}
			}
			return false;
		}

		public class Data
		{
			InputCharRangeData model;

			public Data (InputCharRangeData model)
			{
				this.model = model;
				// The bounds are stored as hex text, so "0041" gives 65.
				this.Min = System.Convert.ToInt32 (model.min, 16);
				this.Max = System.Convert.ToInt32 (model.max, 16);
			}
			public short Code {
				get {
					return model.code;
				}
			}
			public int Min { get; private set; }
			public int Max { get; private set; }

		}
	}
}
