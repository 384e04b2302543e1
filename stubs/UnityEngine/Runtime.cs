// Stand-in for the Unity engine: Time, Random, Debug (to standard output), Canvas and Animator
// (no rendering or animation runs), and the attributes that scripts put on their fields.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeSinceLevelLoad => (float)(Host.time - Host.levelLoadTime);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public sealed class Canvas : Component
    {
        // Text lines are worked out when they are read, so there is nothing to update.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class Animator : Component
    {
        public float speed = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
