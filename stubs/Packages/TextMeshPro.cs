// Stand-in for TextMeshPro: the one text component the scripts use.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
