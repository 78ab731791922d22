using UnityEngine;

namespace NCMB.Internal
{
	/// <summary>
	/// A pending change to one field of an NCMBObject. Encode gives its JSON form,
	/// MergeWithPrevious combines it with the earlier change to the same field, and Apply computes
	/// the field's new value from the old one.
	/// </summary>
	interface INCMBFieldOperation
	{
		/// <summary>
		/// Encode this operation as JSON.
		/// </summary>
		object Encode();
		/// <summary>
		/// ターゲットであるオペレーションと前回操作を合成する
		/// </summary>
		/// <returns>The with previous.</returns>
		/// <param name="previous">Previous.</param>
		INCMBFieldOperation MergeWithPrevious(INCMBFieldOperation previous);
		/// <returns>The apply.</returns>
		/// <param name="oldValue">Old value.</param>
		/// <param name="obj">Object.</param>
		/// <param name="key">Key.</param>
		object Apply(object oldValue, NCMBObject obj, string key);
	}
}
