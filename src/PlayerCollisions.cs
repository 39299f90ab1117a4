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

    /// <summary>
    /// Every tag in Utilities.tags is tested; the list index picks the HandleCollision case.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        for (int i = 0; i < Utilities.tags.Length; i++)
        {
            if (other.gameObject.CompareTag(Utilities.tags[i]))
            {
                HandleCollision(i);
                // Tags 4 and 12 stay in the scene after contact; every other matching object is
                // destroyed.
                if (i != 4 && i != 12)
                {
                    Destroy(other.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Case numbers must match positions in Utilities.tags; an index with no case only triggers the
    /// destroy.
    /// </summary>
    void HandleCollision(int collisionType)
    {
        switch(collisionType)
        {
            case 0:
                OnCollideWithSmallCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);
                break;
            case 1:
                OnCollideWithMediumCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);

                break;
            case 2:
                OnCollideWithLargeCrystal.Invoke();
                Instantiate(energyParticlesCreator, this.transform.position, Quaternion.identity);

                break;
            case 3:
                // Either safe energy or a shield turns bad energy into the shielded reaction.
                if (!Utilities.SAFE_ENERGY && !Utilities.SHIELD)
                {
                    OnCollideWithBadEnergy.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }

                break;
            case 4:
                // Obstacles and the chasing circle (case 12) are blocked only by the shield; safe
                // energy does not help.
                if (!Utilities.SHIELD)
                {
                    OnCollisionWithObstacle.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case 5:
                if (!Utilities.SAFE_ENERGY && !Utilities.SHIELD)
                {
                    OnCollideWithEnergyDeplete.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case 12:
                if (!Utilities.SHIELD)
                {
                    OnCollisionWithChasingCircle.Invoke();
                } else
                {
                    OnCollisionWithBadWithShield.Invoke();
                }
                break;
            case 6:
                OnCollisionWithPowerupSlow.Invoke();
                break;
            case 7:
                OnCollisionWithPowerupEnergySave.Invoke();
                break;
            case 8:
                OnCollisionWithPowerupShield.Invoke();
                break;
        }
    }
}
