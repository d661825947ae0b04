/*
 * Shows collected props in a row of slots and keeps the saved list in step with what is shown.
 * Init reads the saved prop names from CollectionData and passes each name that has a matching
 * sprite to ShowProp. ShowProp fills, replaces or clears one slot, records it in rows, and saves
 * CollectionData after every change. A click plays a sound and opens the showcase panel.
 */
using UnityEngine;

namespace RoomUnit
{
	public class CollectionUnit : UnitComponent
	{
        public SpriteRenderer[] nodes;
        public Sprite[] propSprites;
        private bool[,] rows;
        private CollectionData collectionData;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            // Eight slots in one column; rows, nodes and collectionPropName all use the same slot
            // index, 0 to 7.
            rows = new bool[8, 1];
            collectionData = GameData.GetData<CollectionData>();
            for (int i = collectionData.collectionPropName.Length,index = 0; index < i; index++) {
                if (!string.IsNullOrEmpty(collectionData.collectionPropName[index])) {
                    for (int j = 0; j < propSprites.Length; j++) {
                        if (collectionData.collectionPropName[index] == propSprites[j].name) {
                            // nodeIndex is 1-based: saved entry 0 becomes nodeIndex 1, which
                            // ShowProp turns back into slot 0.
                            CollectionProp collectionProp = new CollectionProp
                            {
                                spriteName = propSprites[j].name,
                                nodeIndex = index + 1
                            };
                            ShowProp(collectionProp);
                        }
                    }
                }
            }
        }

        public void ShowProp(CollectionProp prop)
        {
            // nodeIndex must be 1 to 8; 0 would give index -1 and throw.
            int index = prop.nodeIndex - 1; 
            // On an empty slot, a null name or a name with no matching sprite changes nothing and
            // saves nothing.
            if (!rows[index, 0]) { //卡槽没道具     
                for (int i = 0; i < propSprites.Length; i++) {
                    if (prop.spriteName == propSprites[i].name) {
                        nodes[index].sprite = propSprites[i];
                        rows[index, 0] = true;
                        collectionData.collectionPropName[index] = prop.spriteName;
                        GameData.SaveData(typeof(CollectionData));
                        break;
                    }
                }
            } else { //卡槽有道具
                if (prop.spriteName == null) { //没有传sprite过来。
                    nodes[index].sprite = null; //象征着啥都没有，该卡槽的道具显示清空
                    rows[index, 0] = false;
                    collectionData.collectionPropName[index] = null;
                    GameData.SaveData(typeof(CollectionData));
                } else {
                    // An occupied slot is overwritten with the new prop, but only if its name
                    // matches a sprite.
                    for (int i = 0; i < propSprites.Length; i++) {
                        if (prop.spriteName == propSprites[i].name) {
                            nodes[index].sprite = propSprites[i];
                            rows[index, 0] = true;
                            collectionData.collectionPropName[index] = prop.spriteName;
                            GameData.SaveData(typeof(CollectionData));
                            break;
                        }
                    }
                }
            }
        }

        public override void MouseUp()
        {
            base.MouseUp();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("柜子桌子点击声");
            Singleton<UnitUIManager>.Instance.ShowUIForms("OtherShowcasePanel");
        }
    }
}
