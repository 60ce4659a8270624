/*
 * Describes one package entry by icon type, icon code and quantity, and resolves the icon's
 * download path on demand.
 */
using UnityEngine;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.control.contents.model {


	public class PackageItem {

		public PackageItem(short? iconType, short? icon, int? quantity) {
			IconType = iconType;
			Icon = icon;
			Quantity = quantity;
		}

		public PackageItem(short? iconType, short? icon, int? quantity, int localename) {
			IconType = iconType;
			Icon = icon;
			Quantity = quantity;
			LocaleName = localename;
		}


		public short? IconType {get; private set;}
		public short? Icon {get; private set;}
		public int? Quantity{get; private set;}
		public int LocaleName{get; private set;}

		/// <summary>
		/// False when any of the three nullable values is missing; LocaleName is not checked.
		/// </summary>
		public bool IsValid {
			get {
				return IconType != null && Icon != null && Quantity != null;
			}
		}
		
		private WWWFile.DownloadPath iconPath;
		/// <summary>
		/// Cached once found; while Icon is null or the resource is missing or not an icon, null is
		/// returned and the lookup is retried on the next read.
		/// </summary>
		public WWWFile.DownloadPath IconPath {
			get {
				if(iconPath == null) {
					if(Icon != null) {
						var d = ExtraResourceControl.Find((short)Icon);
						if(d != null && d.IsIcon) {
							iconPath = d.DownloadPath;
						}
					}
				}
				return iconPath;
			}
		}


	}


}
