// Stands in for the Boo runtime's Boo.Lang.ICallable: the callback type that UnityScript functions are passed as.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
