/*
 * Loads every UpdateNoticeData row into a code-keyed map, and each Data builds and registers its
 * image download path at construction. UpdateDisplayList then keeps only the notices for the
 * current built-in language and orders them by Index. From those it keeps the ones whose display
 * term contains the current time and whose show limit exceeds ShowCount, the count persisted in
 * UserControl.Prefs. Open builds the list once; later changes to the time or to ShowCount need
 * another UpdateDisplayList call. IsValid checks the existing list against the current ShowCount.
 */
using System;
using System.Collections.Generic;

using Ext.Collection.AntiGC;
using DownloadPath = Ext.Unity3D.Cdn.WWWFile.DownloadPath;
using UnityEngine;

using com.quaretra.project.app.util;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents{
  /// <summary>
  /// 업데이트 공지 컨트롤
  /// </summary>
  public class UpdateNoticeControl{
    private const string CLASSNAME = "UpdateNoticeControl";

    // 새로고침 시간
    public static int RefreshTime = 300;

    /// <summary>
    /// The count is stored in the user preferences under a fixed key and reads as 0 when it was
    /// never set.
    /// </summary>
    public static int ShowCount{
      get{ return UserControl.Prefs.GetInt( "update_notice_show_count", 0 ); }
      set{ UserControl.Prefs.SetInt( "update_notice_show_count", value, false ); }
    }

    public static bool IsOpened{ get; private set; }

    public static Dictionary< short, Data > Map{ get; private set; }

    public static FastArray< Data > DisplayList{ get; private set; }
    
    public static void Open(){
      Close();
      IsOpened = true;
      Map = new Dictionary< short, Data >( Storage< short, UpdateNoticeData >.Count );
      var iterator = Storage< short, UpdateNoticeData >.First;
      while( iterator != null ){
        var pair = iterator.Value;
        iterator = iterator.Next;
        var data = new Data( pair.Value );
        Map.Add( pair.Key, data );
      }
      // The display list is built as soon as the map is filled, so DisplayList is non-null
      // whenever IsOpened is true.
      UpdateDisplayList();
    }
    
    public static void Close(){
      if( IsOpened ){
        IsOpened = false;
        Map = null;
        DisplayList = null;
      }
    }

    public static Data Find( short code ){
      Data data;
      if( IsOpened && Map.TryGetValue( code, out data ) ){
        return data;
      }
      return null;
    }

    public static void UpdateDisplayList(){
      if( IsOpened ){
        var sortList = new List< Data >();
        var iterator = Map.GetEnumerator();
        while( iterator.MoveNext() ){
          // A failure while reading one notice is logged and that notice is skipped, so one bad
          // row does not stop the list from being built.
          try{
            var data = iterator.Current.Value;
            if( data.TargetLanguage == LocaleControl.LanguageBuiltInType ){
              sortList.Add( data );
            }
          }catch( Exception e ){
            Debug.LogWarning( e );
          }
        }
        // Sorting is ascending by Index. List.Sort is not stable, so notices with equal Index
        // values can come out in any order.
        sortList.Sort( delegate( Data l, Data r ){
          return (l.Index < r.Index) ? -1 : ( (l.Index > r.Index) ? 1 : 0 );
        } );
        // One timestamp is taken for the whole pass, so every notice is tested against the same
        // moment.
        var now = TimeControl.CurrentTime;
        // Capacity is set to the number of language matches, which is the most the time and limit
        // filters can keep.
        DisplayList = new FastArray<Data>( sortList.Count );
        for( var i = 0; i < sortList.Count; ++i ){
          try{
            var data = sortList[ i ];
            if( data.IsDisplayed( now ) && data.IsActivated( UpdateNoticeControl.ShowCount ) ){
              // Each notice that throws during its checks is logged with its position in the
              // sorted list and left out.
              DisplayList.Add( data );
            }
          }catch( Exception e ){
            Debug.LogWarning( e );
            Debug.LogWarning( "IDX:" + i );
          }
        }
      }
    }

    public static bool IsValid{
      get{
        if( IsOpened ){
          // The list was filtered with the ShowCount at build time, so this re-checks the current
          // count. E.g. a notice with ShowLimit 3 is listed when ShowCount is 2, but it no longer
          // counts here once ShowCount reaches 3.
          for( int i = 0; i < DisplayList.Count; ++i ){
            Data data = DisplayList[ i ];
            if( data.IsActivated( ShowCount ) ){
              return true;
            }
          }
        }

        return false;
      }
    }
    
    public class Data{
      private UpdateNoticeData model;

      public Data( UpdateNoticeData model ){
        this.model = model;
        // The image path is built eagerly and registered for download during Open, with the notice
        // code passed to ToImagePath.
        this.ImagePath = AssetPathControl.ToImagePath( this.model.image, AssetPathControl.PATH_FOLDER_IMAGE_UPDATE_NOTICE, Code.ToString(), null );
        AssetControl.AddDownloadPath( this.ImagePath );
      }
      
      /// <summary>
      /// 코드
      /// </summary>
      public short Code{
        get{
          return this.model.code;
        }
      }

      /// <summary>
      /// 공지 인덱스
      /// </summary>
      public short Index{
        get{
          return this.model.index;
        }
      }
      
      /// <summary>
      /// 노출 언어
      /// </summary>
      public Language TargetLanguage{
        get{
          return this.model.targetLanguage;
        }
      }

      /// <summary>
      /// 노출 횟수
      /// </summary>
      public short? ShowLimit{
        get{
          return this.model.showLimit;
        }
      }

      /// <summary>
      /// 제목
      /// </summary>
      public string Subject{
        get{
          return this.model.subject;
        }
      }

      /// <summary>
      /// 내용
      /// </summary>
      public string Description{
        get{
          return this.model.description;
        }
      }
      
      /// <summary>
      /// 노출 시간
      /// </summary>
      public Term DisplayTerm{
        get{
          // A new Term is built from the model through TypeUtility.ToTerm on each read, and
          // IsDisplayed uses it.
          return TypeUtility.ToTerm( this.model, 5, -5 );
        }
      }
      
      /// <summary>
      /// 이미지 패스
      /// </summary>
      public DownloadPath ImagePath{ get; set; }

      /// <summary>
      /// 노출 가능한가
      /// </summary>
      public bool IsDisplayed( DateTime now ){
        return this.DisplayTerm.Contains( now );
      }

      /// <summary>
      /// 제한 회수에 도달하지 않았는가
      /// </summary>
      public bool IsActivated( int count ){
        // A missing limit, or one of 0 or less, means no limit. Otherwise a notice stays active
        // while count is below the limit, e.g. with a limit of 2 a count of 1 is active and a
        // count of 2 is not.
        if( this.ShowLimit.HasValue && 0 < this.ShowLimit.Value ){
          return count < this.ShowLimit.Value;
        }
        return true;
      }
    }
  }
}
