/*
 * Shows an effect type's icon by setting the assigned image's sprite from the shared lookup in
 * build.
 */
using UnityEngine.UI;
using UnityEngine;

public class MonsterSkillItem : MonoBehaviour
{
    public Image image;

    public void build(EffectType skill)
    {
        image.sprite = EffectTypesAttrs.instance.get(skill).sprite;
    }
}
