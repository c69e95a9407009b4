namespace Belbenix.DataStructures.Pool
{
	/// <summary>
	/// An interface describing a generic pool in which we can fetch and store objects.
	/// </summary>
	public interface IPool
	{
		object Fetch();

		/// <summary>
		/// Release stores the item, and a later Fetch can hand out the same object again.
		/// </summary>
		void Release(object itemToStore);
	}

	/// <summary>
	/// An interface describing a type specific pool in which we can fetch and store objects.
	/// </summary>
	/// <typeparam name="T">Type of objects in the pool.</typeparam>
	public interface IPool<T>
	{
		T Fetch();

		void Release(T itemToStore);
	}
}
