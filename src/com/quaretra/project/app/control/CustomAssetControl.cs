/*
 * Keeps a downloaded text asset and its version string as local files, and runs every network and
 * disk step as a coroutine through CoroutineTaskManager. CheckVersion downloads the remote version
 * and reports Saved only when it matches the local version file and the data file exists. Update
 * downloads the data, and the version too if none is given, then writes the data file before the
 * version file. Write replaces a file by writing a .bak copy and renaming it over the target.
 * Every coroutine checks the shared CancellableSignal after each yield and, once it is cancelled,
 * stops without calling its callback.
 */
namespace com.quaretra.project.app.control
{
  // +---
  public static class CustomAssetControl
  {
    // +---
    public enum CHECK_VERSION_RESULT
    {
      /// <summary>
      /// Saved means the remote version text equals the local version file and the data file
      /// exists. New is any other successful check. Except means the version download failed.
      /// </summary>
      Saved,
      New,
      Except,
    }

    public enum DOWNLOAD_RESULT
    {
      Ok,
      Except,
    }

    public enum UPDATE_RESULT
    {
      Ok,
      Except,
    }

    public enum WRITE_RESULT
    {
      Ok,
      Except,
    }

    // +---
    public static void Download( Ext.Async.CancellableSignal signal, string url, System.Action< DOWNLOAD_RESULT, string > callback )
    {
      // Returns at once. The callback runs later, at most once, with either the text or an error
      // message, and never runs if the signal is cancelled first.
      CoroutineTaskManager.AddTask( OnDownload( signal, url, callback ) );
    }

    private static System.Collections.IEnumerator OnDownload( Ext.Async.CancellableSignal signal, string url, System.Action< DOWNLOAD_RESULT, string > callback )
    {
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      UnityEngine.WWW www = null;
      // If constructing the request throws, the coroutine reports Except with the URL and the
      // exception text instead of letting the exception escape.
      try
      {
        www = new UnityEngine.WWW( url );
      }
      catch ( System.Exception e )
      {
        if ( callback != null )
          callback( DOWNLOAD_RESULT.Except, string.Format("URL:{0}, EXCEPT:{1}", url, e) );

        yield break;
      }

      // Polls once per frame and rechecks cancellation after each yield, so a cancelled download
      // ends without a callback.
      while ( !www.isDone )
      {
        yield return 0;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      // A non-empty error string counts as failure, and the message is prefixed with the URL.
      if ( !string.IsNullOrEmpty(www.error) )
      {
        if ( callback != null )
          callback(DOWNLOAD_RESULT.Except, string.Format("URL:{0}, ERROR:{1}", url, www.error));

        yield break;
      }

      var data = www.text;

      if ( callback != null )
        callback( DOWNLOAD_RESULT.Ok, data );
    }

    // +---
    public static bool TryReadFile( string filePath, out string rawText )
    {
      // rawText stays null when the file is missing and holds the exception text when reading
      // throws. Both cases return false, so callers should use rawText only after a true return.
      rawText = null;

      if ( System.IO.File.Exists(filePath) )
      {
        try
        {
          rawText = System.IO.File.ReadAllText( filePath );
        }
        catch ( System.Exception e )
        {
          rawText = e.ToString();
          return false;
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    // +---
    public static void Write( Ext.Async.CancellableSignal signal, string filePath, string rawText, System.Action< WRITE_RESULT, string > callback )
    {
      // Scheduled like Download. The callback gets Ok with a null message, or Except with a tagged
      // message that names the step that failed.
      CoroutineTaskManager.AddTask( OnWrite( signal, filePath, rawText, callback ) );
    }

    private static System.Collections.IEnumerator OnWrite( Ext.Async.CancellableSignal signal, string filePath, string rawText, System.Action< WRITE_RESULT, string > callback )
    {
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      // The parent directory is created if it is absent, followed by one yield.
      var directoryPath = System.IO.Path.GetDirectoryName(filePath);
      if ( !System.IO.Directory.Exists(directoryPath) )
      {
        try
        {
          System.IO.Directory.CreateDirectory( directoryPath );
        }
        catch ( System.Exception e )
        {
          if ( callback != null )
            callback( WRITE_RESULT.Except, string.Format("CREATE_DIRECTORY_FAILED:FILE:{0}, DIRECTORY:{1}, EXCEPT:{2}", filePath, directoryPath, e) );

          yield break;
        }

        yield return 0;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      // For example, "cache/data.txt" is staged as "cache/data.txt.bak". Any leftover .bak is
      // deleted first, so the staged copy holds only this text.
      var backPath = filePath + ".bak";
      if ( System.IO.File.Exists(backPath) )
      {
        try
        {
          System.IO.File.Delete( backPath );
        }
        catch ( System.Exception e )
        {
          if ( callback != null )
            callback( WRITE_RESULT.Except, string.Format("REMOVE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e) );

          yield break;
        }

        yield return 0;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      try
      {
        System.IO.File.WriteAllText( backPath, rawText );
      }
      catch ( System.Exception e )
      {
        if ( callback != null )
          callback( WRITE_RESULT.Except, string.Format("WRITE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e) );

        yield break;
      }

      yield return 0;
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      // The target is deleted before the move because File.Move throws when the destination
      // already exists. If cancellation stops the coroutine between this delete and the move, only
      // the .bak holds the new text.
      if ( System.IO.File.Exists(filePath) )
      {
        try
        {
          System.IO.File.Delete( filePath );
        }
        catch ( System.Exception e )
        {
          if ( callback != null )
            callback( WRITE_RESULT.Except, string.Format("REMOVE_OLD_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e) );

          yield break;
        }

        yield return 0;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      try
      {
        // Renaming the staged copy completes the replace, and no .bak remains afterwards.
        System.IO.File.Move( backPath, filePath );
      }
      catch ( System.Exception e )
      {
        if ( callback != null )
          callback( WRITE_RESULT.Except, string.Format("MOVE_BACK_TO_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e) );

        yield break;
      }

      yield return 0;
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      if ( callback != null )
        callback( WRITE_RESULT.Ok, null );
    }

    // +---
    public static void CheckVersion( Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataFilePath, System.Action< CHECK_VERSION_RESULT, string > callback )
    {
      // Runs OnCheckVersion. On Saved or New the callback's string is the downloaded version text;
      // on Except it is the download's error message.
      CoroutineTaskManager.AddTask( OnCheckVersion(signal, verUrl, verFilePath, dataFilePath, callback) );
    }

    private static System.Collections.IEnumerator OnCheckVersion( Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataFilePath, System.Action< CHECK_VERSION_RESULT, string > callback )
    {
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      bool readSucceed = false;
      string readData = null;

      // OnDownload is driven inline rather than scheduled separately. Each value it yields is
      // passed on, so its per-frame pacing is kept, and its callback only records the outcome in
      // the two locals.
      for ( var e = OnDownload(signal, verUrl, (readRet, v) => { readSucceed = DOWNLOAD_RESULT.Ok == readRet; readData = v; }); e.MoveNext(); )
      {
        yield return e.Current;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      // This check is also needed after the loop. If OnDownload stopped because of cancellation it
      // never called back, and the still-false readSucceed would otherwise be reported as Except
      // with a null message.
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      if ( !readSucceed )
      {
        if ( callback != null )
          callback( CHECK_VERSION_RESULT.Except, readData );

        yield break;
      }

      var newVersion = readData;

      var ret = CHECK_VERSION_RESULT.New;

      string currentVersion;
      // The comparison is exact, with no trimming, so "1.2\n" against "1.2" gives New. A failed
      // read short-circuits the comparison, so exception text in currentVersion is never compared.
      // A matching version without the data file also gives New.
      if ( TryReadFile(verFilePath, out currentVersion) && newVersion == currentVersion && System.IO.File.Exists(dataFilePath) )
        ret = CHECK_VERSION_RESULT.Saved;

      if ( callback != null )
        callback( ret, newVersion );
    }

    // +---
    public static void Update( Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataUrl, string dataFilePath, string newVersion, System.Action< UPDATE_RESULT, string > callback )
    {
      // Takes newVersion from a CheckVersion callback, or null to download it again from verUrl.
      // On Ok the callback gets the downloaded data text, not the version.
      CoroutineTaskManager.AddTask( OnUpdate(signal, verUrl, verFilePath, dataUrl, dataFilePath, newVersion, callback) );
    }

    private static System.Collections.IEnumerator OnUpdate( Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataUrl, string dataFilePath, string newVersion, System.Action< UPDATE_RESULT, string > callback )
    {
      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      bool readSucceed = false;
      string readData = null;

      System.Collections.IEnumerator e;

      // The data is downloaded first; if that fails, nothing else is fetched or written.
      e = OnDownload( signal, dataUrl, (readRet, d) => { readSucceed = DOWNLOAD_RESULT.Ok == readRet; readData = d; } );
      while ( e.MoveNext() )
      {
        yield return e.Current;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      if ( !readSucceed )
      {
        if ( callback != null )
          callback( UPDATE_RESULT.Except, readData );

        yield break;
      }

      var rawText = readData;

      if ( null == newVersion )
      {
        // Reuses readSucceed and readData, which the lambda overwrites when the download
        // completes.
        e = OnDownload( signal, verUrl, (readRet, v) => { readSucceed = DOWNLOAD_RESULT.Ok == readRet; readData = v; } );
        while ( e.MoveNext() )
        {
          yield return e.Current;
          if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
            yield break;
        }

        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;

        if ( !readSucceed )
        {
          if ( callback != null )
            callback( UPDATE_RESULT.Except, readData );

          yield break;
        }

        newVersion = readData;
      }

      bool writeSucceed = false;
      string err = null;

      // The data file is written before the version file. If the data write fails, the old version
      // file stays in place, so the new version is never recorded for data that was not stored.
      e = OnWrite( signal, dataFilePath, rawText, (writeRet, err_) => { writeSucceed = WRITE_RESULT.Ok == writeRet; err = err_; } );
      while ( e.MoveNext() )
      {
        yield return e.Current;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      if ( !writeSucceed )
      {
        if ( callback != null )
          callback( UPDATE_RESULT.Except, err );

        yield break;
      }

      // The new version is saved only after the data is in place. A later CheckVersion that
      // downloads this same version then reports Saved for as long as the data file exists.
      e = OnWrite( signal, verFilePath, newVersion, (writeRet, err_) => { writeSucceed = WRITE_RESULT.Ok == writeRet; err = err_; } );
      while ( e.MoveNext() )
      {
        yield return e.Current;
        if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
          yield break;
      }

      if ( Ext.Async.CancellableSignal.IsCanceled(signal) )
        yield break;

      if ( !writeSucceed )
      {
        if ( callback != null )
          callback( UPDATE_RESULT.Except, err );

        yield break;
      }

      if ( callback != null )
        callback( UPDATE_RESULT.Ok, rawText );
    }
  }
}
