// Stand-in for the Unity engine: the UI components that scripts use. Each Image and Text has its
// own Material; a Text's lines are its '\n'-separated lines; nothing is drawn or laid out.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public sealed class TextGenerator
    {
        public IList<UILineInfo> lines { get; } = new List<UILineInfo>();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
        private Material ownMaterial;

        public Material material
        {
            get => ownMaterial ?? (ownMaterial = new Material());
            set => ownMaterial = value;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";

        public TextGenerator cachedTextGenerator
        {
            get
            {
                TextGenerator generator = new TextGenerator();
                generator.lines.Add(new UILineInfo { startCharIdx = 0 });
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\n')
                        generator.lines.Add(new UILineInfo { startCharIdx = i + 1 });
                }
                return generator;
            }
        }
    }

    public class Button : Component
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Component
    {
        public float verticalNormalizedPosition = 1;
    }

    public static class LayoutRebuilder
    {
        // No layout runs, so there is nothing to rebuild.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
