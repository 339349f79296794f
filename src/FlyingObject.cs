/*
 * Moves an object along a circle of radius orbit around targetPoint, advancing its angle each
 * frame by its speed times a multiplier. StopWithDuration and SpeedupWithDuration ramp that
 * multiplier between 1 and 0. AliveState gates behaviour: Update moves the object only while it is
 * Alive or DeadInHole, and only Alive objects can collide. The die, pause and activation methods
 * switch animations, particles and sprite colours, and canBeCollected tells the owner when the
 * object may be removed.
 */
using UnityEngine;
using System.Collections;

public class FlyingObject : MonoBehaviour {

    public enum AliveState {
        Alive,
        AlivePaused,
        DeadInHole,
        DeadByCollision
    }

    public enum ObjectType {
        Scores,
        Powerup,
        Enemy,
        Player
    }

    public enum PowerupType {
        Shield,
        Multiplier,
        HyperJump
    }

    public AudioClip collideSound;
    public SpriteRenderer lightSprite;

    public float angleNow;
    public float angleSpeed;
    public float angleSpeedDelta;
    public float angleSpeedMulti;

    public int orbitId;
    public float orbit;

    /// <summary>
    /// Set only by BeginActive. SetGray reads it to choose between the active and inactive colours
    /// when colour is restored.
    /// </summary>
    protected bool onActiveOrbit = false;

    protected int changeSpeedDirection;

    protected float oldAngleSpeed;
    protected float oldAngleSpeedMulti;
    protected float oldAngleSpeedDelta;
    protected float changeSpeedDuration;
    protected float changeSpeedElapsed;

    public Vector2 targetPoint;

    public ObjectType type;
    public AliveState alive;
    public AnimationClip animationIddle;
    public AnimationClip animationHoleDeath;
    public AnimationClip animationCollideDeath;

    public float collisionRadius;
    public float timeScale;

    public bool canBeCollected;
    public bool collidable;

    public GameObject collideParticlePrefab;
    GameObject collideParticles = null;

    public Color faceColorBackup;
    public Color lightColorBackup;
    public Color traceColorBackup;

    public Color inactiveColor;

    public bool stub;

    void OnDestroy() {
        if( collideParticles != null ) {
            Destroy( collideParticles );
        }
    }

	void Start () {
	    timeScale = 1.0f;
	    collisionRadius = 0.1f;
	    collidable = true;

        if( !stub ) {
            // Stub objects skip all sprite and particle setup. Otherwise the renderer must be a
            // SpriteRenderer for the cast to work.
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            spriteRenderer.color = this.inactiveColor;
            Color lightSpriteColor = this.inactiveColor;
            // The light sprite gets the inactive colour at its alpha divided by 2.5, so an alpha
            // of 1 becomes 0.4.
            lightSpriteColor.a = this.inactiveColor.a / 2.5f;
            lightSprite.color = lightSpriteColor;
            particleSystem.Pause();
        }
	}

	void Update () {
        if( alive == AliveState.Alive || alive == AliveState.DeadInHole ) {

            switch( changeSpeedDirection ) {
                case -1:
                    // The slowdown runs on frame time scaled by timeScale. Its direction stays -1
                    // after reaching 0, so the multiplier holds at 0 until a speed-up starts. With
                    // a duration of 2 and timeScale 1, the multiplier is 0.5 after one second.
                    changeSpeedElapsed -= Time.deltaTime * this.timeScale;
                    if( changeSpeedElapsed <= 0 ) {
                        changeSpeedElapsed = 0;
                    }
                    angleSpeedMulti = (changeSpeedElapsed / changeSpeedDuration);
                break;

                case 1:
                    // The speed-up uses unscaled frame time and clamps at the duration. It then
                    // clears the direction, leaving the multiplier at exactly 1.
                    changeSpeedElapsed += Time.deltaTime;
                    if( changeSpeedElapsed >= changeSpeedDuration ) {
                        changeSpeedElapsed = changeSpeedDuration;
                        changeSpeedDirection = 0;
                    }
                    angleSpeedMulti = ( changeSpeedElapsed / changeSpeedDuration );
                    break;

                default:
                break;
            }

            // The angle is in radians because Mathf.Cos and Mathf.Sin take radians, and
            // angleSpeedDelta adds to the base speed before the multiplier applies.
            angleNow += ( angleSpeed + angleSpeedDelta ) * angleSpeedMulti * Time.deltaTime * this.timeScale;

            // we are moving around circle and have to calculate new position from 'angleNow'
            float x = orbit * Mathf.Cos( angleNow ) + targetPoint.x;
            float y = orbit * Mathf.Sin( angleNow ) + targetPoint.y;

            // update transform position
            transform.position = new Vector3( x, y, 0 );

        }
	}

    public void StopWithDuration( float duration ) {
        // The slowdown always starts from a multiplier of 1, because elapsed begins equal to
        // duration. The extra speed from angleSpeedDelta is dropped at once.
        oldAngleSpeedMulti = angleSpeedMulti;
        oldAngleSpeedDelta = angleSpeedDelta;
        angleSpeedDelta = 0;

        oldAngleSpeed = angleSpeed;
        changeSpeedDirection = -1;
        changeSpeedDuration = duration;
        changeSpeedElapsed = duration;
    }

    public void SpeedupWithDuration( float duration ) {
        changeSpeedDuration = duration;
        changeSpeedElapsed = 0;
        changeSpeedDirection = 1;
    }

    // we have defined this method for more convenient setting of
    // initial data for this object
    public virtual void SetInitialData( float angle, float angleSpeed, float angleSpeedDelta, int orbitId, float orbit ) {
        this.angleNow = angle;
        this.angleSpeed = angleSpeed;
        this.angleSpeedDelta = angleSpeedDelta;
        this.angleSpeedMulti = 1;
        this.orbitId = orbitId;
        this.orbit = orbit;

        // Calling Update places the object on its orbit immediately. While alive is Alive or
        // DeadInHole, it also advances the angle by one frame's deltaTime.
        this.Update();
    }

    IEnumerator AnimateDieIntoHole() {
        var parent = transform.gameObject;
    
        // Shrinks over 1 s and, starting at 0.3 s, fades out over 0.7 s, so both finish together
        // before the object is marked collectable.
        iTween.ScaleTo( parent, new Vector3( 0.05f, 0.05f, 1 ), 1.0f );
        yield return new WaitForSeconds( 0.3f );

        iTween.FadeTo( parent, 0.0f, 0.7f );
        yield return new WaitForSeconds( 0.7f );

        this.canBeCollected = true;
        StopAllCoroutines();
    }

    public virtual void DieIntoHole() {
        // Repeated calls do nothing, so the death animation starts only once.
        if( alive != AliveState.DeadInHole ) {
            alive = AliveState.DeadInHole;
            animation.Play( animationHoleDeath.name );
        }
    }

    public virtual void DieByCollision() {
        // The collision particles are kept so that OnDestroy removes them along with this object.
        // The sound is skipped when DataManager reports sound muted.
        if( alive != AliveState.DeadByCollision ) {
            alive = AliveState.DeadByCollision;
            animation.Play( animationCollideDeath.name );
            collideParticles = Instantiate( collideParticlePrefab, transform.position, Quaternion.identity ) as GameObject;
            
            if( collideSound != null && !DataManager.SharedDataManager().SoundMute() ) {
                AudioSource.PlayClipAtPoint( collideSound, this.transform.position );
            }
        }
    }

    public virtual bool IsCollidable() {
        return alive == AliveState.Alive && collidable;
    }

    public virtual void SetReadyToRemove() {
        this.canBeCollected = true;
    }

    public virtual bool IsReadyToRemove() {
        return this.canBeCollected;
    }

    /// <summary>
    /// Pausing a live object sets AlivePaused, which makes IsCollidable return false and stops Update
    /// from moving the object; a dead object keeps its state through the pause and the resume.
    /// </summary>
    public virtual void Pause() {
        this.particleSystem.Pause();
        animation.Stop();
        if( alive == AliveState.Alive ) {
            alive = AliveState.AlivePaused;
        }
    }

    public virtual void Resume() {
        this.particleSystem.Play();
        animation.Play();
        if( alive == AliveState.AlivePaused ) {
            alive = AliveState.Alive;
        }
    }

    public virtual void SetGray( bool gray ) {

        if( gray ) {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;

            // Grey is a fixed dark colour of 50 out of 255 per channel. The light sprite is hidden
            // and the particles are cleared.
            spriteRenderer.color = new Color( 50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f, 1 );
            lightSprite.enabled = false;

            particleSystem.Clear();
        }
        else {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;

            // Only an object on the active orbit gets its face colour and particles back, while
            // others return to the inactive colour.
            if( onActiveOrbit ) {
                spriteRenderer.color = faceColorBackup;
                this.particleSystem.Play();
            }
            else {
                spriteRenderer.color = this.inactiveColor;
            }

            lightSprite.enabled = true;
        }
    }

    public bool IsOnActiveOrbit() {
        return onActiveOrbit;
    }

    public void BeginActive() {
        // Marks the object active for later SetGray calls and applies its stored face and light
        // colours. Nothing in this class sets it back to inactive.
        onActiveOrbit = true;
        SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
        spriteRenderer.color = faceColorBackup;
        lightSprite.color = lightColorBackup;
        this.particleSystem.Play();
    }
}
