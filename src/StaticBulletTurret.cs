/// <summary>
/// Bullet turret that a level holds: the base turret's aiming, firing and signal as they are
/// </summary>
public class StaticBulletTurret : BulletTurret
{
}
