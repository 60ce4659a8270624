/*
 * Copies each WordFilterData keyword into the liWordFilter array on Open, in the storage's
 * iteration order, and Close drops the array.
 */
using Ext.Collection.AntiGC;

using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.contents{
  /// <summary>
  /// 단어 필터 컨트롤
  /// </summary>
  public static class WordFilterControl{
    private const string CLASSNAME = "WordFilterControl";

    public static bool IsOpened{ get; private set; }
    
    public static FastArray< string > liWordFilter{ get; private set; }
    
    public static void Open(){
      Close();
      IsOpened = true;
      // The array is sized from the storage count before the storage's own IsOpened flag is
      // checked. If that storage is not open, the list stays empty but IsOpened is still true.
      liWordFilter = new FastArray< string >( Storage< short, WordFilterData >.Count );
      if( Storage<short, WordFilterData >.IsOpened ){
        var iterator = Storage< short, WordFilterData >.First;
        while( iterator != null ){
          var pair = iterator.Value;
          iterator = iterator.Next;
          liWordFilter.Add( pair.Value.keyword );
        }
      }
    }
    
    public static void Close(){
      if( IsOpened ){
        IsOpened = false;
        liWordFilter = null;
      }
    }

  }
}
