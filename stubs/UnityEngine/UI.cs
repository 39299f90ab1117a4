// Stand-in for the Unity engine: a UI label that keeps its text.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
