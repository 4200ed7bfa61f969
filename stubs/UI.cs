// Stand-in for the engine's UI and text widgets: they keep their values for the host to print.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        float min, max = 1f, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        /// <summary>
        /// Setting a value raises no change event here, unlike Unity's Slider, which invokes
        /// onValueChanged.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }
}
