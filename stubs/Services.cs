/*
 * Stand-in for the Unity engine's services (UnityEngine): Time, Input, Application, Screen, Debug,
 * a top-down Camera, box-collider Physics, Animator, textures and sprites (PNG through BigGustave),
 * Resources and WWW (HTTP through HttpClient, so the environment's proxy applies). Plain, with only
 * what the game's scripts and the example call. Debug and OpenURL write to standard output, as the
 * phone's log, store and browser are not here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum TextureFormat { RGB565, RGBA32 }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static bool up;
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only the name Fire1 is known here, and any other name gives false, where Unity throws an
        /// ArgumentException for a button its input settings do not set up.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => up && buttonName == "Fire1";
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Application
    {
        /// <summary>
        /// This is a writable field that starts at Android, not the platform the code runs on as in
        /// Unity.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string dataPath;
        public static string persistentDataPath;

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main => Host.live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// A top-down camera: the ray starts at the camera moved by the point's offset from the
        /// screen's centre, orthographicSize being half the screen's height in world units, and
        /// points straight down.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            var offset = new Vector3((pos.x - Screen.width / 2f) * unit, 0f, (pos.y - Screen.height / 2f) * unit);
            return new Ray(transform.position + offset, Vector3.down);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest hit on the box colliders of the mask's layers, within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            foreach (BoxCollider box in Host.live().Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components).OfType<BoxCollider>())
            {
                // near starts at 0, so a ray whose origin lies inside a box hits that box at
                // distance 0, where Unity's raycast does not detect colliders that contain the
                // origin.
                float near = 0f, far = maxDistance;
                Vector3 min = box.min, max = box.max;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-6f)
                    {
                        far = o < min[i] || o > max[i] ? -1f : far;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                    hit = true;
                }
            }
            return hit;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The project's layers, as its tag manager settings would hold them.
        /// </summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Floor" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        /// <summary>
        /// An unknown name gives NameToLayer -1, and 1 &lt;&lt; -1 sets bit 31 because C# takes
        /// only the shift count's low five bits, where Unity's GetMask leaves such names out.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 min => transform.position + center - size / 2f;
        internal Vector3 max => transform.position + center + size / 2f;

        internal bool overlaps(BoxCollider other)
        {
            Vector3 a = min, b = max, c = other.min, d = other.max;
            return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
        }
    }

    public class Animator : Component
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// Pixels run row by row from the bottom, as in Unity; a PNG's rows run from the top.
    /// </summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// The format and mip-chain arguments are ignored, and pixels are kept as float colours
        /// whatever the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
            }
        }

        /// <summary>
        /// This does nothing, as the pixels already sit in the array, where Unity uploads them to
        /// the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                var pixel = new Pixel((byte)(c.r * 255f), (byte)(c.g * 255f), (byte)(c.b * 255f), (byte)(c.a * 255f), false);
                png.SetPixel(pixel, i % width, height - 1 - i / width);
            }
            return png.Save();
        }

        /// <summary>
        /// This reads PNG only, where Unity also reads JPG, and returns true on every path that
        /// reaches its end, where Unity returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                Pixel p = png.GetPixel(i % width, height - 1 - i / width);
                pixels[i] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
            }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Bounds bounds { get; private set; }

        /// <summary>
        /// At 100 pixels a world unit, as Unity imports sprites.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect's position and the pivot are ignored, so bounds gets only a size.
            var size = new Vector3(rect.width / 100f, rect.height / 100f, 0f);
            return new Sprite { texture = texture, name = texture.name, bounds = new Bounds { size = size } };
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Loads a sprite from dataPath/Resources/path.png; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Application.dataPath + "/Resources/" + path + ".png";
            if (!File.Exists(file))
            {
                return null;
            }
            var texture = new Texture2D(1, 1) { name = Path.GetFileName(path) };
            texture.LoadImage(File.ReadAllBytes(file));
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) as T;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>
    /// Begins the request in the constructor: GET, or POST of the form's fields; a URL with no
    /// http(s) scheme is read from the file system.
    /// </summary>
    public class WWW
    {
        readonly Task task;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    {
                        data = File.ReadAllBytes(url);
                        return;
                    }
                    using var client = new HttpClient();
                    HttpResponseMessage answer = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    data = await answer.Content.ReadAsByteArrayAsync();
                    failure = answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            });
        }

        public bool isDone => task.IsCompleted;
        public string error => failure;
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(data);
                return texture;
            }
        }

        internal void wait() => task.Wait();
    }
}
