/// <summary>
/// Serializable level record: id, world, number, costume, publish state, timestamp.
/// </summary>
[System.Serializable]
public class LevelData
{
    public enum PublishState { Production = 1, Development = 2}
    
    public int id;
    public int worldId;
    public int levelNumber;
    public string costume;
    public PublishState state;
    public int timestamp;
}
