// Stand-in for Dark Tonic's Master Audio: a bus (named group of sound groups with one volume).
using System;

namespace DarkTonic.MasterAudio
{
    [Serializable]
    public class GroupBus
    {
        public string busName;
        public float volume = 1f;
    }
}
