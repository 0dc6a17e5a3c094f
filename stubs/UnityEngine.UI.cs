// Stand-in for Unity's UI components: what they show is kept, nothing is drawn.
using System;

namespace UnityEngine.UI {
    public class Image : Component {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Component {
        public string text = "";
    }

    public class InputField : Component {
        public string text = "";
    }

    /// <summary>
    /// Size and value each stay within 0 and 1.
    /// </summary>
    public class Scrollbar : Component {
        float _size = 0.2f;
        float _value;

        public float size {
            get => _size;
            set => _size = Math.Clamp(value, 0f, 1f);
        }

        public float value {
            get => _value;
            set => _value = Math.Clamp(value, 0f, 1f);
        }
    }
}
