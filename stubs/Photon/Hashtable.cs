// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		// A missing key gives null.
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}
