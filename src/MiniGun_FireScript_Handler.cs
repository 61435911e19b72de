/*
 * Drives a minigun each frame: a line cast from startPosition to this object's first child looks
 * for a target, and an "Enemy" hit starts a half-second scan display that ends in a target-locked
 * indicator. While gunStartFiring is set, the enemy hit is damaged and gets an impact effect, and
 * "Envirenment" hits get the effect only. The same flag, set through fireButton_State, switches
 * barrel spin, tracer emission, the muzzle renderer and the firing sounds on or off in LateUpdate.
 * A self-restarting coroutine ejects a shell every 0.1 s while firing, and the once flag keeps it
 * to a single loop. Start must run first because it caches the tracer's particle system and the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGun_FireScript_Handler : MonoBehaviour
{
    public delegate void ChangeYAxis(int minY, int maxY);
    public static event ChangeYAxis SetYAxis;

    RaycastHit hit;
    public GameObject miniGun_FrontSideRotator;
    public GameObject emptyShellSpawn_location;
    public GameObject emptyshells;
    public GameObject bulletTracer;
    public GameObject emptyShellSpawn_locationForGun2;

    public GameObject fireParticle;
    public float customFire_delay;
    public float barrelRotationSpeed;

    public bool firing, stopping;

    ParticleSystem pst;

    public bool gunStartFiring;
    bool once;
    public Transform startPosition;

    public GameObject scanner;
    public GameObject targetLocked;
    public GameObject greenCrossHair;
    public GameObject redCrossHair;
    float healthOfEnemy = 1;
    public bool gunOne; Color temp;
    public bool isTargetLocked; bool onceAgain;
    Transform newTarget;
    public Transform ParentTransform;
    public GameObject player;
    public GameObject trainCrosshair;
    /// <summary>
    /// Static handle set in Start; with several instances it refers to whichever started last.
    /// </summary>
    public static MiniGun_FireScript_Handler mfh;
    void Start()
    {
        mfh = this;
        pst = bulletTracer.GetComponent<ParticleSystem>();

        player = GameObject.FindGameObjectWithTag("Player");
    }
    /// <summary>
    /// Shows the scanner for 0.5 s and then the lock indicator. Setting isTargetLocked stops
    /// LateUpdate from starting another scan, and nothing shown here clears it, so each instance
    /// scans once.
    /// </summary>
    IEnumerator scanTarget()
    {
        scanner.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        scanner.SetActive(false);
        targetLocked.SetActive(true);

        onceAgain = false;
        isTargetLocked = true;
    }
    void LateUpdate() //perform hit checking on late update
    {
        // The cast ends at this object's first child, so that child must exist; only the first
        // collider along the line is examined.
        if (Physics.Linecast(startPosition.position, transform.GetChild(0).position, out hit))
        {
            if (hit.transform.CompareTag("Enemy"))
            {
                // onceAgain blocks repeat scans during the 0.5 s wait, and isTargetLocked blocks
                // them afterwards.
                if (!onceAgain && !isTargetLocked)
                {
                    onceAgain = true;
                    StartCoroutine("scanTarget");
                }
                if (gunStartFiring)
                {
                    ApplyDamage(hit.transform.gameObject);
                    spawnParticle(hit.transform, hit.point);
                    // Health is read after this frame's damage, so newTarget is updated only while
                    // the enemy is still alive.
                    healthOfEnemy = hit.transform.gameObject.GetComponent<CharacterDamage>().hitPoints;

                    if(healthOfEnemy > 0)
                        newTarget = hit.transform.GetChild(0);

                }
            }
            else
            {
                if (gunStartFiring && hit.transform.tag.Equals("Envirenment"))
                {
                    spawnParticle(hit.transform, hit.point);
                }
            }

        }


        Debug.DrawLine(startPosition.position, transform.GetChild(0).position, Color.red);


        if (gunStartFiring)
        {
            fireBarrel_Rotation();
            firing = true;
            stopping = false;

            // once keeps a single shell-ejection loop alive; it is reset when that loop ends.
            if (!once)
            {
                once = true;
                StartCoroutine("spawnEmptyBullets");
            }

            ParticleSystem.EmissionModule eMod = pst.emission;
            eMod.enabled = true;
            // The firing sound starts when it is not playing, so it plays through, and is skipped
            // when no sound manager exists.
            if (SoundManager_Script._instance != null && !SoundManager_Script._instance.GetComponent<AudioSource>().isPlaying)
            {
                SoundManager_Script._instance.transform.GetChild(2).GetComponent<AudioSource>().Play();
                SoundManager_Script._instance.otherSfx_Sounds(SoundManager_Script._instance.miniGunFireSound, true);
            }
            miniGun_FrontSideRotator.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;

        }
        else if (gunStartFiring == false)
        {
            // Releasing fire clears the tracked target, so it has to be hit again before newTarget
            // is set.
            newTarget = null;
            firing = false;
            stopping = true;

            if (SoundManager_Script._instance != null)
            {
                SoundManager_Script._instance.transform.GetChild(2).GetComponent<AudioSource>().Stop();
                SoundManager_Script._instance.otherSfx_Sounds(null, false);
            }
            miniGun_FrontSideRotator.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;

            ParticleSystem.EmissionModule eMod = pst.emission;
            eMod.enabled = false;
        }
    }
    /// <summary>
    /// After 0.1 s, if still firing, spawns a shell at the gun-one or gun-two spawn point and
    /// restarts itself. Once firing has stopped it clears once instead, so LateUpdate can start a
    /// fresh loop.
    /// </summary>
    IEnumerator spawnEmptyBullets()
    {
        yield return new WaitForSeconds(0.1f);
        if (firing)
        {
            if (gunOne)
            {
                Instantiate(emptyshells, emptyShellSpawn_location.transform.position, emptyShellSpawn_location.transform.rotation);
            }
            else
            {
                Instantiate(emptyshells, emptyShellSpawn_locationForGun2.transform.position, emptyShellSpawn_locationForGun2.transform.rotation);
            }
            StartCoroutine("spawnEmptyBullets");
        }
        else
            once = false;


    }

    /// <summary>
    /// Only stores the button state; every effect of it happens in the next LateUpdate.
    /// </summary>
    public void fireButton_State(bool pressed)
    {
        if (pressed)
        {
            gunStartFiring = true;

        }
        else
        {

            gunStartFiring = false;
        }
    }

    /// <summary>
    /// Damage scales with frame time: at 60 fps (deltaTime about 0.0167) each frame deals from
    /// 3*10*0.0167 = 0.5 up to about 1.17, given to the enemy's CharacterDamage with zero vectors.
    /// </summary>
    void ApplyDamage(GameObject enemyObject)
    {
        if (gunStartFiring)
        {
            // Random.Range with ints excludes the upper bound, so each 0.1 s deals 3 to 7 damage,
            // credited to the player.
            enemyObject.GetComponent<CharacterDamage>().ApplyDamage(Random.Range(3, 8) * 10 * Time.deltaTime, Vector3.zero, Vector3.zero, 
                            player.transform, true, false, null, 0f);
        }

    }
    
    /// <summary>
    /// Spins the barrel about its local Z axis at barrelRotationSpeed degrees per second, whatever
    /// the frame rate.
    /// </summary>
    void fireBarrel_Rotation()
    {
        miniGun_FrontSideRotator.transform.Rotate(0, 0, barrelRotationSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Spawns the impact effect at the hit point, aligned with the hit object's rotation, and
    /// destroys it after one second.
    /// </summary>
    void spawnParticle(Transform obj, Vector3 pos)
    {
        Destroy(Instantiate(fireParticle, pos, obj.rotation), 1);
    }


}
