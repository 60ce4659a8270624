/*
 * Loads every ThemeTypeData row into a code-keyed map of Data wrappers, using the same Open, Close
 * and Find cycle as the other content controls. Each Data parses three optional JSON coordinate
 * strings into Vector2 values at construction. It then builds a table of card grade image paths
 * with five grade rows and one column per TYPE, plus a background image path and one path per
 * animation frame. Every one of those paths is passed to AssetControl.AddDownloadPath at
 * construction, so all are built once, during Open. The paths are cached in fields and reused on
 * later reads.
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
  /// 테마타입 컨트롤
  /// </summary>
  public class ThemeTypeControl{
    private const string CLASSNAME = "ThemeTypeControl";

    public static bool IsOpened{ get; private set; }

    public static Dictionary< short, Data > Map{ get; private set; }

    /// <summary>
    /// Each TYPE has two uses: its numeric value picks a column in the grade image table (Large 0,
    /// Small 1, Collection 2), and its name is passed as text to AssetPathControl.ConvertImageURL.
    /// </summary>
    public enum TYPE{
      Large,
      Small,
      Collection,
    }

    public static void Open(){
      Close();
      IsOpened = true;
      Map = new Dictionary< short, Data >( Storage< short, ThemeTypeData >.Count );
      var iterator = Storage< short, ThemeTypeData >.First;
      while( iterator != null ){
        var pair = iterator.Value;
        iterator = iterator.Next;
        var data = new Data( pair.Value );
        Map.Add( pair.Key, data );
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
      private ThemeTypeData model;
      private List< List< DownloadPath > > gradeImagePathList;
      private DownloadPath backgroundImagePath;
      private List< DownloadPath > backgroundAnimImagePath;

      public Data( ThemeTypeData model ){
        this.model = model;
        // A null or empty string leaves the position at its default (0, 0). Otherwise the text
        // must be a JSON object whose properties map onto Vector2's fields, e.g. {"x":12,"y":-4}
        // gives (12, -4). Invalid JSON makes JObject.Parse throw out of the constructor and so out
        // of Open.
        if( !string.IsNullOrEmpty( this.model.emblemPosition ) ){
          JObject obj = JObject.Parse( this.model.emblemPosition );
          if( null != obj ){
            this.EmblemPosition = obj.ToObject< Vector2 >();
          }
        }
        if( !string.IsNullOrEmpty( this.model.namePosition ) ){
          JObject obj = JObject.Parse( this.model.namePosition );
          if( null != obj ){
            this.NamePosition = obj.ToObject< Vector2 >();
          }
        }
        if( !string.IsNullOrEmpty( this.model.themePosition ) ){
          JObject obj = JObject.Parse( this.model.themePosition );
          if( null != obj ){
            this.ThemePosition = obj.ToObject< Vector2 >();
          }
        }
        // This steps through CardGrade from C up to R inclusive and registers all three image
        // variants for each grade. That first call to GetGradeImagePath builds the whole table.
        for( CardGrade grade = CardGrade.C; grade <= CardGrade.R; ++grade ){
          AssetControl.AddDownloadPath( this.GetGradeImagePath( grade, TYPE.Large ) );
          AssetControl.AddDownloadPath( this.GetGradeImagePath( grade, TYPE.Small ) );
          AssetControl.AddDownloadPath( this.GetGradeImagePath( grade, TYPE.Collection ) );
        }
        AssetControl.AddDownloadPath( this.BackgroundImagePath );
        // The null check covers rows with no backgroundAnimation. AnimationCount bounds the loop,
        // so an absent count registers no frames.
        for( int i = 0; null != this.BackgroundAnimImagePath && i < this.AnimationCount; ++i ){
          AssetControl.AddDownloadPath( this.BackgroundAnimImagePath[ i ] );
        }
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
      /// 애니매이션 개수
      /// </summary>
      public short AnimationCount{
        get{
          // An absent count reads as 0, which means no animation frame paths are built or
          // registered.
          return ( this.model.animationCount != null ? this.model.animationCount.Value : (short)0 );
        }
      }
      
      /// <summary>
      /// 애니매이션 한 진행 시간
      /// </summary>
      public double AnimationTime{
        // An absent time reads as 0.0.
        get{
          return ( this.model.animationTime != null ? this.model.animationTime.Value : 0.0d );
        }
      }

      /// <summary>
      /// 엠블럼 표시 좌표 (default: { 0, 0 })
      /// </summary>
      public Vector2 EmblemPosition{ get; private set; }
      
      /// <summary>
      /// 이름 표시 좌표 (default: { 0, 0 })
      /// </summary>
      public Vector2 NamePosition{ get; private set; }
      
      /// <summary>
      /// 테마 표시 좌표 (default: { 0, 0 })
      /// </summary>
      public Vector2 ThemePosition{ get; private set; }

      /// <summary>
      /// 테마타입 등급 이미지 패스
      /// </summary>
      public DownloadPath GetGradeImagePath( CardGrade grade, TYPE type ){
        // The first call builds the table for every grade at once, and later calls only index into
        // it. Rows are added in the order C, B, A, S, R, and a row is looked up by (int)grade, so
        // each row lines up with its grade only if CardGrade's values run C = 0 through R = 4 in
        // this order.
        if( null == this.gradeImagePathList ){
          this.gradeImagePathList = new List< List< DownloadPath > >();
          // Each grade's model image value is combined with the TYPE name to form one URL per
          // variant. The table's three entries, Large, Small and Collection, follow TYPE's numeric
          // order.
          string imageUrlLarge = AssetPathControl.ConvertImageURL( this.model.gradeC, TYPE.Large.ToString() );
          string imageUrlSmall = AssetPathControl.ConvertImageURL( this.model.gradeC, TYPE.Small.ToString() );
          string imageUrlCollection = AssetPathControl.ConvertImageURL( this.model.gradeC, TYPE.Collection.ToString() );
          // The last argument is the suffix passed to ToImagePath for that grade and variant,
          // along with the theme type code.
          this.gradeImagePathList.Add( new List< DownloadPath >(){
            AssetPathControl.ToImagePath( imageUrlLarge, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "c_l" ),
            AssetPathControl.ToImagePath( imageUrlSmall, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_c_s" ),
            AssetPathControl.ToImagePath( imageUrlCollection, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_c_c" ),
          } );
          imageUrlLarge = AssetPathControl.ConvertImageURL( this.model.gradeB, TYPE.Large.ToString() );
          imageUrlSmall = AssetPathControl.ConvertImageURL( this.model.gradeB, TYPE.Small.ToString() );
          imageUrlCollection = AssetPathControl.ConvertImageURL( this.model.gradeB, TYPE.Collection.ToString() );
          this.gradeImagePathList.Add( new List< DownloadPath >(){
            AssetPathControl.ToImagePath( imageUrlLarge , AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "b_l" ),
            AssetPathControl.ToImagePath( imageUrlSmall , AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "b_s" ),
            AssetPathControl.ToImagePath( imageUrlCollection , AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "b_c" ),
          } );
          imageUrlLarge = AssetPathControl.ConvertImageURL( this.model.gradeA, TYPE.Large.ToString() );
          imageUrlSmall = AssetPathControl.ConvertImageURL( this.model.gradeA, TYPE.Small.ToString() );
          imageUrlCollection = AssetPathControl.ConvertImageURL( this.model.gradeA, TYPE.Collection.ToString() );
          this.gradeImagePathList.Add( new List< DownloadPath >(){
            AssetPathControl.ToImagePath( imageUrlLarge, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_a_l" ),
            AssetPathControl.ToImagePath( imageUrlSmall, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_a_s" ),
            AssetPathControl.ToImagePath( imageUrlCollection, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_a_c" ),
          } );
          imageUrlLarge = AssetPathControl.ConvertImageURL( this.model.gradeS, TYPE.Large.ToString() );
          imageUrlSmall = AssetPathControl.ConvertImageURL( this.model.gradeS, TYPE.Small.ToString() );
          imageUrlCollection = AssetPathControl.ConvertImageURL( this.model.gradeS, TYPE.Collection.ToString() );
          this.gradeImagePathList.Add( new List< DownloadPath >(){
            AssetPathControl.ToImagePath( imageUrlLarge, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_s_l" ),
            AssetPathControl.ToImagePath( imageUrlSmall, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_s_s" ),
            AssetPathControl.ToImagePath( imageUrlCollection, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_s_c" ),
          } );
          imageUrlLarge = AssetPathControl.ConvertImageURL( this.model.gradeR, TYPE.Large.ToString() );
          imageUrlSmall = AssetPathControl.ConvertImageURL( this.model.gradeR, TYPE.Small.ToString() );
          imageUrlCollection = AssetPathControl.ConvertImageURL( this.model.gradeR, TYPE.Collection.ToString() );
          this.gradeImagePathList.Add( new List< DownloadPath >(){
            AssetPathControl.ToImagePath( imageUrlLarge, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_r_l" ),
            AssetPathControl.ToImagePath( imageUrlSmall, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_r_s" ),
            AssetPathControl.ToImagePath( imageUrlCollection, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_GRADE, Code.ToString(), "_r_c" ),
          } );
        }
        // Only the grade is range-checked: a negative value, or one at or beyond the five rows,
        // returns null. The type indexes its three-entry row directly.
        int gradeIndex = (int) grade;
        if( gradeIndex < 0 || this.gradeImagePathList.Count <= gradeIndex )
        {
          return null;
        }
        return this.gradeImagePathList[ (int) grade ][ (int) type ];
      }

      /// <summary>
      /// 카드 배경 이미지 패스
      /// </summary>
      public DownloadPath BackgroundImagePath{
        get{
          // With no background image name this returns null on every read and caches nothing.
          if( string.IsNullOrEmpty( this.model.backgroundImage ) ){
            return null;
          }
          if( null == this.backgroundImagePath ){
            this.backgroundImagePath = AssetPathControl.ToImagePath( this.model.backgroundImage, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_BG, Code.ToString(), null );
          }
          return this.backgroundImagePath;
        }
      }

      /// <summary>
      /// 카드 배경 애니매이션 패스
      /// </summary>
      public List< DownloadPath > BackgroundAnimImagePath{
        get{
          // With no animation name this returns null. With a name but an AnimationCount of 0, it
          // builds and caches an empty list.
          if( string.IsNullOrEmpty( this.model.backgroundAnimation ) ){
            return null;
          }
          if( null == this.backgroundAnimImagePath ){
            this.backgroundAnimImagePath = new List< DownloadPath >();
            for( int i = 0; i < this.AnimationCount; ++i ){
              // Each frame's URL and suffix come from its index, e.g. an AnimationCount of 3
              // builds three paths with suffixes "_0", "_1" and "_2".
              string imageUrl = AssetPathControl.ConvertImageURL( this.model.backgroundAnimation, i.ToString() );
              DownloadPath imagePath = AssetPathControl.ToImagePath( imageUrl, AssetPathControl.PATH_FOLDER_IMAGE_THEME_TYPE_BG_ANIM, Code.ToString(), string.Format( "_{0}", i.ToString() ) );
              this.backgroundAnimImagePath.Add( imagePath );
            }
          }
          return this.backgroundAnimImagePath;
        }
      }
    }
  }

}
