/// <summary>
/// A node with two outputs: true links down-right and false links down.
/// </summary>
public interface I3WayNode
{
    Node connToTrue { get; set; }
    Node connToFalse { get; set; }
}
