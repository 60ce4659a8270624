namespace Webview
{
	/// <summary> The view a webview shows its page in. </summary>
	public interface IWebviewView
	{
	}
}
