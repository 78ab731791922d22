// Stands in for the NCMB (NIFCLOUD mobile backend) SDK's data object. The callers build one for a
// class name, set and read fields through the indexer (a missing field reads null), read and set
// ObjectId, and save it with SaveAsync: with no ObjectId a new record is created and gets a new id,
// otherwise the record with that id is updated with the fields set here (an unknown id is an error,
// as the server's "no data" answer). The backend is a local JSON store (NCMBLocalStore.cs); the
// callback runs at once, with an NCMBException when the save failed.
using System.Collections.Generic;

namespace NCMB
{
	public class NCMBObject
	{
		readonly string className;
		// The fields in the order they were first set, as they are written to the store.
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public NCMBObject(string className)
		{
			this.className = className;
		}

		public string ObjectId { get; set; }

		public object this[string key]
		{
			get
			{
				object value;
				return fields.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				fields[key] = value;
			}
		}

		public void SaveAsync(NCMBCallback callback)
		{
			NCMBException error = null;
			try {
				ObjectId = NCMBLocalStore.save(className, ObjectId, fields);
			} catch (NCMBException e) {
				error = e;
			}
			if (callback != null) {
				callback(error);
			}
		}
	}
}
