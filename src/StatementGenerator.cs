/// <summary>
/// Produces an untyped statement object, which callers must cast to use.
/// </summary>
public interface StatementGenerator
{
    object Generate();
}
