/*
 * Builds a static catalogue of tracks: Open wraps every MusicData from MusicDataStorage in a Data
 * object keyed by its storage key and registers each track's album image and preview sound with
 * AssetControl. Each Data resolves its group, colours and built-in flags at construction. It
 * builds its download paths lazily from the model's URL, a local file path from AssetControl and a
 * version text taken from the URL's query, caching them in private fields. Installation checks
 * combine the built-in flags with WWWFile.DownloadPathExists, so they reflect the files on disk at
 * the time of the call. UpdateDisplayList must run after Open to build the sorted, non-hidden
 * DisplayList that ExtractFromDisplayList filters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Collection.AntiGC;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using com.quaretra.project.app.util;

namespace com.quaretra.project.app.control.contents {

    static public class MusicControl {
		private const string CLASSNAME = "MusicControl";

		public class Data {
			private com.quaretra.project.client.model.asset.MusicData model;
			/// <summary>
			/// Both image paths stay null until their property is first read, then hold the built
			/// path.
			/// </summary>
			private WWWFile.DownloadPath albumImagePath;
			private WWWFile.DownloadPath imagePath;

			public Data( com.quaretra.project.client.model.asset.MusicData asset ) {
				this.model		= asset;
				// Group and the two album colours are fixed here, once, so Group reflects what
				// GroupControl.Find returned at construction time.
				this.Group		= GroupControl.Find( GroupCode );
				this.AlbumColorBg	= model.albumBgColor.ToColor32();
				this.AlbumColorFont	= model.albumFontColor.ToColor32();

				// Each IsBuiltIn check reads a download-path property, so these lines also build
				// and cache the image, sound and three sequence paths during construction.
				IsBuiltIn_Image		= Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn( ImagePath );
				IsBuiltIn_Sound		= Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn( SoundDownloadPath );
				IsBuiltIn_SeqEasy	= Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn( SeqDownloadPathEasy );
				IsBuiltIn_SeqNormal	= Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn( SeqDownloadPathNormal );
				IsBuiltIn_SeqHard	= Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn( SeqDownloadPathHard );
			}

			public GroupControl.Data Group { get; private set; }

			public short Code {
				get {
					return model.code;
				}
			}

			public short GroupCode {
				get {
					return model.group;
				}
			}

			public short Index {
				get {
					return model.index;
				}
			}

			public bool IsLocked {
				get {
					return model.isLocked;
				}
			}

			public short? LinkCode {
				get {
					return model.linkedMusic;
				}
			}

			/// <summary>
			/// 전화선 연결되는 곡이 null이면 연결되는 곡이 없는 것.
			/// </summary>
			public MusicControl.Data Link {
				get {
					// The linked track is looked up through GetData on every read, so this yields
					// null while MusicControl is closed or when the linked code is not in the map.
					if ( null != model.linkedMusic ) {
						return MusicControl.GetData( model.linkedMusic.Value );
					} else {
						return null;
					}
				}
			}

			public string MusicName {
				get {
					return LocaleControl.GetString( model.localeName );
				}
			}

			public string DisplayGroupName {
				get {
					return LocaleControl.GetString( model.localeDisplayGroupName );
				}
			}

			public Color32 AlbumColorBg {
				get;
				private set;
			}

			public Color32 AlbumColorFont {
				get;
				private set;
			}

			// 1,2,3 star 클리어를 위한 조건 수치값
			public float OneStarMaxMiss {
				get {
					return model.oneStarMaxMiss;
				}
			}

			public float TwoStarMaxMiss {
				get {
					return model.twoStarMaxMiss;
				}
			}

			public float ThreeStarMaxMiss {
				get {
					return model.threeStarMaxMiss;
				}
			}

			public WWWFile.DownloadPath AlbumImagePath {
				get {
					if ( null == albumImagePath ) {
						// The path is built from the model's album value, the album image folder
						// constant and the track code as text, and is reused after the first read.
						albumImagePath	= AssetPathControl.ToImagePath( model.album, AssetPathControl.PATH_FOLDER_IMAGE_ALBUM, Code.ToString() );
					}
					return albumImagePath;
				}
			}

			public WWWFile.DownloadPath ImagePath {
				get {
					if ( null == imagePath ) {
						// Same scheme as the album path, but uses the model's image value and the
						// music image folder.
						imagePath	= AssetPathControl.ToImagePath( model.image, AssetPathControl.PATH_FOLDER_IMAGE_MUSIC, Code.ToString() );
					}
					return imagePath;
				}
			}

			// SEQ //
			
			private string SeqUrlEasy {
				get {
					return model.seqEasy;
				}
			}

			private string SeqUrlNormal {
				get {
					return model.seqNormal;
				}
			}

			private string SeqUrlHard {
				get {
					return model.seqHard;
				}
			}

			private string SeqUrl( Difficult difficult ) {
				switch ( (Difficult)difficult ) {
				case Difficult.EASY:	return SeqUrlEasy;
				case Difficult.NORMAL:	return SeqUrlNormal;
				case Difficult.HARD:	return SeqUrlHard;
				default:				return null;
				}
			}

			private string SeqVerEasy_;
			private string SeqVerNormal_;
			private string SeqVerHard_;
			private string SeqVerEasy {
				get {
					if ( null == SeqVerEasy_ ) {
						// The version is the query part of the sequence URL; a null result is not
						// cached, so it would be extracted again on the next read.
						SeqVerEasy_		= UriQuery.ExtractQueryText( SeqUrlEasy );
					}
					return SeqVerEasy_;
				}
			}
			private string SeqVerNormal {
				get {
					if ( null == SeqVerNormal_ ) {
						SeqVerNormal_	= UriQuery.ExtractQueryText( SeqUrlNormal );
					}
					return SeqVerNormal_;
				}
			}
			private string SeqVerHard {
				get {
					if ( null == SeqVerHard_ ) {
						SeqVerHard_		= UriQuery.ExtractQueryText( SeqUrlHard );
					}
					return SeqVerHard_;
				}
			}

			private string SeqFileEasy_;
			private string SeqFileNormal_;
			private string SeqFileHard_;
			private string SeqFileEasy {
				get {
					if ( null == SeqFileEasy_ ) {
						// The local file path is derived from the track code alone, so every
						// difficulty of a track maps to its own file regardless of URL.
						SeqFileEasy_	= AssetControl.MakeSeqEasyFilePath( this.Code );
					}
					return SeqFileEasy_;
				}
			}
			private string SeqFileNormal {
				get {
					if ( null == SeqFileNormal_ ) {
						SeqFileNormal_	= AssetControl.MakeSeqNormalFilePath( this.Code );
					}
					return SeqFileNormal_;
				}
			}
			private string SeqFileHard {
				get {
					if ( null == SeqFileHard_ ) {
						SeqFileHard_	= AssetControl.MakeSeqHardFilePath( this.Code );
					}
					return SeqFileHard_;
				}
			}

			private string SeqFile( Difficult difficult ) {
				switch ( (Difficult)difficult ) {
				case Difficult.EASY:	return SeqFileEasy;
				case Difficult.NORMAL:	return SeqFileNormal;
				case Difficult.HARD:	return SeqFileHard;
				default:				return null;
				}
			}

			private WWWFile.DownloadPath SeqDownloadPathEasy_;
			private WWWFile.DownloadPath SeqDownloadPathNormal_;
			private WWWFile.DownloadPath SeqDownloadPathHard_;
			public WWWFile.DownloadPath SeqDownloadPathEasy {
				get {
					if ( null == SeqDownloadPathEasy_ ) {
						// The URL, local file and version are combined into one DownloadPath,
						// which is created once and returned from then on.
						SeqDownloadPathEasy_	= new WWWFile.DownloadPath( SeqUrlEasy, SeqFileEasy, SeqVerEasy );
					}
					return SeqDownloadPathEasy_;
				}
			}
			public WWWFile.DownloadPath SeqDownloadPathNormal {
				get {
					if ( null == SeqDownloadPathNormal_ ) {
						SeqDownloadPathNormal_	= new WWWFile.DownloadPath( SeqUrlNormal, SeqFileNormal, SeqVerNormal );
					}
					return SeqDownloadPathNormal_;
				}
			}
			public WWWFile.DownloadPath SeqDownloadPathHard {
				get {
					if ( null == SeqDownloadPathHard_ ) {
						SeqDownloadPathHard_	= new WWWFile.DownloadPath( SeqUrlHard, SeqFileHard, SeqVerHard );
					}
					return SeqDownloadPathHard_;
				}
			}

			/// <summary>
			/// Any difficulty value other than EASY, NORMAL or HARD yields null, so callers must
			/// handle a missing path.
			/// </summary>
			public WWWFile.DownloadPath SeqDownloadPath( Difficult difficult ) {
				switch ( (Difficult)difficult ) {
				case Difficult.EASY:	return SeqDownloadPathEasy;
				case Difficult.NORMAL:	return SeqDownloadPathNormal;
				case Difficult.HARD:	return SeqDownloadPathHard;
				default:				return null;
				}
			}

			// Sound //
			
			private string SoundUrl {
				get {
					return model.sound;
				}
			}

			private string SoundVer_;
			private string SoundVer {
				get {
					if ( null == SoundVer_ ) {
						// The sound version comes from the query of the sound URL and is cached
						// only once it is non-null.
						SoundVer_		= UriQuery.ExtractQueryText( SoundUrl );
					}
					return SoundVer_;
				}
			}

			private string SoundFile_;
			private string SoundFile {
				get {
					if ( null == SoundFile_ ) {
						SoundFile_	= AssetControl.MakeSoundFilePath( this.Code );
					}
					return SoundFile_;
				}
			}

			private WWWFile.DownloadPath SoundDownloadPath_;
			public WWWFile.DownloadPath SoundDownloadPath {
				get {
					if ( null == SoundDownloadPath_ ) {
						// The full-track path is built on first read; Open does not register it
						// for download, unlike the preview path.
						SoundDownloadPath_		= new WWWFile.DownloadPath( SoundUrl, SoundFile, SoundVer );
					}
					return SoundDownloadPath_;
				}
			}

			// Sound Preview //
			
			private string SoundPreviewUrl {
				get {
					return model.previewSound;
				}
			}

			private string SoundPreviewVer_;
			private string SoundPreviewVer {
				get {
					if ( null == SoundPreviewVer_ ) {
						SoundPreviewVer_		= UriQuery.ExtractQueryText( SoundPreviewUrl );
					}
					return SoundPreviewVer_;
				}
			}

			private string SoundPreviewFile_;
			private string SoundPreviewFile {
				get {
					if ( null == SoundPreviewFile_ ) {
						SoundPreviewFile_	= AssetControl.MakeSoundPreviewFilePath( this.Code );
					}
					return SoundPreviewFile_;
				}
			}

			private WWWFile.DownloadPath SoundPreviewDownloadPath_;
			public WWWFile.DownloadPath SoundPreviewDownloadPath {
				get {
					if ( null == SoundPreviewDownloadPath_ ) {
						// The preview path is built from the preview URL, its own local file and
						// the preview URL's query, and Open registers it for every track.
						SoundPreviewDownloadPath_	= new WWWFile.DownloadPath( SoundPreviewUrl, SoundPreviewFile, SoundPreviewVer );
					}
					return SoundPreviewDownloadPath_;
				}
			}

			// EXT //

			public bool IsInstalled( Difficult difficult ) {
				// The image is checked first, then the full sound, then only the sequence for the
				// requested difficulty; each miss logs which resource is absent and returns false.
				if ( false == IsInstalled_Image ) {
					Debug.LogWarning( "RESOURCE_NOT_FOUND:IMAGE:"+Code+", NEED:"+ImagePath );
					return false;
				}
				
				if ( false == IsInstalled_Sound ) {
					Debug.LogWarning( "RESOURCE_NOT_FOUND:SOUND:"+Code+", NEED:"+SoundDownloadPath );
					return false;
				}
				
				// A difficulty outside the three listed cases skips the sequence check, so such a
				// call returns true once the image and sound are present.
				switch( difficult ) {
				case Difficult.EASY:
					if ( false == IsInstalled_SeqEasy ) {
						Debug.LogWarning( "RESOURCE_NOT_FOUND:EASY:"+Code+", NEED:"+SeqDownloadPathEasy );
						return false;
					}
					break;
				case Difficult.NORMAL:
					if ( false == IsInstalled_SeqNormal ) {
						Debug.LogWarning( "RESOURCE_NOT_FOUND:NORMAL:"+Code+", NEED:"+SeqDownloadPathNormal );
						return false;
					}
					break;
				case Difficult.HARD:
					if ( false == IsInstalled_SeqHard ) {
						Debug.LogWarning( "RESOURCE_NOT_FOUND:HARD:"+Code+", NEED:"+SeqDownloadPathHard );
						return false;
					}
					break;
				}

				return true;
			}

			public bool IsInstalledAll {
				get {
					// Requires the image, the sound and all three sequences, in that order; unlike
					// IsInstalled, a miss returns false without logging.
					if ( false == IsInstalled_Image ) {
						return false;
					}
					
					if ( false == IsInstalled_Sound ) {
						return false;
					}
					
					if ( false == IsInstalled_SeqEasy ) {
						return false;
					}
					
					if ( false == IsInstalled_SeqNormal ) {
						return false;
					}
					
					if ( false == IsInstalled_SeqHard ) {
						return false;
					}

					return true;
				}
			}
			public bool IsInstalled_Image {
				get {
					// A built-in resource counts as installed without a disk check; otherwise
					// DownloadPathExists is asked on every read, so the result can change after a
					// download.
					return IsBuiltIn_Image || WWWFile.DownloadPathExists( ImagePath );
				}
			}
			public bool IsInstalled_SeqEasy {
				get {
					return IsBuiltIn_SeqEasy || WWWFile.DownloadPathExists( SeqDownloadPathEasy );
				}
			}
			public bool IsInstalled_SeqNormal {
				get {
					return IsBuiltIn_SeqNormal || WWWFile.DownloadPathExists( SeqDownloadPathNormal );
				}
			}
			public bool IsInstalled_SeqHard {
				get {
					return IsBuiltIn_SeqHard || WWWFile.DownloadPathExists( SeqDownloadPathHard );
				}
			}
			public bool IsInstalled_Sound {
				get {
					return IsBuiltIn_Sound || WWWFile.DownloadPathExists( SoundDownloadPath );
				}
			}

			public bool IsBuiltIn_Image {get; private set;}
			public bool IsBuiltIn_SeqEasy {get; private set;}
			public bool IsBuiltIn_SeqNormal {get; private set;}
			public bool IsBuiltIn_SeqHard {get; private set;}
			/// <summary>
			/// Unlisted difficulty values report false, matching no built-in sequence.
			/// </summary>
			public bool IsBuiltIn_Seq( Difficult difficult ) {
				switch( difficult ) {
				case Difficult.EASY:	return IsBuiltIn_SeqEasy;
				case Difficult.NORMAL:	return IsBuiltIn_SeqNormal;
				case Difficult.HARD:	return IsBuiltIn_SeqHard;
				default:				return false;
				}
			}

			public bool IsBuiltIn_Sound {get; private set;}

			// 기간제 여부
			public bool IsFixedTerm {
				get {
					return OneDayLockTerm.IsValid;
				}
			}

			private Term OneDayLockTerm_;
			public Term OneDayLockTerm {
				get {
					return OneDayLockTerm_;
				}
			}

			public bool IsOneDayLocked( DateTime now ) {
				return OneDayLockTerm.Contains( now );
			}

			// 음악 정보
			public string Composer {
				get {
					return model.composer;
				}
			}
			private string[] Composers_;
			public string[] Composers {
				get {
					if ( null == Composers_ ) {
						// Null or empty text gives a one-element array holding an empty string, so
						// IsSoloComposed is true even for a track with no composer.
						if ( string.IsNullOrEmpty( model.composer ) ) {
							Composers_	= new string[]{ string.Empty };
						} else if ( -1 == model.composer.IndexOf( ',' ) ) {
							Composers_	= new string[]{ model.composer };
						} else {
							// The text is split on commas without trimming, so "A, B" yields "A"
							// and " B", and a lookup for "B" fails.
							Composers_	= model.composer.Split( ',' );
						}
					}
					return Composers_;
				}
			}

			public bool IsCollaborationComposed { // 콜라보
				get {
					// Two or more comma-separated names count as a collaboration; for example
					// "A,B" has length 2.
					return 1 < Composers.Length;
				}
			}

			public bool IsSoloComposed { // 솔로
				get {
					return 1 == Composers.Length;
				}
			}

			public bool IsContainsComposer( string composerName ) {
				for ( int i = 0 ; i < Composers.Length ; i++ ) {
					string l_composerName	= Composers[i];
					// Empty entries, such as the placeholder for a missing composer or the result
					// of "A,,B", never match.
					if ( string.IsNullOrEmpty( l_composerName ) ) continue;
					// The match is an exact, case-sensitive string comparison on each split name.
					if ( composerName == l_composerName ) return true;
				}
				return false;
			}
			
			public bool IsHidden {
				get {
					return model.isHidden;
				}
			}

			public string AnalyticsData {
				get {
					return model.analyticsData;
				}
			}
		}

		static public bool IsOpened { get; private set; }
		static public Dictionary<short, MusicControl.Data> Map { get; private set; }
		/// <summary>
		/// Left unchanged by Open and Close; it is rebuilt only when UpdateDisplayList runs.
		/// </summary>
		static public FastArray<MusicControl.Data> DisplayList { get; private set; }

		static public void Open() {
			Close();

			IsOpened	= true;

			Map			= new Dictionary<short, MusicControl.Data>( MusicDataStorage.Count );
			
			System.Collections.Generic.LinkedListNode<System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.MusicData>> l_node	= MusicDataStorage.First;
            while ( null != l_node ) {
				System.Collections.Generic.KeyValuePair<short, com.quaretra.project.client.model.asset.MusicData> l_pair	= l_node.Value;
				l_node	= l_node.Next;
				MusicControl.Data l_data	= new MusicControl.Data( l_pair.Value );
                Map.Add( l_pair.Key, l_data );

				// Only the album image and preview sound are registered per track here; the full
				// sound and sequences are left to the installation checks.
				AssetControl.AddDownloadPath( l_data.AlbumImagePath );
				AssetControl.AddDownloadPath( l_data.SoundPreviewDownloadPath );
			}
		}

		public static void Close() {
			if ( false == IsOpened ) return;

			IsOpened	= false;
			// DisplayList is not cleared here, so it keeps the last list built while open.
			Map			= null;
		}

		public static MusicControl.Data GetData( short code ) {
			MusicControl.Data l_music;
			// Returns null while closed, which also makes Link on any Data return null after
			// Close.
			if ( false == IsOpened || false == Map.TryGetValue( code, out l_music ) ) return null;
			return l_music;
		}

		public static void UpdateDisplayList() {
			// Reads Map directly, so Open must have run first or the enumerator call fails on
			// null.
			List<MusicControl.Data> l_temp	= new List<MusicControl.Data>();

			{
				Dictionary<short, MusicControl.Data>.Enumerator emumerator	= Map.GetEnumerator();
				while ( emumerator.MoveNext() ) {
					try {
						MusicControl.Data l_data	= emumerator.Current.Value;
						l_temp.Add( l_data );
					} catch ( Exception ex ) {
						UnityEngine.Debug.LogWarning( ex );
					}
				}
			}

			// Sorts ascending by Index; List.Sort is not stable, so tracks with equal Index may
			// come out in any order.
			l_temp.Sort( ( MusicControl.Data l, MusicControl.Data r ) => {
				if ( l.Index < r.Index ) return -1;
				if ( l.Index > r.Index ) return 1;
				return 0;
			} );
			
			// The capacity is the count before hidden tracks are removed, so it may exceed the
			// final size.
			DisplayList		= new FastArray<MusicControl.Data>( l_temp.Count );
			for ( int i = 0 ; i < l_temp.Count ; i++ ) {
				try {
				MusicControl.Data l_data	= l_temp[ i ];
				// Hidden tracks are dropped after sorting; for example Index 3, 1, 2 with 2 hidden
				// gives [1, 3]. A failing entry is logged with its position and skipped.
				if ( false == l_data.IsHidden ) {
					DisplayList.Add( l_data );
				}
				} catch( Exception ex ) {
					UnityEngine.Debug.LogWarning( ex );
					UnityEngine.Debug.LogWarning( "IDX:"+i );
				}
			}
		}

		public delegate bool IsExtractCallback( MusicControl.Data md );
		public static void ExtractFromDisplayList( FastArray<MusicControl.Data> collection, MusicControl.IsExtractCallback callback ) {
			// Walks DisplayList in display order and appends matches to the caller's collection
			// without clearing it first, so UpdateDisplayList must have run already.
			for ( int i = 0 ; i < DisplayList.Count ; i++ ) {
				MusicControl.Data l_data	= DisplayList[ i ];
				if ( callback( l_data ) ) {
					collection.Add( l_data );
				}
			}
		}
	}
}
