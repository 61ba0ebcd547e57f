// Stand-in for TextMesh Pro: a text object that holds its text and draws nothing.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }
}
