// Stand-in for Unity's camera, animator, audio and sprite components, attributes and JsonUtility: not Unity.
// Nothing is drawn or heard; each keeps the state the game's scripts read back. Only what src/ and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic camera; the main camera is the first enabled one tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public Color backgroundColor = Color.black;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Turns a screen pixel into a world position seen by this camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3(
                transform.position.x + (position.x / Screen.width - 0.5f) * 2f * halfWidth,
                transform.position.y + (position.y / Screen.height - 0.5f) * 2f * halfHeight,
                transform.position.z + position.z);
        }
    }

    public class AnimationClip : Object
    {
        public float length;

        public AnimationClip(string name, float length = 0f)
        {
            this.name = name;
            this.length = length;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>
    /// Plays named states; the current clip is the one last played, or the first clip the host gives it.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly List<AnimationClip> clips = new List<AnimationClip>();

        private AnimationClip current;

        /// <summary>Host: a clip with its length; the first one given is the default.</summary>
        public void AddClip(string name, float length)
        {
            clips.Add(new AnimationClip(name, length));
            current = current ?? clips[0];
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            // The layer and normalizedTime are ignored, and a state name that matches no clip
            // still becomes current, with length 0. Unity plays only states its controller has.
            current = clips.FirstOrDefault(c => c.name == stateName) ?? new AnimationClip(stateName);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current } };
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume = 1f;

        public bool loop;

        public bool ignoreListenerPause;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Nothing is heard: a one shot leaves no state behind.</summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;

        public Vector2 size = new Vector2(1f, 1f);
    }

    public class LineRenderer : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(params Type[] types)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }

        public int order { get; set; }
    }

    /// <summary>
    /// Fills an object's serialized fields (public or [SerializeField]) from JSON.
    /// </summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                Fill(document.RootElement, objectToOverwrite);
        }

        private static object Fill(JsonElement json, object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && json.TryGetProperty(field.Name, out JsonElement value))
                        field.SetValue(target, Read(value, field.FieldType));
            return target;
        }

        private static object Read(JsonElement json, Type type)
        {
            if (type.IsArray)
            {
                JsonElement[] items = json.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Read(items[i], type.GetElementType()), i);
                return array;
            }
            if (type == typeof(string))
                return json.GetString();
            // A bool counts as primitive here but is read as a number, so a JSON true throws. An
            // enum is not primitive and goes to Activator, and a List gets no items. Unity's
            // JsonUtility reads all three.
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type);
            return Fill(json, Activator.CreateInstance(type));
        }
    }
}
