/// <summary>
/// Receives collision, bullet or other damage; weapons find it with GetComponent on the objects
/// they hit.
/// </summary>
public interface IDamageable
{
    void GetCollisionDamage(CollisionDamageArgs args);
    void GetBulletDamage(BulletDamageArgs args);
    void GetOtherDamage(OtherDamageArgs args);
}
