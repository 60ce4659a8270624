namespace com.quaretra.project.client.model.type
{
	/// <summary> Star league play modes. </summary>
	public enum PlayMode
	{
		OneSong = 0,
		Tutorial,
		ThreeSong,
		Link,
	}
}
