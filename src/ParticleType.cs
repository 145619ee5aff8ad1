/// <summary>
/// Particle effect kinds; None is minus one, so BombBurst is zero.
/// </summary>
public enum ParticleType
{
    None = -1,

    BombBurst,
    NinjaHiding,
    MistCloud,
    PickupHeart,
    PickupMoney,
    PlayerGlow,
    PlayerMoveDown,
    PlayerMoveUp,
    PlayerMoveLeft,
    PlayerMoveRight,
}
