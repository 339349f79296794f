// Stand-in for the iTween tweening library: a small working replacement. Each call adds an iTween
// component to the target that moves, scales or fades it linearly in scaled time, sets the end
// value exactly when the time is up, and then removes itself.
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}
	
	/// <summary>
	/// Only linear easing exists here, so the default is kept but changes nothing.
	/// </summary>
	public static class Defaults
	{
		public static EaseType easeType = EaseType.linear;
	}
	
	enum Kind
	{
		Move,
		Scale,
		Fade
	}
	
	Kind kind;
	Vector3 from;
	Vector3 to;
	float duration;
	float elapsed;
	
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Add(target, Kind.Move, target.transform.position, position, time);
	}
	
	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Add(target, Kind.Move, target.transform.position, target.transform.position + amount, time);
	}
	
	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Add(target, Kind.Scale, target.transform.localScale, scale, time);
	}
	
	/// <summary>
	/// Fades the alpha of the object's sprite colour, else of its material colour, else of its
	/// GUIText colour. The alpha travels in the x of the tween's vectors.
	/// </summary>
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Add(target, Kind.Fade, new Vector3(GetAlpha(target), 0, 0), new Vector3(alpha, 0, 0), time);
	}
	
	public static void Stop(GameObject target)
	{
		if (target)
		{
			foreach (iTween tween in target.GetComponents<iTween>())
			{
				Remove(tween);
			}
		}
	}
	
	public static void Stop()
	{
		foreach (iTween tween in FindObjectsOfType<iTween>())
		{
			Remove(tween);
		}
	}
	
	static void Add(GameObject target, Kind kind, Vector3 from, Vector3 to, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.duration = time;
		tween.elapsed = 0;
	}
	
	static void Remove(iTween tween)
	{
		// Disabled at once, so it does not step again before it is destroyed at the end of the frame.
		tween.enabled = false;
		Destroy(tween);
	}
	
	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			Apply(to);
			Remove(this);
		}
		else
		{
			Apply(from + (to - from) * (elapsed / duration));
		}
	}
	
	void Apply(Vector3 value)
	{
		switch (kind)
		{
		case Kind.Move:
			transform.position = value;
			break;
		case Kind.Scale:
			transform.localScale = value;
			break;
		case Kind.Fade:
			SetAlpha(gameObject, value.x);
			break;
		}
	}
	
	static float GetAlpha(GameObject target)
	{
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		if (sprite != null)
		{
			return sprite.color.a;
		}
		if (target.renderer != null && target.renderer.material != null)
		{
			return target.renderer.material.color.a;
		}
		if (target.guiText != null)
		{
			return target.guiText.color.a;
		}
		return 1;
	}
	
	static void SetAlpha(GameObject target, float alpha)
	{
		Color color;
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		if (sprite != null)
		{
			color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
		else if (target.renderer != null && target.renderer.material != null)
		{
			color = target.renderer.material.color;
			color.a = alpha;
			target.renderer.material.color = color;
		}
		else if (target.guiText != null)
		{
			color = target.guiText.color;
			color.a = alpha;
			target.guiText.color = color;
		}
	}
}
