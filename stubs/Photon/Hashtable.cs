// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (plain C#): a Dictionary<object, object>
// whose indexer returns null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get => TryGetValue(key, out object v) ? v : null;
			set => base[key] = value;
		}
	}
}
