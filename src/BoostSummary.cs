/// <summary>
/// Holds damage and health boost totals; the Health property is backed by the life field.
/// </summary>
public class BoostSummary {
    private float damage;
    private float life;

    public float Damage {
        get {
            return damage;
        }
        set {
            damage = value;
        }
    }

    public float Health {
        get {
            return life;
        }
        set {
            life = value;
        }
    }
}
