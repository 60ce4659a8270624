/*
 * Wraps each LeagueWeeklyRewardData record from LeagueWeeklyRewardDataStorage in a Data view
 * exposing its league class, grade, quantity and item category. The views sit in a static map
 * keyed by the storage key. Open resets through Close and then walks the storage's linked list
 * from First to the end, adding one entry per node. Find returns null while closed or for a
 * missing code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents {

	public class LeagueWeeklyRewardControl {
		private const string CLASSNAME = "LeagueWeeklyRewardControl";

		public class Data {
			/// <summary>
			/// Each getter reads straight from this record; nothing is copied or converted.
			/// </summary>
			private com.quaretra.project.client.model.asset.LeagueWeeklyRewardData model;

			public Data( com.quaretra.project.client.model.asset.LeagueWeeklyRewardData model ) {
				this.model = model;
			}

			public short Code {
				get {
					return model.code;
				}
			}

			public com.quaretra.project.client.model.type.LeagueWeeklyClass LeagueClass {
				get {
					return model.leagueClass;
				}
			}

			public int Grade {
				get {
					return model.grade;
				}
			}

			public int Quantity {
				get {
					return model.quantity;
				}
			}

			public com.quaretra.project.client.model.type.ItemCategory ItemType {
				get {
					return model.itemCategory;
				}
			}
		}

		static public bool IsOpened { get; private set; }
		static public Dictionary<short, LeagueWeeklyRewardControl.Data> Map { get; private set; }

		static public void Open() {
			Close();

			IsOpened	= true;
			// The map's capacity matches the storage count, so the entries are added without
			// resizing.
			Map			= new Dictionary<short, LeagueWeeklyRewardControl.Data>( LeagueWeeklyRewardDataStorage.Count );
			
			System.Collections.Generic.LinkedListNode<System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.LeagueWeeklyRewardData>> l_node	= LeagueWeeklyRewardDataStorage.First;
            while ( null != l_node ) {
				System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.LeagueWeeklyRewardData> l_pair	= l_node.Value;
				// Next is taken before the pair is used, and the loop ends on the null after the
				// last node.
				l_node	= l_node.Next;
				LeagueWeeklyRewardControl.Data l_data	= new LeagueWeeklyRewardControl.Data( l_pair.Value );
                // Add throws on a repeated key, leaving IsOpened true with only the entries added
                // so far.
                Map.Add( l_pair.Key, l_data );
			}
		}

		static public LeagueWeeklyRewardControl.Data Find( short code ) {
			LeagueWeeklyRewardControl.Data l_data;
			// The IsOpened test short-circuits, so Find never calls TryGetValue on the null map
			// that Close leaves behind.
			if ( false == IsOpened || false == Map.TryGetValue( code, out l_data ) ) return null;
			return l_data;
		}

		static public void Close() {
			// Close does nothing when already closed, so the unconditional call at the start of
			// Open is harmless.
			if ( false == IsOpened ) return;

			IsOpened	= false;
			Map			= null;
		}
	}
}
