// Stands in for the NCMB (NIFCLOUD mobile backend) SDK's error type. The callers only read its
// Message; the local store (NCMBLocalStore.cs) hands one to a callback when a store file cannot be
// read or written, or when a save names a record that does not exist.
using System;

namespace NCMB
{
	public class NCMBException : Exception
	{
		public NCMBException(string message) : base(message)
		{
		}

		public NCMBException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
