/*
 * Connects the HockeyAppAndroid and HockeyAppIOS instances, when present, to handlers that build a
 * diagnostic developer comment and decide whether a log message or exception is reported. Open
 * installs the handlers on whichever Ptr instances exist at that moment, and Close clears them by
 * setting them to null. Verify walks the static filters table, where the first entry whose
 * keywords all appear in the message decides, by its remaining SendCount, whether that message
 * passes. The counts live in a static list and are only ever decremented, so each entry's
 * allowance is used up once per process.
 */
namespace com.quaretra.project.app.control
{
  public static class HockeyAppControl
  {
    const string CLASSNAME = "HockeyAppControl";
    static System.Text.StringBuilder developerCommentBuilder = new System.Text.StringBuilder( 1024 );

    // +---
    public static bool IsOpened { get; private set; }

    // +---
    public static void Open()
    {
      // Closing first clears any earlier handlers before new ones are set.
      Close();

      IsOpened = true;

      // Ptr is read only here, so an instance that appears after Open gets no handlers until Open
      // is called again.
      var hockAppAndroid = HockeyAppAndroid.Ptr;
      if ( (null != hockAppAndroid) )
      {
        hockAppAndroid.DeveloperCommendHandler = GetDeveloperComment;
        // Only the message text is checked. The stack trace and log type are ignored, and
        // exceptions are judged by e.Message alone.
        hockAppAndroid.VerifyLogHandler = (logString, stackTrace, type) => { return Verify(logString); };
        hockAppAndroid.VerifyExceptHandler = (e) => { return Verify(e.Message); };
      }

      var hockAppIOS = HockeyAppIOS.Ptr;
      if ( (null != hockAppIOS) )
      {
        hockAppIOS.DeveloperCommendHandler = GetDeveloperComment;
        hockAppIOS.VerifyLogHandler = (logString, stackTrace, type) => { return Verify(logString); };
        hockAppIOS.VerifyExceptHandler = (e) => { return Verify(e.Message); };
      }
    }

    public static void Close()
    {
      if ( !IsOpened )
        return;

      IsOpened = false;

      var hockAppIOS = HockeyAppIOS.Ptr;
      if ( (null != hockAppIOS) )
      {
        hockAppIOS.DeveloperCommendHandler = null;
        hockAppIOS.VerifyLogHandler = null;
        hockAppIOS.VerifyExceptHandler = null;
      }

      var hockAppAndroid = HockeyAppAndroid.Ptr;
      if ( (null != hockAppAndroid) )
      {
        hockAppAndroid.DeveloperCommendHandler = null;
        hockAppAndroid.VerifyLogHandler = null;
        hockAppAndroid.VerifyExceptHandler = null;
      }
    }

    /// <summary>
    /// Builds the same fields as DebugControl's error report except the separator, the callstack
    /// and the asset line. Playtime comes from Time.time instead of a platform clock base. The
    /// static builder is cleared and reused on every call.
    /// </summary>
    static string GetDeveloperComment()
    { 
      developerCommentBuilder.Length = 0;

      try
      {
        developerCommentBuilder.Append( "\r\n* date(utc):" ).Append( System.DateTime.UtcNow );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        developerCommentBuilder.Append( "\r\n* version:" ).Append( VersionControl.VersionStringDevelopment ).Append(", os:").Append(UnityEngine.Application.platform).Append(", device:").Append(UnityEngine.SystemInfo.deviceModel).Append(", type:").Append(UnityEngine.SystemInfo.deviceType).Append(", name:").Append(UnityEngine.SystemInfo.deviceName);
      }
      catch ( System.Exception )
      {
      }

      try
      {
        developerCommentBuilder.Append( "\r\n* scene:" ).Append( SceneControl.SceneId );
      }
      catch ( System.Exception )
      {
      }

      try
      {
        var userId = UnityEngine.PlayerPrefs.GetString( "User_Id", string.Empty );
        try
        {
          developerCommentBuilder.Append( "\r\n* user:" ).Append(!string.IsNullOrEmpty(userId) ? userId : "null");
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
        // Time.time counts seconds since the game started, not since Open.
        developerCommentBuilder.Append( "\r\n* playtime:" ).Append( UnityEngine.Time.time ).Append(" sec");
      }
      catch ( System.Exception )
      {
      }

      try
      {
        developerCommentBuilder.Append( "\r\n* restart:" ).Append( Restart.Generation );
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
            developerCommentBuilder.Append("\r\n* wwwfile.ramcache size:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.WeightCurrent/1024f/1024f).Append(" MB, count:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.Count).Append(", commited:").Append(Ext.Unity3D.Cdn.WWWFile.RamCacheMap.CommitCount);
          }
          catch ( System.Exception )
          {
          }
        }
        else
        {
          try
          {
            developerCommentBuilder.Append("\r\n* wwwfile.ramcache size:0 MB, count:0, commited:0");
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
        if ( null != Ext.Unity3D.Cdn.WWWFile.LoadList )
        {
          for ( int i=0; i < Ext.Unity3D.Cdn.WWWFile.LoadList.Length; ++i )
          {
            try
            {       
              developerCommentBuilder.Append( "\r\n* wwwfile.worker[" ).Append( i ).Append( "]:" );

              if ( null != Ext.Unity3D.Cdn.WWWFile.LoadList[i] )
              {
                var list = Ext.Unity3D.Cdn.WWWFile.LoadList[i];
                developerCommentBuilder.Append( list.state ).Append( ", count:" );
                if ( null != list.list )
                  developerCommentBuilder.Append(list.list.Count);
                else
                  developerCommentBuilder.Append('0');
              }
              else
              {
                developerCommentBuilder.Append( "null" );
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
            developerCommentBuilder.Append( "\r\n* wwwfile.worker(solo):" ).Append( Ext.Unity3D.Cdn.WWWFile.SoloList.Count );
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
        developerCommentBuilder.Append( "\r\n" );
      }
      catch ( System.Exception )
      {
      }

      return developerCommentBuilder.ToString();
    }

    static bool Verify( string str )
    {
      // Filters are tried in list order, and only the first whose keywords all match decides. A
      // message that matches none returns true.
      for ( int i=0, imax=filters.Count; i < imax; ++i )
      {
        var filter = filters[i];
        if ( null == filter )
          continue;

        var keywords = filter.Keywords;
        if ( null == keywords && 0 >= keywords.Length )
          continue;

        bool matchAll = true;
        for ( int k=0, kmax=keywords.Length; k < kmax; ++k )
        {
          var keyword = keywords[ k ];
          // string.Contains is an ordinal, case-sensitive match, so "404: Not Found" does not
          // match "404: not found".
          if ( !str.Contains(keyword) )
          {
            matchAll = false;
            break;
          }
        }

        // With SendCount 1, the first matching message passes and brings the count to 0, and every
        // later match returns false. Entries that start at 0 suppress every match.
        if ( matchAll )
        {
          // カウントが0ならフィルタ
          if ( 0 >= filter.SendCount )
            return false;

          // それ以外は検知！
          --filter.SendCount;
          break;
        }
      }

      return true;
    }

    /// <summary>
    /// SendCount is how many more matching messages may pass. Verify decrements it in place, so the
    /// table is mutable state shared by all callers.
    /// </summary>
    class FilterData
    {
      public int SendCount;
      public string[] Keywords;
    }

    /// <summary>
    /// All of an entry's keywords must occur as substrings of the message. Order matters, because a
    /// message that matches two entries is judged by the earlier one.
    /// </summary>
    static System.Collections.Generic.List<FilterData> filters = new System.Collections.Generic.List<FilterData>()
    {
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "-10603","MINA" } },

      new FilterData(){ SendCount = 1, Keywords = new string[]{ "-10602","MINA" } },

      // WWWFILE_ERROR: The network connection was lost
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","The network connection was lost" } },

      // WWWFILE_ERROR: The Internet connection appears to be offline
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","The Internet connection appears to be offline" } },

      // WWWFILE_ERROR: A server with the specified hostname could not be found
      new FilterData(){ SendCount = 1, Keywords = new string[]{ "WWWFILE_ERROR:","A server with the specified hostname could not be found" } },

      // WWWFILE_ERROR: The request timed out
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","The request timed out" } },

      // WWWFILE_ERROR: 404: not found
      new FilterData(){ SendCount = 1, Keywords = new string[]{ "WWWFILE_ERROR:","404: not found" } },

      // WWWFILE_ERROR: 500: internal server error
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","500: internal server error" } },

      // WWWFILE_ERROR: 502: bad gateway
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","502: bad gateway" } },

      // WWWFILE_ERROR: 503: service unavailable
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","503: service unavailable" } },

      // WWWFILE_ERROR: java.net.UnknownHostException
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_ERROR:","java.net.UnknownHostException" } },

      // WWWFILE_EXCEPT: Bad network state! isInvalid:true
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "WWWFILE_EXCEPT:","Bad network state! isInvalid:" } },

      // CLIENT:DECRIPT_ERROR
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "CLIENT:DECRIPT_ERROR" } },

      // CLIENT:HTTP_EXCEPT
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "CLIENT:HTTP_EXCEPT" } },

      // CLIENT:TIMEOUT
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "CLIENT:TIMEOUT" } },

      // HTTP ERROR:java.io.FileNotFoundException
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "HTTP ERROR","java.io.FileNotFoundException" } },

      // HTTP ERROR:ECONNREFUSED
      new FilterData(){ SendCount = 0, Keywords = new string[]{ "HTTP ERROR","ECONNREFUSED" } },
    };
  }
}
