/*
 * Wraps each LeagueWeeklyInfoData record from LeagueWeeklyInfoDataStorage in a Data view and keeps
 * the views in a static map keyed by the storage key. Open resets through Close and then walks the
 * storage's linked list from First to the end, adding one entry per node. Find returns null while
 * closed or when the code is absent. The Data getters resolve localised text and colours at read
 * time instead of storing them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ext.Unity3D;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents {

	public class LeagueWeeklyInfoControl {
		private const string CLASSNAME = "LeagueWeeklyInfoControl";

		public class Data {
			private com.quaretra.project.client.model.asset.LeagueWeeklyInfoData model;

			public Data( com.quaretra.project.client.model.asset.LeagueWeeklyInfoData model ) {
				this.model = model;
			}

			public short Code {
				get {
					return model.code;
				}
			}

			public string ClassName {
				get {
					// The stored value is a locale key, and it is looked up through LocaleControl
					// on every read rather than cached.
					return LocaleControl.GetString( model.className );
				}
			}

			public Color32 ClassColor {
				get {
					// The colour is converted to a Color32 on each read, so a change to the model
					// shows up on the next access.
					return model.classColor.ToColor32();
				}
			}

			public string TipImageUrl {
				get {
					return model.tipImage;
				}
			}

			public short Degrade {
				get {
					return model.degrade;
				}
			}

			public short Promote {
				get {
					return model.promote;
				}
			}
		}

		static public bool IsOpened { get; private set; }
		static public Dictionary<short, LeagueWeeklyInfoControl.Data> Map { get; private set; }

		static public void Open() {
			Close();

			IsOpened	= true;
			// The map is presized to the storage count, so one Add per node fits without a resize.
			Map			= new Dictionary<short, LeagueWeeklyInfoControl.Data>( LeagueWeeklyInfoDataStorage.Count );
			
			System.Collections.Generic.LinkedListNode<System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.LeagueWeeklyInfoData>> l_node	= LeagueWeeklyInfoDataStorage.First;
            while ( null != l_node ) {
				System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.LeagueWeeklyInfoData> l_pair	= l_node.Value;
				// The cursor moves on before the node's pair is used, and the walk stops at the
				// null after the last node.
				l_node	= l_node.Next;
				LeagueWeeklyInfoControl.Data l_data	= new LeagueWeeklyInfoControl.Data( l_pair.Value );
                // A duplicate key makes Add throw, which would leave the map half built while
                // IsOpened is already true.
                Map.Add( l_pair.Key, l_data );
			}
		}

		static public void Close() {
			if ( false == IsOpened ) return;

			IsOpened	= false;
			Map			= null;
		}

		static public LeagueWeeklyInfoControl.Data Find( short code ) {
			LeagueWeeklyInfoControl.Data l_data;
			// The IsOpened check comes first so the null map left by Close is never touched.
			if ( false == IsOpened || false == Map.TryGetValue( code, out l_data ) ) return null;
			return l_data;
		}
	}
}
