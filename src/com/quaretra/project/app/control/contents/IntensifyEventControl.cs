/*
 * Wraps each IntensifyEventData record from IntensifyEventDataStorage in a read-only Data view and
 * keeps the views in a static map keyed by the storage key. Open must run before Find: it calls
 * Close first, then walks the storage's linked list from First to the end and adds one entry per
 * node. Close drops the map, and Find returns null while closed or for an unknown code. Optional
 * model fields are turned into plain values with fixed fallbacks, so callers never see a nullable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents {

	public class IntensifyEventControl {
		private const string CLASSNAME = "IntensifyEventControl";

		public class Data {
			/// <summary>
			/// The wrapped record is kept as given, so every getter reads the live model.
			/// </summary>
			private com.quaretra.project.client.model.asset.IntensifyEventData model;

			public Data( com.quaretra.project.client.model.asset.IntensifyEventData model ) {
				this.model = model;
			}

			public short Code {
				get {
					return model.code;
				}
			}

			public Term DisplayTerm {
				get {
					// The term is rebuilt from the model on each read, because nothing caches it;
					// the two numeric arguments are passed as they stand.
					return app.util.TypeUtility.ToTerm( model, 5, -5 );
				}
			}

			public double ProbabilityRate {
				get {
					return model.probabilityRate;
				}
			}

			public double PriceRate {
				get {
					return model.priceRate;
				}
			}

			public bool IsAllCard {
				get {
					// A missing allCard value reads as false rather than throwing on Value.
					if ( false == model.allCard.HasValue ) return false;
					return model.allCard.Value;
				}
			}

			public short GroupCode {
				get {
					// -1 marks a missing group; a stored -1 cannot be told apart from an absent
					// one.
					if ( false == model.groupID.HasValue ) return -1;
					return model.groupID.Value;
				}
			}

			public short ThemeCode {
				get {
					if ( false == model.theme.HasValue ) return -1;
					return model.theme.Value;
				}
			}

			public short ArtistCode {
				get {
					if ( false == model.artistID.HasValue ) return -1;
					return model.artistID.Value;
				}
			}

			/// <summary>
			/// Builds a fresh DisplayTerm for each call and tests whether the given time falls
			/// inside it.
			/// </summary>
			public bool IsDisplayed( DateTime now ) {
				return DisplayTerm.Contains( now );
			}
		}

		static public bool IsOpened { get; private set; }
		static public Dictionary<short, IntensifyEventControl.Data> Map { get; private set; }

		static public void Open() {
			Close();

			IsOpened	= true;
			// The map's capacity is set to the storage count, so filling it does not trigger a
			// resize.
			Map			= new Dictionary<short, IntensifyEventControl.Data>( IntensifyEventDataStorage.Count );
			
			System.Collections.Generic.LinkedListNode<System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.IntensifyEventData>> l_node	= IntensifyEventDataStorage.First;
            while ( null != l_node ) {
				System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.IntensifyEventData> l_pair	= l_node.Value;
				// The cursor advances before the entry is used, so the loop ends once Next returns
				// null after the last node.
				l_node	= l_node.Next;
				IntensifyEventControl.Data l_data	= new IntensifyEventControl.Data( l_pair.Value );
                // Dictionary.Add throws on a duplicate key; this would leave IsOpened true with a
                // partly filled map.
                Map.Add( l_pair.Key, l_data );
			}
		}

		static public void Close() {
			// Calling Close when already closed does nothing, which is why Open can call it
			// unconditionally.
			if ( false == IsOpened ) return;

			IsOpened	= false;
			Map			= null;
		}

		static public IntensifyEventControl.Data Find( short code ) {
			IntensifyEventControl.Data l_data;
			// IsOpened is tested first, so the short-circuit keeps TryGetValue from running on the
			// null map left by Close.
			if ( false == IsOpened || false == Map.TryGetValue( code, out l_data ) ) return null;
			return l_data;
		}
	}
}
