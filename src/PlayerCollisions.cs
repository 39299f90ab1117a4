/*
 * Turns 2D trigger contacts into UnityEvents by tag. OnTriggerEnter2D finds the other object's tag
 * in Utilities.tags and hands that index to HandleCollision, which picks an event from the static
 * SHIELD and SAFE_ENERGY flags. Energy crystals also spawn a particle creator at the player's
 * position. After handling, the contacted object is destroyed unless it is an obstacle or the
 * chasing circle.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerCollisions : MonoBehaviour
{
    public GameObject energyParticlesCreator;
    public UnityEvent OnCollideWithSmallCrystal;
    public UnityEvent OnCollideWithMediumCrystal;
    public UnityEvent OnCollideWithLargeCrystal;
    public UnityEvent OnCollideWithBadEnergy;
    public UnityEvent OnCollideWithEnergyDeplete;
    public UnityEvent OnCollisionWithPowerupSlow;
    public UnityEvent OnCollisionWithPowerupEnergySave;
    public UnityEvent OnCollisionWithPowerupShield;
    public UnityEvent OnCollisionWithObstacle;
    public UnityEvent OnCollisionWithChasingCircle;
    public UnityEvent OnCollisionWithBadWithShield;
    public UnityEvent OnFall;

    void OnTriggerEnter2D(Collider2D other)
    {
        // The loop does not stop at the first match, so a tag listed twice in Utilities.tags is
        // handled twice.
        for (int i = 0; i < Utilities.tags.Length; i++)
        {
            if (other.gameObject.CompareTag(Utilities.tags[i]))
            {
                // Handling comes before the destroy call, and Unity defers the destroy to the end
                // of the frame, so listeners still see a live object.
                HandleCollision(i);
                // Obstacles and the chasing circle stay in the scene after contact; every other
                // matching object is destroyed.
                if (i != (int)Utilities.eTags.Obstacle && i != (int)Utilities.eTags.ChasingCircle)
                {
                    Destroy(other.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Cases are eTags values, which match positions in Utilities.tags; an index with no case only
    /// triggers the destroy.
    /// </summary>
    void HandleCollision(int collisionType)
    {
        switch(collisionType)
        {
            // All three crystal sizes raise their own event but spawn the same particle prefab.
            case (int)Utilities.eTags.SmallEnergy:
                OnCollideWithSmallCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);
                break;
            case (int)Utilities.eTags.MediumEnergy:
                OnCollideWithMediumCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);

                break;
            case (int)Utilities.eTags.LargeEnergy:
                OnCollideWithLargeCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);

                break;
            case (int)Utilities.eTags.BadEnergy:
                // Bad energy and energy depletion are neutralised by either safe energy or the
                // shield, and a neutralised hit raises the shared OnCollisionWithBadWithShield
                // instead.
                if (!Utilities.SAFE_ENERGY && !Utilities.SHIELD)
                {
                    OnCollideWithBadEnergy.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }

                break;
            case (int)Utilities.eTags.Obstacle:
                // Obstacles and the chasing circle are blocked only by the shield; safe energy does
                // not help.
                if (!Utilities.SHIELD)
                {
                    OnCollisionWithObstacle.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case (int)Utilities.eTags.EnergyDeplete:
                if (!Utilities.SAFE_ENERGY && !Utilities.SHIELD)
                {
                    OnCollideWithEnergyDeplete.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case (int)Utilities.eTags.ChasingCircle:
                // Follows the obstacle rule: only the shield turns contact into the shared
                // neutralised-hit event.
                if (!Utilities.SHIELD)
                {
                    OnCollisionWithChasingCircle.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case (int)Utilities.eTags.PowerupSlow:
                // Power-ups raise their event whatever the shield or safe-energy state.
                OnCollisionWithPowerupSlow.Invoke();
                break;
            case (int)Utilities.eTags.PowerupEnergySave:
                OnCollisionWithPowerupEnergySave.Invoke();
                break;
            case (int)Utilities.eTags.PowerupShield:
                OnCollisionWithPowerupShield.Invoke();
                break;
        }
    }
}
