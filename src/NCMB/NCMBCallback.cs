using System.Collections.Generic;

namespace NCMB
{
	/// <param name="error">Error.</param>
	public delegate void NCMBCallback (NCMBException error);
	/// <param name="data">Data.</param>
	/// <param name="error">Error.</param>
	public delegate void NCMBGetFileCallback (byte[] data, NCMBException error);
	/// <param name="count">Count.</param>
	/// <param name="error">Error.</param>
	public delegate void NCMBCountCallback (int count, NCMBException error);
	/// <param name="data">Data.</param>
	/// <param name="error">Error.</param>
	public delegate void NCMBExecuteScriptCallback (byte[] data, NCMBException error);
	/// <param name="objects">Objects.</param>
	/// <param name="error">Error.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);
	/// <param name="obj">Object.</param>
	/// <param name="error">Error.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public delegate void NCMBGetCallback<T>(T obj, NCMBException error);
}
