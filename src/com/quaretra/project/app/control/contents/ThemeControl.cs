/*
 * Loads every ThemeData row into a code-keyed map of Data wrappers, using the same Open, Close and
 * Find cycle as the other content controls. Each Data reads both of its name image path properties
 * during construction and passes them to AssetControl.AddDownloadPath. Because those properties
 * build and cache their paths lazily, every path is created during Open rather than on first
 * display. The localized name is looked up through LocaleControl on each read.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine;

using DownloadPath = Ext.Unity3D.Cdn.WWWFile.DownloadPath;

using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.contents{
  /// <summary>
  /// 테마 컨트롤
  /// </summary>
  public class ThemeControl{
    private const string CLASSNAME = "ThemeControl";

    public static bool IsOpened{ get; private set; }

    public static Dictionary< short, Data > Map{ get; private set; }

    public static void Open(){
      Close();
      IsOpened = true;
      // The map's capacity is preset from the storage count, so filling it does not resize it.
      ThemeControl.Map = new Dictionary< short, Data >( Storage< short, ThemeData >.Count );
      var iterator = Storage< short, ThemeData >.First;
      while( iterator != null ){
        var pair = iterator.Value;
        iterator = iterator.Next;
        var data = new Data( pair.Value );
        ThemeControl.Map.Add( pair.Key, data );
      }
    }
    
    public static void Close(){
      if( IsOpened ){
        IsOpened = false;
        Map = null;
      }
    }

    public static Data Find( short code ){
      Data data;
      if( IsOpened && Map.TryGetValue( code, out data ) ){
        return data;
      }
      return null;
    }
    
    public class Data{
      private ThemeData model;
      private DownloadPath smallNameImagePath;
      private DownloadPath largeNameImagePath;

      public Data( ThemeData model ){
        this.model = model;
        // Reading these properties here runs their lazy builders, so both paths are built and
        // registered once per theme while Open runs.
        AssetControl.AddDownloadPath( this.SmallNameImagePath );
        AssetControl.AddDownloadPath( this.LargeNameImagePath );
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
      /// 이름
      /// </summary>
      public string Name{
        get{
          // The model stores only a locale key, and each read resolves it through
          // LocaleControl.GetString.
          return LocaleControl.GetString( this.model.localeName );
        }
      }

      /// <summary>
      /// 테마 인덱스
      /// </summary>
      public short Index{
        get{
          return this.model.index;
        }
      }

      /// <summary>
      /// 분석 데이터
      /// </summary>
      public string AnalyticsData{
        get{
          return this.model.analyticsData;
        }
      }
      
      /// <summary>
      /// 테마타입 코드
      /// </summary>
      public short ThemeTypeCode{
        get{
          return this.model.themeTypeCode;
        }
      }

      /// <summary>
      /// 테마이름 이미지 작은 패스
      /// </summary>
      public DownloadPath SmallNameImagePath{
        get{
          // The built path is cached after the first read. If ToImagePath returns null, the build
          // runs again on every later read.
          if( null == this.smallNameImagePath ){
            // The theme code and the "_s" suffix are passed along with the small image name; the
            // large variant below differs only in its model field and the "_l" suffix.
            this.smallNameImagePath = AssetPathControl.ToImagePath( this.model.nameImageSmall, AssetPathControl.PATH_FOLDER_IMAGE_THEME_NAME, Code.ToString(), "_s" );
          }
          return this.smallNameImagePath;
        }
      }
      
      /// <summary>
      /// 테마이름 이미지 큰 패스
      /// </summary>
      public DownloadPath LargeNameImagePath{
        get{
          if( null == this.largeNameImagePath ){
            this.largeNameImagePath = AssetPathControl.ToImagePath( this.model.nameImageLarge, AssetPathControl.PATH_FOLDER_IMAGE_THEME_NAME, Code.ToString(), "_l" );
          }
          return this.largeNameImagePath;
        }
      }
    }
  }
}
