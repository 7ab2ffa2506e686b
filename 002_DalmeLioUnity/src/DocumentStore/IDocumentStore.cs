namespace DalmeLio.Unity.DocumentStore
{
	/// <summary>
	/// A source of object documents.
	/// </summary>
	public interface IDocumentSource
	{
		/// <summary>
		/// The class constraint lets null signal a missing document.
		/// </summary>
		T GetOrNull<T>(string key) where T : class;
	}
	
	/// <summary>
	/// A store for object documents.
	/// </summary>
	public interface IDocumentStore : IDocumentSource
	{
		void Put<T>(string key, T item);
	}
}
