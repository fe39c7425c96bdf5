// Stand-in for the 2D sprite toolkit (tk2d): sprites, sliced and clipped sprites, sprite
// animations, text meshes, the camera and clickable UI items. Art is blank: a sprite is a name and a
// colour, an animation is a list of frame names that really plays; nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	public string[] spriteNames = new string[0];

	public bool ContainsSprite(string name) { return spriteNames.Contains(name); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;

	public float Alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Stores any name without looking it up in Collection, unlike tk2d, which looks the name up in
	/// the sprite collection.
	/// </summary>
	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dSpriteAnimationFrame
{
	public string spriteName;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps = 15;
	public WrapMode wrapMode;
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips;

	public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c.name == name); }
}

/// <summary>Plays a clip's frames at its fps onto the sprite beside it.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip clip;
	float clipTime;
	int frame;
	bool playing;

	public tk2dSpriteAnimationClip DefaultClip { get { return Library == null ? null : Library.clips[DefaultClipId]; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return clip; } }
	public int CurrentFrame { get { return frame; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public void Play() { Play(clip ?? DefaultClip); }

	public void Play(string name) { Play(Library == null ? null : Library.GetClipByName(name)); }

	public void Play(tk2dSpriteAnimationClip newClip)
	{
		if (newClip == clip && playing) {
			return;
		}
		clip = newClip;
		playing = clip != null;
		SetFrame(0);
	}

	public void PlayFrom(float time)
	{
		clip = clip ?? DefaultClip;
		playing = clip != null;
		clipTime = time;
		SetFrame((int)(time * (clip == null ? 0 : clip.fps)));
	}

	public void Pause() { playing = false; }

	public void SetFrame(int index)
	{
		clip = clip ?? DefaultClip;
		if (clip == null || clip.frames.Length == 0) {
			return;
		}
		int n = clip.frames.Length;
		frame = (index % n + n) % n;
		clipTime = frame / clip.fps;
		if (Sprite != null) {
			Sprite.SetSprite(clip.frames[frame].spriteName);
		}
	}

	void Update()
	{
		if (!playing) {
			return;
		}
		clipTime += Time.deltaTime;
		int next = (int)(clipTime * clip.fps);
		if (next >= clip.frames.Length && clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once) {
			playing = false;
			if (AnimationCompleted != null) {
				AnimationCompleted(this, clip);
			}
			return;
		}
		float kept = clipTime;
		SetFrame(next);
		clipTime = kept % (clip.frames.Length / clip.fps);
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public bool useGradient;
	public Vector3 scale = Vector3.one;
	public float charWidth = 10;
	public float lineHeight = 17;

	/// <summary>Each character charWidth wide and each line lineHeight high, times the scale.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = str.Split('\n');
		// Uses fixed character sizes and ignores the font, unlike tk2d, which measures each
		// character from the font's data.
		Vector3 size = new Vector3(lines.Max(l => l.Length) * charWidth * scale.x, lines.Length * lineHeight * scale.y, 0);
		return new Bounds(size * 0.5f, size);
	}
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
}

/// <summary>A button; the host clicks it.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action<tk2dUIItem> OnClickUIItem;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public void SimulateClick()
	{
		if (OnClickUIItem != null) {
			OnClickUIItem(this);
		}
		if (sendMessageTarget != null && SendMessageOnClickMethodName != "") {
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		}
	}
}
