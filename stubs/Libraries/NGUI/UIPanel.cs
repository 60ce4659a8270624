// Replacement for NGUI 2.x's UIPanel (third-party, with this project's ResetRoot): the widget batcher; nothing is drawn here, so refreshing does nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public void Refresh()
	{
	}

	public void ResetRoot()
	{
	}
}
