using UnityEngine;

namespace Station.Terminal
{
    /// <summary>
    /// The title and icon a terminal page shows in the header and on the side tabs.
    /// </summary>
    [System.Serializable]
    public struct IconSprite
    {
        [SerializeField]
        public TerminalPage page;
        [SerializeField]
        public string pageTitle;
        [SerializeField]
        public Sprite icon;
    }
}
