// The character prefabs (character/prefab/char_0 … char_6): char_0 the heroine (g1character, seven parts), char_5
// the masked boy (b5character with its mask), the others boys with the five look parts; each with its eyelid layer.
using UnityEngine;

namespace Host
{
    public class CharacterPrefabs : IBuilders
    {
        static readonly string[] g1Parts = { "eyebrow", "hair1", "hair2", "set", "face", "body", "hairBack" };
        static readonly string[] boyParts = { "eyebrow", "hair", "set", "face", "body" };

        public void Register()
        {
            for (int i = 0; i < DataTable.chPrefabName.Length; i++)
            {
                int idx = i;
                UnityEngine.Prefabs.Register(DataTable.chPrefabCommonPath + DataTable.chPrefabName[i], () => Build(idx).gameObject);
            }
        }

        /// <summary>One character's object tree (also used for the story scene's character pool).</summary>
        public static EquipCharacter Build(int chIdx)
        {
            var root = Ui.Obj(DataTable.chPrefabName[chIdx], (Transform)null);
            EquipCharacter ch = chIdx == 0 ? root.AddComponent<g1character>()
                : chIdx == (int)DataTable.CHARACTERFLAG.ONETEN ? root.AddComponent<b5character>()
                : root.AddComponent<EquipCharacter>();
            ch.chIdx = chIdx;
            var names = chIdx == 0 ? g1Parts : boyParts;
            ch.parts = Ui.Many(names.Length, i => Ui.Sprite2D(root, names[i]));
            ch.eyelid = Ui.Sprite2D(root, "eyelid").gameObject;
            if (ch is b5character b5) b5.mask = Ui.Sprite2D(root, "mask", false).gameObject;
            return ch;
        }
    }
}
