using UnityEngine;
using SYLELIX;
using System;

namespace BR
{
    /// <summary>
    /// CostumeItem Represents an object to be unlocked or used by the player.
    /// It could be name of the object or a unique tag.
    /// </summary>

    [Serializable]
    public class CostumeItem : Purchasable, IEncodable, ICloneable
    {
        public bool Disabled;
        [SerializeField] public string m_title, m_skinName;
        public Sprite sprite;
        public float value;
        [HideInInspector]
        public bool isUnlocked;

        /// <summary>
        /// An empty m_title falls back to the sprite name, so sprite must then be set;
        /// CostumeManager keys costumes by this title.
        /// </summary>
        public string title { get { return !string.IsNullOrEmpty(m_title) ? m_title : sprite.name; } }
        public string skinName { get { return !string.IsNullOrEmpty(m_skinName) ? m_skinName : sprite.name; } }
        /// <summary>
        /// The int cast truncates: value 1.5 at cost 150 gives 225.
        /// </summary>
        public int coin { get { return (int)(value * SingletonSO<BRConfig>.Instance.costumeCost); } }

        /// <summary>
        /// Locked items encode as null, so only unlocked ones produce a saved value.
        /// </summary>
        public string Encode() { return !isUnlocked ? null : isUnlocked.ToString(); }
        public void Decode(string code)
        {
            isUnlocked = code.Parse<bool>();
        }
        public object Clone() { return MemberwiseClone(); }
        public override string ToString() { return string.Format("[CostumeItem: title={0}, skinName={1}, coin={2}]", m_title, m_skinName, coin); }
    }
}
