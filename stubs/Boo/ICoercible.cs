// Stands in for the Boo runtime's Boo.Lang.Runtime.ICoercible: a value that converts itself in RuntimeServices.Coerce.
using System;

namespace Boo.Lang.Runtime
{
	public interface ICoercible
	{
		object Coerce(Type to);
	}
}
