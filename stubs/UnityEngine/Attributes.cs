// Stand-in for the Unity engine (not Unity's code): the inspector and asset menu attributes, which only mark
// members here.
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class SpaceAttribute : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}
