/// <summary>
/// Lists six named values, with None first so it is the enum default.
/// </summary>
public enum Improves
{
    None, DefaultBerzerk, StormBerzerk, Gates, EarthQuake, BallLightning
}
