/*
 * Reads and writes whole text files as UTF-8 and creates the parent directory before writing; the
 * write is synchronous and overwrites the file in place.
 */
namespace com.quaretra.project.app.control
{
  public static class FileControl
  {
    public static void WriteAllText( string path, string text )
    {
      var directory = System.IO.Path.GetDirectoryName( path );
      if ( !System.IO.Directory.Exists(directory) )
        System.IO.Directory.CreateDirectory( directory );

      System.IO.File.WriteAllText( path, text, System.Text.Encoding.UTF8 );
    }

    public static string ReadAllText( string path )
    {
      return System.IO.File.ReadAllText( path, System.Text.Encoding.UTF8 );
    }
  }
}
