// A stand-in of Unity's UnityEngine.UI, not Unity itself: a Slider writes its value when the whole number changes,
// an Image its new sprite.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public float maxValue = 1;

        public float value
        {
            get => current;
            set
            {
                var old = (int)current;
                // The floor here is 0; Unity's Slider uses minValue.
                current = System.Math.Clamp(value, 0, maxValue);
                if ((int)current != old)
                {
                    Engine.Show(gameObject.name + ": " + (int)current);
                }
            }
        }
    }

    public class Image : Component
    {
        Sprite current;

        public Sprite sprite
        {
            get => current;
            set => Engine.Change(ref current, value, gameObject.name + " sprite: " + value?.name);
        }
    }
}
