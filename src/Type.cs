/// <summary>
/// Names the same six kinds as SpawnManager's prefab fields, in a different order.
/// </summary>
public enum Type
{
    Scout, Fat, Glider, Monk, Bard, Shieldling
}
