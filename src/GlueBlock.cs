/// <summary>
/// A group of glue block cells; each cell reports its collisions to it.
/// </summary>
public class GlueBlock : SimpleBlock
{
}
