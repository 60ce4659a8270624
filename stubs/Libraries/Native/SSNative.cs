// Stand-in for the SSNative native plugin: there is no native side here, so Setup does nothing.
public static class SSNative
{
	public static void Setup()
	{
	}
}
