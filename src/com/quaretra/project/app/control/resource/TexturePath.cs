using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.control.resource
{
	/// <summary> The download path of a texture; converts to and from WWWFile.DownloadPath. </summary>
	public class TexturePath
	{
		public TexturePath(WWWFile.DownloadPath path)
		{
			this.Path = path;
		}

		public WWWFile.DownloadPath Path { get; private set; }

		public static explicit operator TexturePath(WWWFile.DownloadPath path)
		{
			return (path != null) ? new TexturePath(path) : null;
		}

		public static explicit operator WWWFile.DownloadPath(TexturePath texturePath)
		{
			return (texturePath != null) ? texturePath.Path : null;
		}
	}
}
