/*
 * Holds a list of items parsed from a JSON array, with a static Instance for shared access. Find
 * returns the first item with a given slot, or null when nothing matches or nothing was parsed.
 * Clear marks every item inactive but keeps the list.
 */
using Newtonsoft.Json;

namespace com.quaretra.project.app.view.ingame
{
    public class IngameLoadingGemData
    {
        public Item[] Items;



        public static IngameLoadingGemData Instance;
        
        /// <summary>
        /// JsonConvert maps the fields of each array element to Item by name.
        /// </summary>
        public static IngameLoadingGemData Parse(string jsonString)
        {
            return new IngameLoadingGemData
            {
                Items = JsonConvert.DeserializeObject<Item[]>(jsonString)
            };
        }
        
        public void Clear()
        {
            if (null == Items)
            {
                return;
            }
            
            for (int i = 0; i < Items.Length; ++i)
            {
                Item item = Items[i];
                item.isActive = false;
            }
        }
        
        /// <summary>
        /// A linear scan, so with duplicate slots the earliest item wins.
        /// </summary>
        public Item Find(int slot)
        {
            if (null == Items)
            {
                return null;
            }
            
            for (int i = 0; i < Items.Length; ++i)
            {
                Item item = Items[i];
                if (item.slot == slot)
                {
                    return item;
                }
            }
            
            return null;
        }
        
        public class Item
        {
            public short    code;
            public int      slot;
            public string   icon;
            public int      iconEffectType;
            public string[] resource;
            public int[]    animation;
            public bool     isActive;
        }
    }
}
