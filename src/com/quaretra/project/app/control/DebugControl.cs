/*
 * While opened, turns each warning, error, assert and exception log message into a multi-line
 * diagnostic report and appends it to a text file under UnityPath.TempPath. Open subscribes
 * LogCallback to Application.logMessageReceived, and Close removes it. The first Open also runs
 * OpenOnetime, which picks the file name, allocates the shared buffer and sets a 200-report budget
 * that later Close/Open cycles do not reset. GetErrorComment spends one unit of that budget per
 * report. CaptureWWWFileRamUsage separately logs the download RAM cache contents.
 */
namespace com.quaretra.project.app.control
{
  public static class DebugControl
  {
    const string CLASSNAME = "DebugControl";

    // +---
    public static bool IsOpened { get; private set; }

    // +---
    public static void Open()
    {
      // Closing first keeps a repeated Open from subscribing LogCallback twice, which would write
      // every report twice.
      Close();

      IsOpened = true;

      // IsFirstOpen is never set back to true, so reopening keeps appending to the same file with
      // whatever budget remains.
      if ( IsFirstOpen )
      {
        IsFirstOpen = false;
        OpenOnetime();
      }

      UnityEngine.Application.logMessageReceived += LogCallback;
    }

    public static void Close()
    {
      if ( !IsOpened )
        return;

      IsOpened = false;

      UnityEngine.Application.logMessageReceived -= LogCallback;
    }

    // +---
    static bool IsFirstOpen = true;

    /// <summary>
    /// Calling this directly starts a new file name and resets both the budget and the playtime
    /// base.
    /// </summary>
    public static void OpenOnetime()
    {
      LogPlayTime = SEQ.seq.seq_platform_time_ms();

      var now = System.DateTime.UtcNow;
      // The fields are not zero-padded, so month 3 and day 7 appear as ".3.7." in the name.
      var timetag = string.Format(".{0}.{1}.{2}.{3}.{4}.{5}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

      var logPath = UnityPath.TempPath;
      ErrorLogFilePath = string.Format("{0}/ss_error{1}.txt", logPath, timetag);

      ErrorLogSB = new System.Text.StringBuilder( 1024 );
      ErrorLogLimit = 200;
    }

    // +---
    static ulong LogPlayTime = 0UL;
    static System.Text.StringBuilder ErrorLogSB = null;
    static string ErrorLogFilePath = string.Empty;
    static int ErrorLogLimit = 200;

    static void LogCallback( string condition, string stackTrace, UnityEngine.LogType type )
    {
      // Messages logged outside play mode are ignored.
      if ( !UnityEngine.Application.isPlaying )
        return;

      // Plain Log messages are skipped, so Debug.Log output, such as CaptureWWWFileRamUsage's,
      // never reaches the file.
      if ( (UnityEngine.LogType.Assert == type) || (UnityEngine.LogType.Error == type) || (UnityEngine.LogType.Exception == type) || (UnityEngine.LogType.Warning == type) )
      {
        // Any failure while building or appending the report is swallowed, so the handler cannot
        // throw back into the logging call. File.AppendAllText creates the file on the first
        // report.
        try
        {
          var errorData = GetErrorComment( condition, stackTrace, type );
          if ( !string.IsNullOrEmpty(errorData) )
            System.IO.File.AppendAllText( ErrorLogFilePath, errorData );
        }
        catch ( System.Exception )
        {
        }
      }
    }

    static string GetErrorComment( string log, string stackTrace, UnityEngine.LogType type )
    {
      // Once 200 reports have been built, the budget is spent and an empty string is returned.
      // LogCallback skips empty strings, so the file stops growing.
      if ( 0 >= ErrorLogLimit )
        return string.Empty;

      --ErrorLogLimit;

      // One buffer is reused for every report and cleared here; the text is returned through
      // ToString at the end.
      ErrorLogSB.Length = 0;

      // Each field is appended in its own try block, so one failing source, such as a null static,
      // loses only that field.
      try
      {
        ErrorLogSB.Append( "\r\n----------" );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* state:" ).Append( type );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* log:" ).Append( log );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        try
        {
          ErrorLogSB.Append( "\r\n* callstack:" );
        }
        catch ( System.Exception )
        {
        }

        // The printed index is the line's position in the split array, counting skipped empty
        // lines: "A\n\nB" gives [0] A and [2] B. A null stackTrace makes Split throw; the outer
        // catch handles it and leaves only the header.
        var stackTraceLines = stackTrace.Split(new char[] { '\n' });
        for ( int i=0, imax=stackTraceLines.Length; i < imax; ++i )
        {
          if ( string.IsNullOrEmpty(stackTraceLines[i]) )
            continue;

          try
          {
            ErrorLogSB.Append( "\r\n    [" ).Append( i ).Append( "] " ).Append( stackTraceLines[i] );
          }
          catch ( System.Exception )
          {
          }
        }
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* date(utc):" ).Append( System.DateTime.UtcNow );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* version:" ).Append( VersionControl.VersionStringDevelopment ).Append(", os:").Append(UnityEngine.Application.platform).Append(", device:").Append(UnityEngine.SystemInfo.deviceModel).Append(", type:").Append(UnityEngine.SystemInfo.deviceType).Append(", name:").Append(UnityEngine.SystemInfo.deviceName);
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* asset:" ).Append(VersionControl.VersionClientApi).Append(", i:").Append(AssetControl.InstalledAssetVersion);
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* scene:" ).Append( SceneControl.SceneId );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        var userId = UnityEngine.PlayerPrefs.GetString( "User_Id", string.Empty );
        try
        {
          ErrorLogSB.Append( "\r\n* user:" ).Append(!string.IsNullOrEmpty(userId) ? userId : "null");
        }
        catch ( System.Exception )
        {
        }
      }
      catch ( System.Exception )
      {
      }

      try
      {
        // Milliseconds since OpenOnetime are scaled to seconds, so 1500 ms gives 1.5 sec.
        ErrorLogSB.Append( "\r\n* playtime:" ).Append((float)(SEQ.seq.seq_platform_time_ms()-LogPlayTime)*0.001f).Append(" sec");
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n* restart:" ).Append( Restart.Generation );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        if ( null != Ext.Unity3D.Cdn.WWWFile.RamCacheMap )
        {
          try
          {
            // WeightCurrent is divided by 1024 twice for the MB figure, so 3145728 shows as 3.
            ErrorLogSB.Append("\r\n* wwwfile.ramcache size:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.WeightCurrent/1024f/1024f).Append(" MB, count:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.Count).Append(", commited:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.CommitCount);
          }
          catch ( System.Exception )
          {
          }
        }
        else
        {
          try
          {
            ErrorLogSB.Append("\r\n* wwwfile.ramcache size:0 MB, count:0, commited:0");
          }
          catch ( System.Exception )
          {
          }
        }
      }
      catch ( System.Exception )
      {
      }

      try
      {
        // Writes one line per worker slot with its state and queue count. A null slot prints
        // "null" and a null queue prints 0.
        if ( null != Ext.Unity3D.Cdn.WWWFile.LoadList )
        {
          for ( int i=0; i < Ext.Unity3D.Cdn.WWWFile.LoadList.Length; ++i )
          {
            try
            {
              ErrorLogSB.Append( "\r\n* wwwfile.worker[" ).Append( i ).Append( "]:" );

              if ( null != Ext.Unity3D.Cdn.WWWFile.LoadList[i] )
              {
                var list = Ext.Unity3D.Cdn.WWWFile.LoadList[i];
                ErrorLogSB.Append( list.state ).Append( ", count:" );
                if ( null != list.list )
                  ErrorLogSB.Append(list.list.Count);
                else
                  ErrorLogSB.Append('0');
              }
              else
              {
                ErrorLogSB.Append( "null" );
              }
            }
            catch ( System.Exception )
            {
            }
          }
        }

        if ( null != Ext.Unity3D.Cdn.WWWFile.SoloList )
        {
          try
          {
            ErrorLogSB.Append( "\r\n* wwwfile.worker(solo):" ).Append( Ext.Unity3D.Cdn.WWWFile.SoloList.Count );
          }
          catch ( System.Exception )
          {
          }
        }
      }
      catch ( System.Exception )
      {
      }

      try
      {
        ErrorLogSB.Append( "\r\n" );
      }
      catch ( System.Exception )
      {
      }

      return ErrorLogSB.ToString();
    }

    // +---
    public static void CaptureWWWFileRamUsage()
    {
      var builder = new System.Text.StringBuilder( 1024 );

      // A single counter runs across both collections, so Background entries continue the
      // numbering after Foreground ones: two Foreground entries and one Background entry give
      // c[0], c[1], u[2].
      var i = 0;
      var dic = Ext.Unity3D.Cdn.WWWFile.RamCacheMap;
      if ( null != dic )
      {
        builder.Append( "count:" ).Append(dic.Count).Append("/").Append(dic.Capacity).Append(", weight:").Append(dic.WeightCurrent/1024f/1024f).Append('/').Append(dic.WeightCapacity/1024f/1024f).Append(" MB\n");
        
        if ( null != dic.Foreground )
        {
          // Foreground is enumerated as key/value pairs and their values are printed; Background
          // yields its entries directly.
          foreach ( var ielm in dic.Foreground )
          {
            var val = ielm.Value;
            builder.Append( "c[" ).Append( i++ ).Append( ", r:" ).Append(val.RefCount).Append("]:").Append( val.Key ).Append( "\n" );
          }
        }

        if ( null != dic.Background )
        {
          foreach ( var ielm in dic.Background )
          {
            var val = ielm;
            builder.Append( "u[" ).Append( i++ ).Append( ", r:" ).Append(val.RefCount).Append("]:").Append( val.Key ).Append( "\n" );
          }
        }
      }

      // Logged at Log type, which LogCallback ignores, so the capture is not written to the error
      // file.
      UnityEngine.Debug.Log( builder.ToString() );
    }
  }
}
