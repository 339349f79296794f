/*
 * Moves the player orb around targetPoint on a circle of radius orbit and keeps its shield and
 * multiplier icons in step with the power-up state. Update only runs while the orb is Alive, and
 * applies in order the reveal fade, the orbit interpolation of a hyper jump, the slowdown before a
 * direction flip, and finally the angle step and position. RevealInMenu pauses the orb and fades
 * it in, and RevealInGame restores its full colours at once.
 */
using System.Collections;
using UnityEngine;

public class OrbPlayer : FlyingObject {
    public AudioClip holeDeathSound;
    public AudioClip collideShieldSound;
    public AudioClip shieldOffSound;

    public int angleSpeedDirection = 1;

    public GameObject shieldIcon;
    public GameObject multiplierIcon;

    /// <summary>
    /// A hyper jump moves from start to target orbit linearly over this many seconds, scaled by
    /// timeScale.
    /// </summary>
    private float orbitChangeDuration = 1.5f;

    float changeDirectionDuration;
    float changeDirectionElapsed;

    float startOrbit;
    float targetOrbit;
    float orbitChangeElapsed;

    bool rotationEnabled;

    private float revealElapsed;
    public static float REVEAL_DURATION = 1.5f;


    bool shieldActivated = false;

    bool multiplierActivated = false;

    void Start() {
        shieldIcon.SetActive(false);
        multiplierIcon.SetActive(false);
        timeScale = 1;
        onActiveOrbit = true;
    }

    public override void DieIntoHole() {
        base.DieIntoHole();
        if (!DataManager.SharedDataManager().SoundMute()) {
            AudioSource.PlayClipAtPoint(holeDeathSound, transform.position);
        }
    }

    public override void SetGray(bool gray) {
        base.SetGray(gray);

        // Greying hides both icons; ungreying restores them from the stored flags, which is why
        // the flags are kept apart from the icons' active state.
        if (gray) {
            shieldIcon.SetActive(false);
            multiplierIcon.SetActive(false);
        } else {
            shieldIcon.SetActive(shieldActivated);
            multiplierIcon.SetActive(multiplierActivated);
        }
    }

    public void ActivateShield(bool activate) {
        shieldActivated = activate;
        shieldIcon.SetActive(activate);

        if (!activate && !DataManager.SharedDataManager().SoundMute()) {
            AudioSource.PlayClipAtPoint(shieldOffSound, transform.position);
        }
    }

    public void ActivateMultiplier(bool activate) {
        multiplierActivated = activate;
        multiplierIcon.SetActive(activate);
    }

    public void BeginHyperJumpToOrbit(float toOrbit) {
        // The current orbit is captured so the interpolation starts from where the orb is.
        startOrbit = orbit;
        targetOrbit = toOrbit;
        orbitChangeElapsed = 0;

        BeginHyperJump();
    }

    public void BeginHyperJump() {
        // Slows angular motion to 30% during the jump; BeginHyperJump alone enables interpolation
        // with the start and target last stored.
        angleSpeedMulti = 0.3f;
        rotationEnabled = true;
    }

    public void EndHyperJump() {
        angleSpeedMulti = 1f;
        rotationEnabled = false;
    }

    public void ChangeDirectionWithDuration(float duration) {
        // The countdown and oldAngleSpeed feed the slowdown in Update, which then flips
        // angleSpeedDirection.
        changeDirectionElapsed = changeDirectionDuration = duration;

        oldAngleSpeed = angleSpeed;
    }

    public void RevealInMenu() {
        revealElapsed = REVEAL_DURATION;
        // AlivePaused keeps Update from running, so the fade waits until ActivateReveal sets Alive
        // a second later.
        alive = AliveState.AlivePaused;

        SpriteRenderer textureSprite = renderer as SpriteRenderer;
        textureSprite.color = new Color(0.5882353f, 0.5882353f, 0.5882353f, 1);

        // Called once now so the orb starts near transparent instead of showing a frame at full
        // colour.
        UpdateReveal();

        StartCoroutine(ActivateReveal());
    }

    public void RevealInGame() {
        SpriteRenderer textureSprite = renderer as SpriteRenderer;
        textureSprite.color = faceColorBackup;

        lightSprite.color = lightColorBackup;

        Color color = particleSystem.startColor;
        color.a = 1;
        particleSystem.startColor = color;

        StopCoroutine("ActivateReveal");

        // Zeroing the countdown stops Update from applying further fade steps over the restored
        // colours.
        revealElapsed = 0;
    }

    IEnumerator ActivateReveal() {
        yield return new WaitForSeconds(1f);
        alive = AliveState.Alive;
    }

    void UpdateReveal() {
        revealElapsed -= Time.deltaTime;
        if (revealElapsed < 0) {
            revealElapsed = 0;
        }

        // With REVEAL_DURATION 1.5 and 0.75 s elapsed, timePassed is 0.5: sprite alpha 0.5, light
        // alpha a quarter of its backup, particle alpha 0.125.
        float timePassed = 1 - revealElapsed / REVEAL_DURATION;

        SpriteRenderer textureSprite = renderer as SpriteRenderer;
        Color color = textureSprite.color;
        color.a = timePassed;
        textureSprite.color = color;

        color = lightSprite.color;
        color.a = timePassed * lightColorBackup.a / 2;
        lightSprite.color = color;

        color = particleSystem.startColor;
        color.a = timePassed * 0.25f;
        particleSystem.startColor = color;
    }

    void Update() {
        if (alive != AliveState.Alive || alive == AliveState.DeadInHole) {
            return;
        }

        if (revealElapsed > 0) {
            UpdateReveal();
        }


        if (rotationEnabled) {
            // After the duration, orbit stays pinned at the target until EndHyperJump clears
            // rotationEnabled.
            orbitChangeElapsed += Time.deltaTime * timeScale;
            if (orbitChangeElapsed >= orbitChangeDuration) {
                orbit = targetOrbit;
            } else {
                float linearK = orbitChangeElapsed / orbitChangeDuration;
                // From orbit 2 to 4, halfway through the duration gives linearK 0.5 and orbit 3.
                orbit = startOrbit + (targetOrbit - startOrbit) * linearK;
            }
        }

        if (changeDirectionElapsed > 0) {
            changeDirectionElapsed -= Time.deltaTime * timeScale;
            if (changeDirectionElapsed <= 0) {
                changeDirectionElapsed = 0;

                angleSpeedDirection *= -1;
                angleSpeed = oldAngleSpeed;
            } else {
                float linearK = changeDirectionElapsed / changeDirectionDuration;
                // Speed falls linearly toward zero: with a 1 s duration and 0.75 s left it is 0.75
                // of the old speed; at zero the direction flips and full speed returns.
                angleSpeed = oldAngleSpeed * linearK;
            }
        }

        // During a hyper jump angleSpeedMulti is 0.3, so the orb turns at 30% of its speed.
        angleNow += angleSpeed * angleSpeedMulti * Time.deltaTime * timeScale * angleSpeedDirection;
        
        float x = orbit * Mathf.Cos(angleNow) + targetPoint.x;
        float y = orbit * Mathf.Sin(angleNow) + targetPoint.y;

        // z is fixed at 1 whatever targetPoint's z is.
        transform.position = new Vector3(x, y, 1);
    }
}
