// Stand-in for the SystemBridgeCS native bridge: there is no native side here, so Open and Close do nothing.
public static class SystemBridgeCS
{
	public static void Open()
	{
	}

	public static void Close()
	{
	}
}
