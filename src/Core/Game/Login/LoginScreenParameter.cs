/*
 * Declares an empty abstract class with no members to derive from.
 */
namespace Core.Game.Login
{
	public abstract class LoginScreenParameter
	{
	}
}
