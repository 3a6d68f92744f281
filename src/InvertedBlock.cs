/// <summary>
/// A group of reverse block cells.
/// </summary>
public class InvertedBlock : SimpleBlock
{
}
