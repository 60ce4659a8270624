/*
 * Plays two intro animations one after the other. Update polls the first clip, and once it stops,
 * raises event 0, switches it off and starts the second. When the second stops it raises event 1
 * and switches it off. Setting Play restarts the chain from the first animation.
 */
using UnityEngine;

using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.main {
	public class EntryView : SceneView {
		public enum EVENT {
			DoneFenmevan,
			DonePartner,
		}

		// Serialize field
		[SerializeField] private Image background;

		[SerializeField] private UICache fenmevan;
		[SerializeField] private UICache partner;
		
		// Properties
		public Image Background { get { return background; } }

		// Mono Methods
		void Awake() {
			fenmevan.Rebuild(false);
			partner.Rebuild(false);
		}

		/// <summary>
		/// The else-if handles only one step per frame. The ints 0 and 1 are the default values of
		/// DoneFenmevan and DonePartner.
		/// </summary>
		void Update () {
			if (fenmevan.gameObject.activeSelf) {
				if (!fenmevan.animation.isPlaying) {
					DoEvent<int>(0);
					fenmevan.AnimationPlayAndShow(false);
					partner.AnimationPlayAndShow(true);
				}
			} else if (partner.gameObject.activeSelf) {
				if (!partner.animation.isPlaying) {
					DoEvent<int>(1);
					partner.AnimationPlayAndShow(false);
				}
			}
		}

		public bool Play {
			get { return fenmevan.gameObject.activeSelf || partner.gameObject.activeSelf; }
			// Both are switched off first so that a restart begins from the first animation, even
			// mid-sequence.
			set {
				fenmevan.AnimationPlayAndShow(false);
				partner.AnimationPlayAndShow(false);
				if (value)
					fenmevan.AnimationPlayAndShow(true);
			}
		}
	}
}
