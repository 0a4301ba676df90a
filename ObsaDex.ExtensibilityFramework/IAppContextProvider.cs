namespace ObsaDex.ExtensibilityFramework
{
	public interface IAppContextProvider
	{
		/// <summary>
		/// Gets the given App Context type. If no Context of type T is available, this will
		/// throw an <see cref="AppContextNotFoundException"/> exception.
		/// </summary>
		T GetContext<T>() where T : IAppContext;

		/// <summary>
		/// Gets the given App Context type. If no Context of this type is available, 
		/// the return value will be false and out param contain null. Otherwise 
		/// it will return true and the context in the out param.
		/// </summary>
		bool TryGetContext<T>( out T context ) where T : IAppContext;
	}
}
