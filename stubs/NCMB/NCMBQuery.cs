// Stands in for the NCMB (NIFCLOUD mobile backend) SDK's query. The callers make one for a class
// name, add conditions (WhereEqualTo, WhereGreaterThan) and a descending order on a field, and run
// it with FindAsync, whose callback runs at once with the matching records of the local JSON store
// (NCMBLocalStore.cs), or with an NCMBException when the store cannot be read. A class with no
// store file yet has no records: an empty list.
// Numbers compare by value whatever their type, strings ordinally; a record without the field, or
// with a value of another kind, does not match. As on the server, one key holds one condition of
// each kind: WhereEqualTo replaces every earlier condition on its key, WhereGreaterThan replaces an
// earlier equality or greater-than on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
	public class NCMBQuery<T> where T : NCMBObject
	{
		enum Op { EqualTo, GreaterThan }

		class Condition
		{
			public string key;
			public Op op;
			public object value;
		}

		readonly string className;
		readonly List<Condition> conditions = new List<Condition>();
		readonly List<string> descendingKeys = new List<string>();

		public NCMBQuery(string className)
		{
			this.className = className;
		}

		public NCMBQuery<T> WhereEqualTo(string key, object value)
		{
			conditions.RemoveAll(c => c.key == key);
			conditions.Add(new Condition { key = key, op = Op.EqualTo, value = value });
			return this;
		}

		public NCMBQuery<T> WhereGreaterThan(string key, object value)
		{
			conditions.RemoveAll(c => c.key == key && (c.op == Op.EqualTo || c.op == Op.GreaterThan));
			conditions.Add(new Condition { key = key, op = Op.GreaterThan, value = value });
			return this;
		}

		public NCMBQuery<T> AddDescendingOrder(string key)
		{
			descendingKeys.Add(key);
			return this;
		}

		public void FindAsync(NCMBQueryCallback<T> callback)
		{
			List<T> found = null;
			NCMBException error = null;
			try {
				found = find();
			} catch (NCMBException e) {
				error = e;
			}
			if (callback != null) {
				callback(found, error);
			}
		}

		List<T> find()
		{
			IEnumerable<Dictionary<string, object>> records = NCMBLocalStore.load(className).Where(matches);
			IOrderedEnumerable<Dictionary<string, object>> ordered = null;
			foreach (string key in descendingKeys) {
				string k = key;
				Func<Dictionary<string, object>, object> field = r => fieldOf(r, k);
				ordered = ordered == null
					? records.OrderByDescending(field, NCMBLocalStore.valueOrder)
					: ordered.ThenByDescending(field, NCMBLocalStore.valueOrder);
			}
			if (ordered != null) {
				records = ordered;
			}
			return records.Select(r => (T)(object)NCMBLocalStore.toObject(className, r)).ToList();
		}

		bool matches(Dictionary<string, object> record)
		{
			foreach (Condition c in conditions) {
				if (!record.ContainsKey(c.key)) {
					return false;
				}
				object value = record[c.key];
				bool ok = c.op == Op.EqualTo
					? NCMBLocalStore.equal(value, c.value)
					: NCMBLocalStore.greaterThan(value, c.value);
				if (!ok) {
					return false;
				}
			}
			return true;
		}

		static object fieldOf(Dictionary<string, object> record, string key)
		{
			object value;
			return record.TryGetValue(key, out value) ? value : null;
		}
	}
}
