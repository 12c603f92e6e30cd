/// <summary>
/// Lists six splash-hit identifiers: five numbered variants and one wave.
/// </summary>
public enum Poolable
{
    SplashHit_1,
    SplashHit_2,
    SplashHit_3,
    SplashHit_4,

    SplashHit_5,

    SplashHitWave
}
