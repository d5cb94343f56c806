/*
 * In the editor, applies the group's sprite to each child's BR_Enemy when one is set. Otherwise
 * the children keep their sprites.
 */
using UnityEngine;

public class EnemyGroup : ItemGroup
{
    [SerializeField, HideInInspector] public Sprite sprite;

    protected override void OnEditorUpdate()
    {
        foreach(Transform child in PYUtil.GetChildren(this.transform))
        {
            BR_Enemy enemy = child.GetComponent<BR_Enemy>();

            if(this.sprite != null)
            {
                enemy.SetSprite(this.sprite);
            }
        }
    }
}
