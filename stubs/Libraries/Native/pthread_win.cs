// Stand-in for the pthread_win native plugin (pthreads for Windows): .NET threads need no setup, so Setup does nothing.
public static class pthread_win
{
	public static void Setup()
	{
	}
}
