/// <summary>
/// Extends the level record with a serializable heart limit.
/// </summary>
[System.Serializable]
public class LevelDataSocial : LevelData
{
    public int m_heartsLimit;
}
