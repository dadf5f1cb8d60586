// Stand-in for Unity's VideoPlayer: keeps the url; Play and Stop do nothing, as no video is decoded.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public void Play() { }
        public void Stop() { }
    }
}
