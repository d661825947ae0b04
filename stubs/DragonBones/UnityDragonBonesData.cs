// Stand-in for the DragonBones Unity runtime: UnityDragonBonesData, the data asset with its texture atlases.
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// In Unity a ScriptableObject assigned in the inspector. Here it is a plain engine object a
    /// test or DBHelper builds; the armature and atlas art are not shipped.
    /// </summary>
    public class UnityDragonBonesData : UnityEngine.Object
    {
        [System.Serializable]
        public class TextureAtlas
        {
            public Material material;
            public Material uiMaterial;
        }

        public string dataName;
        public TextureAtlas[] textureAtlas;
    }
}
