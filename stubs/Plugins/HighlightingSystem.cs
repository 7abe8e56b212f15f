// Stand-in for the highlighting plug-in's Highlighter: it keeps the state it is asked for; nothing
// is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public enum Mode { None, Constant, Flashing }

        public Mode mode { get; private set; }
        public bool occluder { get; private set; }
        public bool seeThrough { get; private set; } = true;
        public Color color { get; private set; }
        public Color flashingEndColor { get; private set; }
        public float flashingFrequency { get; private set; }

        /// <summary>
        /// This only sets the flag. In the plug-in an occluder hides other objects' highlights, but
        /// nothing here renders, and nothing here turns the flag off again.
        /// </summary>
        public void OccluderOn() { occluder = true; }
        public void SeeThroughOn() { seeThrough = true; }
        public void SeeThroughOff() { seeThrough = false; }
        public void ConstantOnImmediate(Color c) { mode = Mode.Constant; color = c; }
        public void FlashingOn(Color start, Color end, float frequency)
        {
            mode = Mode.Flashing;
            color = start;
            flashingEndColor = end;
            flashingFrequency = frequency;
        }
    }
}
