/*
 * Shows and hides the score, best-score, multiplier and new-record labels, and plays the
 * new-record effect. ShowNewRecordFX starts the label's fall animator with NewRecordLabelDidFall
 * as its callback. That callback reveals and plays the particle system and, unless sound is muted,
 * the record sound. While the multiplier label is visible, Update pins it each frame just left of
 * the score label.
 */
using UnityEngine;

public class ScoresBlockController : MonoBehaviour 
{
	public static float NewRecordFallDuration = 0.2f;
	
	public GUIText scoresLabel;
	public GUIText hiscoresLabel;
	public GUIText hiscoreTitle;
	public GUIText newRecordLabel;
	public GUIText multiplierLabel;
	public ParticleSystem newRecordFx;
	public AnimationClip newRecordAnimation;
	public AnimationClip revealAnimation;
	
	public AudioClip recordSound;
	
	void Awake()
	{
		// The particle system is stopped at load and only plays once the record label has fallen.
		newRecordFx.Stop();
	}
	
	public void ShowScoresBlock(bool show)
	{
		scoresLabel.enabled = show;
		hiscoresLabel.enabled = show;
		hiscoreTitle.enabled = show;
		multiplierLabel.enabled = show;
		
	}
	
	public void ShowBestScoresBlock(int bestValue, bool forAnimation)
	{
		scoresLabel.enabled = true;
		if (bestValue > 0)
		{
			if (!forAnimation)
			{
				hiscoresLabel.enabled = true;
				hiscoreTitle.enabled = true;
			}
			// With forAnimation true, the value is written but the labels' visibility is left
			// unchanged; a best value of zero or less hides both hiscore labels.
			hiscoresLabel.text = bestValue.ToString();
		}
		else
		{
			hiscoresLabel.enabled = false;
			hiscoreTitle.enabled = false;
		}
	}
	
	public void ShowMenuBlock(bool show)
	{
		scoresLabel.enabled = true;
		// Hiding also turns off the new-record label and the particle renderer; showing plays the
		// reveal clip by name on this object's Animation.
		if (!show)
		{
			newRecordLabel.enabled = false;
			newRecordFx.renderer.enabled = false;
		}
			
		multiplierLabel.enabled = false;
		if (show)
		{
			animation.Play(revealAnimation.name);
		}
	}
		
	
	public void ShowNewRecordBlock(bool show, bool animated = false)
	{
		newRecordLabel.enabled = show;
		if (show && animated)
		{
			ShowNewRecordFX();
		}
	}
	
	private void NewRecordLabelDidFall()
	{
		newRecordFx.renderer.enabled = true;
		newRecordFx.Play();
		
		if (DataManager.SharedDataManager().SoundMute() == false)
		{
			AudioSource.PlayClipAtPoint(recordSound, transform.position);
		}
	}

	
	public void ShowNewRecordFX()
	{
		newRecordLabel.enabled = true;
		newRecordLabel.GetComponent<NewRecordLabelAnimator>().StartAnimatorWithCallback(NewRecordLabelDidFall);
	}
	
	
	void Update()
	{
		if (multiplierLabel.enabled)
		{
			Rect rc = scoresLabel.GetScreenRect();
			
			// Example: a score rect at x 300 with center y 50 gives screen point (260, 50), which
			// on an 800x600 screen is viewport (0.325, 0.083), the space GUIText positions use.
			Vector3 pos = new Vector3(rc.x - 40,rc.center.y,0);
			pos = Camera.main.ScreenToViewportPoint(pos);
			multiplierLabel.transform.position = pos;
		}
	}
}
