/*
 * Plays the game's sound effects through one scene-wide SoundManager, reached by the static
 * instance field. Awake keeps the first instance and destroys any later copy, so callers use
 * instance instead of holding their own references. Each public handler plays one fixed
 * AudioSource. handleCollision takes an eTags value cast to int and chooses the sound through a
 * switch.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    /// <summary>
    /// The first Awake to run sets this. It is null until then, so a call through it before that
    /// point throws a NullReferenceException.
    /// </summary>
    public static SoundManager instance = null;

    /// <summary>
    /// Public fields on a MonoBehaviour are serialized, so these sources are assigned in the
    /// Inspector. The Play wrappers call Play on them with no null check.
    /// </summary>
    public AudioSource soundJump;
    public AudioSource soundLand;
    public AudioSource soundIceStart; 

    public AudioSource soundEnergyOne;
    public AudioSource soundEnergyTwo;
    public AudioSource soundEnergyThree;
    public AudioSource soundEnergyLarge;

    public AudioSource soundCircleHitSmall;
    public AudioSource soundCircleHitLarge;
    public AudioSource soundChasingCircleLand;
    public AudioSource soundChasingCircleHit;

    public AudioSource soundRocks;
    public AudioSource soundDeath;

    public AudioSource soundPUSlow;
    public AudioSource soundPUShield;
    public AudioSource soundShieldCollide;

    private void Awake ()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // This destroys the whole duplicate GameObject, not just this component, so any other
            // components on it go too. instance keeps pointing at the first SoundManager.
            Destroy(gameObject);
        }
    }


    public void HandlePlayerJump()
    {
        soundJump.Play();
    }

    public void HandlePlayerLands()
    {
        soundLand.Play();
    }

    public void HandleCreateIce()
    {
        soundIceStart.Play();
    }
    public void HandleChaserShows()
    {
        soundChasingCircleLand.Play();
    }

    public void HandleDeath()
    {
        soundDeath.Play();
    }

    /// <summary>
    /// pickup is compared against eTags values cast to int, so callers pass the enum's ordinal; for
    /// example, SmallEnergy is 0 and BadEnergy is 3. A value with no case, such as MediumEnergy
    /// (1), plays nothing.
    /// </summary>
    public void handleCollision(int pickup)
    {
        switch (pickup)
        {
            case ((int)Utilities.eTags.SmallEnergy):
                // Random.Range with int arguments excludes the upper bound. rand is therefore 0, 1
                // or 2, and each of the three energy sounds has an equal chance.
                int rand = Random.Range(0, 3);
                if (rand == 0)
                {
                    PlayEnergyOne();
                }
                else if (rand == 1)
                {
                    PlayEnergyTwo();
                }
                else
                {
                    PlayEnergyThree();
                }
                break;

            case ((int)Utilities.eTags.BadEnergy):
                PlayEnergyLarge();
                break;

            case ((int)Utilities.eTags.Obstacle):
                PlayCircleSmallHit();
                break;

            case ((int)Utilities.eTags.EnergyDeplete):
                PlayCircleLargeHit();
                break;

            case ((int)Utilities.eTags.PowerupSlow):
                PlayCircleChasingHit();
                break;

            case ((int)Utilities.eTags.PowerupEnergySave):
                PlayRocksCollide();
                break;

            case ((int)Utilities.eTags.PowerupShield):
                PlayPUSlow();
                break;

            case ((int)Utilities.eTags.BG):
                PlayPUShield();
                break;

            case ((int)Utilities.eTags.Particles):
                PlayShieldCollide();
                break;

            default:
                break;
        }
        
    }

    private void PlayEnergyOne()
    {
        soundEnergyOne.Play();
    }

    private void PlayEnergyTwo()
    {
        soundEnergyTwo.Play();
    }

    private void PlayEnergyThree()
    {
        soundEnergyThree.Play();
    }

    private void PlayEnergyLarge()
    {
        soundEnergyLarge.Play();
    }

    private void PlayCircleSmallHit()
    {
        soundCircleHitSmall.Play();
    }

    private void PlayCircleLargeHit()
    {
        soundCircleHitLarge.Play();
    }

    private void PlayCircleChasingHit()
    {
        soundChasingCircleHit.Play();
    }

    private void PlayRocksCollide()
    {
        soundRocks.Play();
    }

    private void PlayPUSlow()
    {
        soundPUSlow.Play();
    }

    private void PlayPUShield()
    {
        soundPUShield.Play();
    }

    private void PlayShieldCollide()
    {
        soundShieldCollide.Play();
    }
}
