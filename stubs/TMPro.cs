// A stand-in of Unity's TextMeshPro package (TMPro), not the package itself: a text writes its new value.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        string current;

        public string text
        {
            get => current;
            set => UnityEngine.Engine.Change(ref current, value, gameObject.name + ": " + value);
        }
    }
}
