/// <summary>
/// Marks a node that no tile links to, such as a loop head.
/// </summary>
public interface IDontConnToMe
{
}
