/*
 * Fills one artist entry's UI labels: the name text, an optional position label, a name image
 * fetched from a CDN path, and a group date. When a position is given, a coroutine waits one frame
 * and then moves the position label just to the right of the name text. Every setter skips any
 * label reference that is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class EachArtist : MonoBehaviour
{
	[SerializeField]
	private Text artistName;
	[SerializeField]
	private Text posName;
	[SerializeField]
	private RawImage nameImage;
	[SerializeField]
	private Text groupDate;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void UpdateArtistName(string name)
	{
		if (artistName != null)
			artistName.text = name;
	}

	public void UpdateArtistName(string name, com.quaretra.project.client.model.type.PositionType? posType)
	{
		// The cast enum value is used directly as the array index, so only integer values 0 to 2
		// are valid here.
		string[] POSITIONS = { "Vocal", "Dance", "Rhythm" };

		if (artistName != null)
		{
			artistName.text = name;
		}
		if(posType.HasValue && artistName != null && posName != null)
		{
			posName.text = POSITIONS[(int)posType];
			// The move runs one frame later, so the width read from the name's RectTransform comes
			// from a later frame than the text change.
			StartCoroutine(SetRectDelayed());
		}
		else if (posName != null)
		{
			posName.text = string.Empty;
		}
	}

	public void UpdateArtistName(Ext.Unity3D.Cdn.WWWFile.DownloadPath path)
	{
		if (nameImage == null)
			return;

		if(path != null)
		{
			Ext.Unity3D.Cdn.WWWManaged.SetCdnTexture(nameImage, path, null, null, true, true, null);
		}

		// This runs even when path is null, so the image is resized to whatever texture it already
		// holds.
		nameImage.SetNativeSize();
	}

	public void UpdateGroupDate(string date)
	{
		if (groupDate != null)
			groupDate.text = date;
	}

	private System.Collections.IEnumerator SetRectDelayed()
	{
		yield return null;
		RectTransform rect = artistName.GetComponent<RectTransform>();
		Vector2 pos = new Vector2(rect.localPosition.x, posName.transform.localPosition.y);
		// The label keeps its own y and sits 8 units past the name's right edge. For example, a
		// name at x 10 with width 120 puts the label at x 138.
		pos.x += rect.rect.width + 8f;
		posName.transform.localPosition = pos;
	}
}
