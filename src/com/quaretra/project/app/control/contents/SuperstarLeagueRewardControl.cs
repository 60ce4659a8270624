/*
 * Builds an in-memory lookup of league reward rows keyed by their storage code, wrapping each
 * FenmevanStageRewardData row in a Data object. Open discards any previous map, then walks the
 * storage's linked iterator and adds one Data per entry. Find returns null until Open has run,
 * after Close, or when the code is absent. Each Data parses the row's JSON reward item list once,
 * at construction. It exposes nullable model columns with 0 as the default, and resolves per-slot
 * icon download paths through ExtraResourceControl.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

using DownloadPath = Ext.Unity3D.Cdn.WWWFile.DownloadPath;

using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;

using com.quaretra.project.app.util;

namespace com.quaretra.project.app.control.contents{
  /// <summary>
  /// 슈퍼스타 리그 보상 컨트롤
  /// </summary>
  public class SuperstarLeagueRewardControl{
    private const string CLASSNAME = "StarLeagueRewardControl";

    public static bool IsOpened{ get; private set; }

    public static Dictionary< short, Data > Map{ get; private set; }

    public static void Open(){
      // Close only resets state when already opened, so calling it first makes Open safe to repeat
      // and always rebuilds the map from scratch.
      Close();
      IsOpened = true;
      Map = new Dictionary< short, Data >( Storage< short, FenmevanStageRewardData >.Count );
      var iterator = Storage< short, FenmevanStageRewardData >.First;
      while( iterator != null ){
        var pair = iterator.Value;
        // The iterator is advanced before the entry is used, so the loop ends once Next returns
        // null after the last node.
        iterator = iterator.Next;
        var data = new Data( pair.Value );
        // Dictionary.Add throws on a repeated key, which would abort Open with IsOpened already
        // true and the map only partly filled.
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
      // Checking IsOpened first keeps TryGetValue from running on the null Map left by Close.
      if( IsOpened && Map.TryGetValue( code, out data ) ){
        return data;
      }
      return null;
    }
    
    /// <summary>
    /// Each element of the reward item JSON array maps its short keys onto fields, e.g.
    /// {"p":10,"q":3,"b":true} gives id 10, quantity 3, enable true.
    /// </summary>
    private class RewardItemInfo{
      [ JsonProperty( "p" ) ] public int id;
      [ JsonProperty( "q" ) ] public int quantity;
      [ JsonProperty( "b" ) ] public bool enable;
    }

    public class Data{
      private FenmevanStageRewardData model;
      private RewardItemInfo[] rewardItemInfo;

      public Data( FenmevanStageRewardData model ){
        this.model = model;
        // Parsing happens once per row during Open, so malformed JSON in rewardItem throws out of
        // Open itself. A JSON literal null gives a null array, which GetItemCount reports as zero
        // slots.
        this.rewardItemInfo = JsonConvert.DeserializeObject< RewardItemInfo[] >( this.model.rewardItem );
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
      /// 최소 스타 등급
      /// </summary>
      public int GradeMin{
        get{
          // An absent value reads as 0, so callers cannot tell a missing bound from an explicit 0;
          // the same holds for GradeMax, RangeMin and RangeMax.
          return ( this.model.gradeMin != null ? this.model.gradeMin.Value : 0 );
        }
      }
      
      /// <summary>
      /// 최대 스타 등급
      /// </summary>
      public int GradeMax{
        get{
          return ( this.model.gradeMax != null ? this.model.gradeMax.Value : 0 );
        }
      }
      
      /// <summary>
      /// 최소 랭 등급
      /// </summary>
      public int RangeMin{
        get{
          return ( this.model.rangeMin != null ? this.model.rangeMin.Value : 0 );
        }
      }
      
      /// <summary>
      /// 최대 랭 등급
      /// </summary>
      public int RangeMax{
        get{
          return ( this.model.rangeMax != null ? this.model.rangeMax.Value : 0 );
        }
      }
      
      /// <summary>
      /// 보상 이름
      /// </summary>
      public int LocaleName{
        get{
          return this.model.localeName;
        }
      }

      /// <summary>
      /// 보상 아이콘 패스 획득, 슬롯별 전용 코드가 설정되어 있으며, optional 입니다.
      /// </summary>
      public DownloadPath GetIconPath( int index ){
        DownloadPath path = null;
        short imageCode = 0;
        // Slot index 0 to 4 selects iconCode1 to iconCode5, e.g. index 2 reads iconCode3. Any
        // other index, or an absent column, leaves imageCode at 0, and that 0 is still passed to
        // ExtraResourceControl.Find.
        switch( index ){
        case 0:
          imageCode = ( this.model.iconCode1 != null ? this.model.iconCode1.Value : (short) 0 );
          break;
        case 1:
          imageCode = ( this.model.iconCode2 != null ? this.model.iconCode2.Value : (short) 0 );
          break;
        case 2:
          imageCode = ( this.model.iconCode3 != null ? this.model.iconCode3.Value : (short) 0 );
          break;
        case 3:
          imageCode = ( this.model.iconCode4 != null ? this.model.iconCode4.Value : (short) 0 );
          break;
        case 4:
          imageCode = ( this.model.iconCode5 != null ? this.model.iconCode5.Value : (short) 0 );
          break;
        default: break;
        }
        // The path stays null when ExtraResourceControl has no entry for the chosen code.
        ExtraResourceControl.Data data = ExtraResourceControl.Find( imageCode );
        if( data != null ){
          path = data.DownloadPath;
        }
        return path;
      }
      
      /// <summary>
      /// 보상 등록된 슬롯 개수를 반환
      /// </summary>
      public int GetItemCount(){
        // The count comes from the parsed JSON array, while GetRewardValue reads the fixed
        // itemValue1 to itemValue5 columns of the model.
        if( this.rewardItemInfo == null ){
          return 0;
        }
        return this.rewardItemInfo.Length;
      }

      /// <summary>
      /// 슬롯 순서에 따른 보상량을 반환
      /// </summary>
      public int GetRewardValue( int index ){
        int reward = 0;
        // Same slot mapping as GetIconPath: index 0 to 4 reads itemValue1 to itemValue5, and any
        // other index or an absent value returns 0.
        switch( index ){
        case 0:
          reward = ( this.model.itemValue1 != null ? this.model.itemValue1.Value : 0 );
          break;
        case 1:
          reward = ( this.model.itemValue2 != null ? this.model.itemValue2.Value : 0 );
          break;
        case 2:
          reward = ( this.model.itemValue3 != null ? this.model.itemValue3.Value : 0 );
          break;
        case 3:
          reward = ( this.model.itemValue4 != null ? this.model.itemValue4.Value : 0 );
          break;
        case 4:
          reward = ( this.model.itemValue5 != null ? this.model.itemValue5.Value : 0 );
          break;
        default: break;
        }
        return reward;
      }
    }
    
  }

}
