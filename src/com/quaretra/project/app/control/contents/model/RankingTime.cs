/*
 * Adapts an IUpdatedAt to IRankingTime, reading the wrapped updatedAt on every access, either in
 * milliseconds or converted to a DateTime.
 */
using UnityEngine;
using com.quaretra.project.client.model.account.based;
using System;

namespace com.quaretra.project.app.control.contents.model {


	public class RankingTime : itf.IRankingTime {

		public RankingTime(client.model.account.based.IUpdatedAt raw) {
			Raw = raw;
		}

		public IUpdatedAt Raw {get; private set;}

		public long UpdatedTimeMs {
			get {return Raw.updatedAt; }
		}

		public DateTime UpdatedTime {
			get {
				return Raw.updatedAt.MsToDateTime();
			}
		}

	}

}
