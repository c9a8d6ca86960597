// Stand-in for TextMeshPro's UI text component (TMPro), written from how src/ calls it.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
