// Stand-in for the Unity engine (UnityEngine): the parts that hold what the code sets and give it
// back. The renderer is not rebuilt: textures stay blank and nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
  public class Material : Object
  {
    public Color color = Color.white;
  }

  public class Sprite : Object { }

  public class Renderer : Component
  {
    public Material material;
  }

  public class MeshRenderer : Renderer { }

  public class SpriteRenderer : Component
  {
    public Color color = Color.white;
  }

  public class TextMesh : Component
  {
    public string text = "";
    public Color color = Color.white;
  }

  public class Camera : Behaviour
  {
    public float fieldOfView = 60;
    public Color backgroundColor;

    // no projection here: world x and y pass through as pixels
    public Vector3 WorldToScreenPoint(Vector3 position) => position;
  }

  public static class RenderSettings
  {
    public static Color fogColor;
  }

  public class ParticleSystem : Component
  {
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    /// <summary>
    /// Emits nothing, where Unity would spawn count particles at once.
    /// </summary>
    public void Emit(int count) { }
  }

  public class AudioClip : Object
  {
    /// <summary>
    /// A fixed default that can be written here; in Unity length is read-only and comes from the
    /// clip's audio, so each sound here lasts 0.3 seconds divided by the pitch unless a test sets
    /// it.
    /// </summary>
    public float length = 0.3f;
  }

  public class AudioSource : Behaviour
  {
    public float pitch = 1;
    public AudioClip lastPlayed { get; private set; }
    float playingUntil = float.MinValue;

    public bool isPlaying => Time.time < playingUntil;

    public void PlayOneShot(AudioClip clip)
    {
      lastPlayed = clip;
      playingUntil = Time.time + clip.length / Math.Abs(pitch);
    }
  }

  public struct Keyframe
  {
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
  }

  public class AnimationCurve
  {
    public Keyframe[] keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    // linear between the keys, held beyond them
    public float Evaluate(float t)
    {
      if (keys.Length == 0) return 0;
      if (t <= keys[0].time) return keys[0].value;
      for (int i = 1; i < keys.Length; i++)
        if (t <= keys[i].time)
          return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
      return keys[keys.Length - 1].value;
    }
  }

  public class Texture : Object { }

  public enum TextureFormat { RGB24 }

  public class Texture2D : Texture
  {
    public readonly int width, height;
    readonly byte[] pixels;

    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
      this.width = width;
      this.height = height;
      pixels = new byte[width * height * 3];
    }

    /// <summary>
    /// Copies nothing, where Unity copies this screen rectangle into the texture, so EncodeToPNG
    /// writes the zeroed pixel buffer.
    /// </summary>
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply() { }

    // a PNG of the blank image: 8-bit RGB, one filter byte a row
    public byte[] EncodeToPNG()
    {
      MemoryStream raw = new MemoryStream();
      using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
        for (int y = 0; y < height; y++)
        {
          z.WriteByte(0);
          z.Write(pixels, y * width * 3, width * 3);
        }
      MemoryStream png = new MemoryStream();
      png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
      byte[] header = new byte[13];
      BigEndian(header, 0, (uint)width);
      BigEndian(header, 4, (uint)height);
      header[8] = 8;
      header[9] = 2;
      Chunk(png, "IHDR", header);
      Chunk(png, "IDAT", raw.ToArray());
      Chunk(png, "IEND", new byte[0]);
      return png.ToArray();
    }

    static void Chunk(Stream png, string type, byte[] data)
    {
      byte[] bytes = new byte[data.Length + 12];
      BigEndian(bytes, 0, (uint)data.Length);
      for (int i = 0; i < 4; i++) bytes[4 + i] = (byte)type[i];
      data.CopyTo(bytes, 8);
      uint crc = 0xFFFFFFFF;
      for (int i = 4; i < bytes.Length - 4; i++)
      {
        crc ^= bytes[i];
        for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
      }
      BigEndian(bytes, bytes.Length - 4, ~crc);
      png.Write(bytes);
    }

    static void BigEndian(byte[] to, int at, uint value)
    {
      for (int i = 0; i < 4; i++) to[at + i] = (byte)(value >> (24 - 8 * i));
    }
  }
}

namespace UnityEngine.UI
{
  public class Graphic : Behaviour
  {
    public Color color = Color.white;
  }

  public class Text : Graphic
  {
    public string text = "";
  }

  public class Image : Graphic
  {
    public Sprite sprite;
    public float fillAmount = 1;
  }

  public class RawImage : Graphic
  {
    public Texture texture;
  }

  public class Shadow : Behaviour
  {
    public Color effectColor;
  }

  public class Button : Behaviour
  {
    public bool interactable = true;
  }

  public class CanvasScaler : Behaviour
  {
    public float matchWidthOrHeight;
  }

  public class GraphicRaycaster : Behaviour { }

  public class ScrollRect : Behaviour
  {
    public void StopMovement() { }
  }
}
