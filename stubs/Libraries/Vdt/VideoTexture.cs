// Stand-in for the Vdt native video-texture plugin: no video is decoded or shown; Open reports success.
namespace Vdt
{
	public static class VideoTexture
	{
		public static bool Open(int count)
		{
			return true;
		}

		public static void Close()
		{
		}

		public static void Update(float deltaTime)
		{
		}
	}
}
